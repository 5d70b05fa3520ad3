/*
 * Once the NPC is angry, swaps material slot 1 of this renderer to clear; it never swaps back.
 */
using GameLogic;
using UnityEngine;
using UnityEngine.Serialization;

namespace GameLogic.SceneObject.InDraw
{
    public class Draw3StateChange : MonoBehaviour
    {
        public Material normal;
        public Material clear;

        private Material current;
        private MeshRenderer renderer;

        void Start()
        {
            current = normal;
            renderer = GetComponent<MeshRenderer>();
        }

        void Update()
        {
            if (Global.GameInfo.isNpcAngry && current == normal)
            {
                // The materials getter returns a copy of the array, so the edited array must be
                // assigned back.
                var materials = renderer.materials;
                materials[1] = clear;
                renderer.materials = materials;
                current = clear;
            }
        }
    }
}
