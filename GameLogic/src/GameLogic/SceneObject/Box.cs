/*
 * A box unlocked by a code from the password page. Interact pauses the player and opens the page,
 * PageLoaded registers Open as the page's callback, and Open resumes the player and compares the
 * entry with each configured Password. A match plays the open animation and sound, disables
 * hideCollider and activates that entry's objects. If the NPC is already angry, it also fires
 * onBoxOpenAndBossAngry. The prompt is re-chosen every frame from isOpen.
 */
using System;
using Controller;
using GameLogic;
using Pages;
using GARMEREL.Frame.Manager.Managers;
using GARMEREL.Frame.Manager.Managers.PageManager;
using UnityEngine;
using UnityEngine.Events;

namespace GameLogic.SceneObject
{
    public class Box : InteractObjectBase
    {
        private LanguageItem tipText;

        /// <summary>
        /// One accepted code and the objects it reveals.
        /// </summary>
        [Serializable]
        public class Password
        {
            public string password;
            public GameObject[] show;

            public Password()
            {
            }
        }

        public Collider hideCollider;

        public Password[] passwords;

        public UnityEngine.Events.UnityEvent onBoxOpenAndBossAngry;

        public override string TipText => tipText.value;
        private bool isOpen;

        private PlayerController playerController;

        void Start()
        {
            playerController = Global.GetController<PlayerController>();
        }

        public override void Interact()
        {
            if (isOpen)
            {
                return;
            }

            Global.GetManager<PageManager>().OpenPage(PageConst.PASSWORD_PAGE, PageLoaded);
            playerController.Pause();
        }

        private void PageLoaded(int pageId)
        {
            (Global.GetManager<PageManager>().GetPage(pageId) as PassWordPage)?.SetCallback(Open);
        }

        private void Open(string password)
        {
            // The player is resumed whether or not the code matches. A wrong code leaves the box
            // closed, so it can be tried again.
            playerController.Resume();
            foreach (var pass in passwords)
            {
                // Exact, case-sensitive comparison. Every matching entry is applied, so two
                // entries with the same code both reveal their objects. Each entry needs a
                // non-null password.
                if (pass.password.Equals(password))
                {
                    OpenDoor();
                    foreach (var o in pass.show)
                    {
                        o.SetActive(true);
                    }
                }
            }
        }

        private void OpenDoor()
        {
            // Layer 0 at normalized time 0, so the clip always starts from its beginning.
            GetComponent<Animator>().Play("box_open", 0, 0);
            GetComponent<AudioSource>().Play();
            isOpen = true;
            hideCollider.enabled = false;
            if (Global.GameInfo.isNpcAngry)
            {
                onBoxOpenAndBossAngry?.Invoke();
            }
        }

        void Update()
        {
            if (isOpen)
            {
                tipText = Global.MultiLanguageManager.GetItem(1);
            }
            else
            {
                tipText = Global.MultiLanguageManager.GetItem(106);
            }
        }
    }
}
