/*
 * Serializable preset grouping a name, meshes, materials, part names to hide and a vertical
 * offset.
 */
using System;
using UnityEngine;

namespace AdvancedPeopleSystem
{
    [Serializable]
    public class CharacterElementsPreset
    {
        public string name;
        public Mesh[] mesh;
        public string[] hideParts;
        public float yOffset;
        public Material[] mats;
    }
}
