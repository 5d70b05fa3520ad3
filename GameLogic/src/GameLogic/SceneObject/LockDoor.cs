/*
 * A door that needs the held object named key. Interacting while holding the key unlocks the door
 * and uses the key up. Without the key, a random locked sound plays. Once unlocked, the next
 * interaction opens the door, and after that interacting does nothing. Update keeps the prompt in
 * step with these states and with whether the key is in hand.
 */
using Controller;
using GARMEREL.Frame.Manager.Managers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace GameLogic.SceneObject
{
    public class LockDoor : InteractObjectBase
    {
        private LanguageItem tipText;
        public AudioSource audioSource;
        public AudioSource[] unlockAudio;
        public string key;
        public AudioSource[] lockAudios;

        public override string TipText => tipText.value;
        private bool isOpened;
        private bool isUnlock;

        private InteractProxy interactProxy;

        private void Awake()
        {
            // Fetched in Awake, so the player controller must already be registered.
            interactProxy = Global.GetController<PlayerController>().GetInteractProxy();
        }

        public override void Interact()
        {
            if (isOpened)
            {
                return;
            }

            if (!isUnlock)
            {
                if (interactProxy.PickedGo != null && interactProxy.PickedGo.name == key)
                {
                    isUnlock = true;
                    interactProxy.UseUp();
                    RandomPlayAudio(unlockAudio);
                }
                else
                {
                    RandomPlayAudio(lockAudios);
                }

                // Unlocking and opening take two separate interactions.
                return;
            }


            isOpened = true;
            GetComponent<Animator>().Play("door_open", 0, 0);
            audioSource.Play();
            audioSource.transform.SetParent(null);
        }
        
        void Update()
        {
            if (isOpened)
            {
                tipText = Global.MultiLanguageManager.GetItem(1);
            }
            else
            {
                if (!isUnlock)
                {
                    if (interactProxy.PickedGo != null && interactProxy.PickedGo.name == key)
                    {
                        tipText = Global.MultiLanguageManager.GetItem(102);
                    }
                    else
                    {
                        tipText = Global.MultiLanguageManager.GetItem(105);
                    }
                }
                else
                {
                    tipText = Global.MultiLanguageManager.GetItem(104);
                }
            }
        }

        private void RandomPlayAudio(AudioSource[] audios)
        {
            // The int overload of Random.Range excludes its maximum, so with three sources the
            // index is 0, 1 or 2. The array must not be empty.
            audios[Random.Range(0, audios.Length)].Play();
        }
    }
}
