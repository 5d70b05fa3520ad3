/*
 * A door that opens once on interact: it switches its prompt to language item 1, plays the open
 * animation and sound, and fires onDoorOpen.
 */
using Controller;
using GARMEREL.Frame.Manager.Managers;
using UnityEngine;
using UnityEngine.Events;

namespace GameLogic.SceneObject
{
    public class Door : InteractObjectBase
    {
        private LanguageItem tipText;
        public AudioSource audioSource;

        public override string TipText => tipText.value;

        void Start()
        {
            tipText = Global.MultiLanguageManager.GetItem(104);
        }


        public UnityEngine.Events.UnityEvent onDoorOpen;
        private bool isOpened;

        public override void Interact()
        {
            if (isOpened)
            {
                return;
            }

            tipText = Global.MultiLanguageManager.GetItem(1);
            isOpened = true;
            GetComponent<Animator>().Play("door_open", 0, 0);
            audioSource.Play();
            // Moves the audio source to the scene root, so it no longer follows the door's
            // transform.
            audioSource.transform.SetParent(null);
            onDoorOpen?.Invoke();
        }
    }
}
