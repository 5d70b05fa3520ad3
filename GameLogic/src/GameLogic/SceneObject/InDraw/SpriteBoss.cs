/*
 * A drawn NPC that turns angry when the player interacts while holding an object named knife. The
 * knife is used up, the global anger flag is set, room 3 is appended and the cycle counter is
 * reset. Then 8.2 seconds later the key appears and this object is destroyed. If the flag is
 * already set at Start, it jumps straight to that end state. Its prompt is chosen each frame with
 * the same knife check as Interact.
 */
using System.Collections;
using System.Collections.Generic;
using GARMEREL.Frame.Manager.Managers;
using UnityEngine;

namespace GameLogic.SceneObject.InDraw
{
    public class SpriteBoss : InteractObjectBase
    {
        private static readonly int SPRITE_INDEX = Shader.PropertyToID("_SpriteIndex");
        private LanguageItem tipText;

        public override string TipText => tipText.value;

        public Animator animator;
        public string animName;
        public GameObject keyCollider;

        [HideInInspector]
        public bool isAngry;

        private InteractProxy interactProxy;

        void Start()
        {
            interactProxy = Global.GetController<Controller.PlayerController>().GetInteractProxy();
            if (Global.GameInfo.isNpcAngry)
            {
                InitAngry();
            }
        }

        void InitAngry()
        {
            isAngry = true;
            // Normalized time 1 jumps to the clip's last frame instead of playing it.
            animator.Play(animName, 0, 1);
            animator.GetComponent<MeshRenderer>().materials[1].SetFloat(SPRITE_INDEX, 7);
            keyCollider.SetActive(true);
            // With the Animator removed, the renderer keeps the sprite index just set. The whole
            // object is removed at the end of the frame.
            Destroy(animator);
            Destroy(gameObject);
        }

        public override void Interact()
        {
            if (isAngry)
            {
                return;
            }

            // Held items are recognised by GameObject name.
            if (interactProxy.PickedGo != null && interactProxy.PickedGo.name == "knife")
            {
                isAngry = true;
                Global.GameInfo.isNpcAngry = true;
                animator.Play(animName, 0, 0);
                interactProxy.UseUp();
                StartCoroutine(ShowKey());
                // Room 3 is appended at once, before the key appears.
                var map = Global.GetController<Controller.MapController>();
                map.ClearInactiveRooms();
                map.AppendRoom(3);
                Global.GameInfo.cycles = 0;
            }
        }

        IEnumerator ShowKey()
        {
            // Waits for the animation before reaching the same end state as InitAngry.
            yield return new WaitForSeconds(8.2f);
            keyCollider.SetActive(true);
            animator.GetComponent<MeshRenderer>().materials[1].SetFloat(SPRITE_INDEX, 7);
            Destroy(animator);
            Destroy(this.gameObject);
        }

        void Update()
        {
            if (isAngry)
            {
                tipText = Global.MultiLanguageManager.GetItem(1);
            }
            else
            {
                if (interactProxy.PickedGo != null && interactProxy.PickedGo.name == "knife")
                {
                    tipText = Global.MultiLanguageManager.GetItem(107);
                }
                else
                {
                    tipText = Global.MultiLanguageManager.GetItem(1);
                }
            }
        }
    }
}
