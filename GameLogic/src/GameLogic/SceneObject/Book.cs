/*
 * Opening the book pauses the player, marks the book as read and opens the book page. PageLoaded
 * then hands that page this book and its sprite. PutDown resumes the player and, when nextRoom is
 * set, appends room 1 half a second later and sets the loop count to 1.
 */
using System.Collections;
using System.Collections.Generic;
using GameLogic;
using GARMEREL.Frame.Manager.Managers;
using GARMEREL.Frame.Manager.Managers.PageManager;
using UnityEngine;

namespace GameLogic.SceneObject
{
    public class Book : InteractObjectBase
    {
        private LanguageItem tiptext;

        /// <summary>
        /// -1 means no door. Any other value only enables the door, and room 1 is appended whatever
        /// the number.
        /// </summary>
        public int nextRoom = -1;
        public SpriteRenderer renderer;
        public AudioSource pickAudio;
        public AudioSource putAudio;
        public AudioSource openLightAudio;

        public override string TipText => tiptext.value;

        void Start()
        {
            tiptext = Global.MultiLanguageManager.GetItem(101);
        }

        public override void Interact()
        {
            Global.GetManager<PageManager>().OpenPage(PageConst.BOOK_PAGE, PageLoaded);
            Global.GetController<Controller.PlayerController>().Pause();
            Global.GameInfo.isReadBook = true;
            pickAudio.Play();
        }

        public void PutDown()
        {
            putAudio.Play();
            Global.GetController<Controller.PlayerController>().Resume();
            if (nextRoom != -1)
            {
                StartCoroutine(ShowDoor());
            }
        }

        IEnumerator ShowDoor()
        {
            // After half a second, inactive rooms are cleared before room 1 is appended.
            yield return new WaitForSeconds(0.5f);
            var map = Global.GetController<Controller.MapController>();
            openLightAudio.Play();
            map.ClearInactiveRooms();
            map.AppendRoom(1);
            Global.GameInfo.loopTime = 1;
        }

        void PageLoaded(int id)
        {
            // The page is cast to BookPage without a check, so BOOK_PAGE must load that type.
            var page = Global.GetManager<PageManager>().GetPage(id) as Pages.BookPage;
            page.SetSprite(renderer.sprite);
            page.SetBook(this);
        }
    }
}
