/*
 * A drawn item that can be taken once. Interacting puts a new copy of drop, named name, into the
 * player's hand, updates the sprite index on the renderer if one is set, and destroys this object.
 */
using GARMEREL.Frame.Manager.Managers;
using UnityEngine;

namespace GameLogic.SceneObject
{
    public class SpriteDrop : InteractObjectBase
    {
        private static readonly int SPRITE_INDEX = Shader.PropertyToID("_SpriteIndex");
        private LanguageItem tipText;
        public MeshRenderer renderer;
        public GameObject drop;
        public string name;
        public float spriteIndex;
        public override string TipText => tipText.value;
        private bool isOpen;

        private InteractProxy interactProxy;

        void Start()
        {
            tipText = Global.MultiLanguageManager.GetItem(103);
            interactProxy = Global.GetController<Controller.PlayerController>().GetInteractProxy();
        }

        public override void Interact()
        {
            var go = Instantiate(drop);
            go.name = name;
            // TryPick releases anything already held back into the active room before taking the
            // copy.
            if (interactProxy.TryPick(go))
            {
                if (renderer != null)
                {
                    // Material slot 1 is changed, so the renderer needs at least two materials.
                    renderer.materials[1].SetFloat(SPRITE_INDEX, spriteIndex);
                }
                Destroy(gameObject);
            }
            else
            {
                Destroy(go);
            }
        }
    }
}
