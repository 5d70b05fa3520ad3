/*
 * A drawn door whose material follows the NPC's state and which opens with the held room3_key. It
 * starts locked. Once the NPC is dead it shows clear; otherwise, once the NPC is angry, it shows
 * normal. While locked, it ignores the key. Opening uses up the key, then either plays the plain
 * opening (clear) or sets the boss after the player and plays the boss opening (normal).
 */
using GARMEREL.Frame.Manager.Managers;
using UnityEngine;

namespace GameLogic.SceneObject.InDraw
{
    public class SpriteDoor : InteractObjectBase
    {
        private LanguageItem tipText;
        public Animator anim;
        public BossMovement bossMovement;

        private bool isOpen;
        public MeshRenderer renderer;
        public Material locked;
        public Material normal;
        public Material clear;
        private Material current;
        private InteractProxy interactProxy;

        public override string TipText => tipText.value;

        void Start()
        {
            current = locked;
            interactProxy = Global.GetController<Controller.PlayerController>().GetInteractProxy();
        }

        void Update()
        {
            // Death takes precedence over anger, so once isNpcDie is set the door never returns to
            // normal.
            if (Global.GameInfo.isNpcDie)
            {
                if (current != clear)
                {
                    // Keeps slot 0 and replaces the array with exactly two materials, so slot 1
                    // holds the state material.
                    renderer.materials = new[]
                    {
                        renderer.materials[0],
                        clear,
                    };
                    current = clear;
                }
            }
            else if (Global.GameInfo.isNpcAngry)
            {
                if (current != normal)
                {
                    renderer.materials = new[]
                    {
                        renderer.materials[0],
                        normal,
                    };
                    current = normal;
                }
            }

            // Same test as Interact, so the open prompt shows only when interacting would open the
            // door.
            if (isOpen || interactProxy.PickedGo == null || interactProxy.PickedGo.name != "room3_key" ||
                current == locked)
            {
                tipText = Global.MultiLanguageManager.GetItem(1);
            }
            else
            {
                tipText = Global.MultiLanguageManager.GetItem(104);
            }
        }

        public override void Interact()
        {
            if (isOpen || interactProxy.PickedGo == null || interactProxy.PickedGo.name != "room3_key" ||
                current == locked)
            {
                return;
            }

            isOpen = true;
            interactProxy.UseUp();

            // Example: NPC angry but alive and room3_key held gives the normal material, so the
            // boss opening plays.
            if (current == clear)
            {
                anim.Play("draw_open_door");
            }
            else if (current == normal)
            {
                bossMovement.target = Global.GetController<Controller.PlayerController>().player.transform;
                anim.Play("draw_open_door_boss");
            }
        }
    }
}
