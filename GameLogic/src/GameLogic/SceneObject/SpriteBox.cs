/*
 * A drawn box unlocked by a code from the password page. Interact pauses the player and opens the
 * page, the page calls Open with the entry, and Open resumes the player. A matching entry marks
 * the box open, plays its sound, sets the sprite index of material slot 1 to the entry's show
 * value and activates showGo. The prompt is re-chosen every frame from isOpen.
 */
using System;
using Controller;
using Pages;
using GARMEREL.Frame.Manager.Managers;
using GARMEREL.Frame.Manager.Managers.PageManager;
using UnityEngine;

namespace GameLogic.SceneObject
{
    public class SpriteBox : InteractObjectBase
    {
        private static readonly int SPRITE_INDEX = Shader.PropertyToID("_SpriteIndex");
        private LanguageItem tipText;

        /// <summary>
        /// show is a sprite index, written to a float shader property.
        /// </summary>
        [Serializable]
        public class Password
        {
            public string password;
            public int show;
            public GameObject showGo;

            public Password()
            {
            }
        }

        public MeshRenderer renderer;

        public Password[] passwords;

        public override string TipText => tipText.value;
        private bool isOpen;

        private PlayerController playerCtrl;

        void Start()
        {
            playerCtrl = Global.GetController<PlayerController>();
        }

        public override void Interact()
        {
            if (isOpen)
            {
                return;
            }

            if (!isOpen)
            {
                Global.GetManager<PageManager>().OpenPage(PageConst.PASSWORD_PAGE, PageLoaded);
                playerCtrl.Pause();
            }
        }

        private void PageLoaded(int pageId)
        {
            (Global.GetManager<PageManager>().GetPage(pageId) as PassWordPage)?.SetCallback(Open);
        }

        private void Open(string password)
        {
            playerCtrl.Resume();
            foreach (var pass in passwords)
            {
                // Matching entries are applied in order, so with duplicate codes the last entry's
                // sprite index is the one that remains.
                if (pass.password.Equals(password))
                {
                    isOpen = true;
                    GetComponent<AudioSource>().Play();
                    renderer.materials[1].SetFloat(SPRITE_INDEX, pass.show);
                    pass.showGo.SetActive(true);
                }
            }
        }

        void Update()
        {
            tipText = isOpen ? Global.MultiLanguageManager.GetItem(1) : Global.MultiLanguageManager.GetItem(106);
        }
    }
}
