/*
 * Trades the held object named need for a new copy of drop named name. The held object is
 * destroyed and the copy goes straight into the hand.
 */
using Controller;
using GARMEREL.Frame.Manager.Managers;
using UnityEngine;

namespace GameLogic.SceneObject.InDraw
{
    public class SpriteLight : InteractObjectBase
    {
        private static readonly int SPRITE_INDEX = Shader.PropertyToID("_SpriteIndex");
        private LanguageItem tipText;
        public override string TipText => tipText.value;

        public string need;
        public GameObject drop;
        public string name;

        private bool isOpen;
        private InteractProxy interactProxy;

        void Start()
        {
            interactProxy = Global.GetController<PlayerController>().GetInteractProxy();
            // Update replaces this from the first frame on.
            tipText = Global.MultiLanguageManager.GetItem(103);
        }

        public override void Interact()
        {
            // Only the held object named need is traded.
            if (need == null || need == "" || interactProxy.PickedGo == null || interactProxy.PickedGo.name != need)
            {
                return;
            }

            // The old item is destroyed first, so TryPick finds an empty hand and drops nothing
            // into the room.
            interactProxy.UseUp();
            GameObject go = Instantiate(drop);
            // Other interactables recognise held items by GameObject.name, so the copy takes the
            // configured name instead of Instantiate's "(Clone)" suffix.
            go.name = name;
            if (!interactProxy.TryPick(go))
            {
                Destroy(go);
            }
        }

        void Update()
        {
            // The tip is the prompt only when the held object matches need; else it is empty.
            if (need == null || need == "" || interactProxy.PickedGo == null || interactProxy.PickedGo.name != need)
            {
                tipText = Global.MultiLanguageManager.GetItem(1);
            }
            else if (interactProxy.PickedGo.name == need)
            {
                tipText = Global.MultiLanguageManager.GetItem(103);
            }
        }
    }
}
