/*
 * Data containers for a prebuilt character: a ScriptableObject asset holds a CharacterSettings
 * reference, named groups of meshes and materials, and named blendshape weights. None of these
 * types has behavior beyond holding values, and their lists start empty rather than null, so
 * entries can be added without creating the list first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AdvancedPeopleSystem
{
    [Serializable]
    public class PreBuiltBlendshape
    {
        [SerializeField] public string name;
        [SerializeField] public float weight;

        public PreBuiltBlendshape(string name, float weight)
        {
            this.name = name;
            this.weight = weight;
        }
    }

    [Serializable]
    public class PreBuiltData
    {
        [SerializeField] public string GroupName;
        [SerializeField] public List<Mesh> meshes = new List<Mesh>();
        [SerializeField] public List<Material> materials = new List<Material>();
    }

    public class CharacterPreBuilt : ScriptableObject
    {
        [SerializeField] public CharacterSettings settings;
        [SerializeField] public List<PreBuiltData> preBuiltDatas = new List<PreBuiltData>();
        [SerializeField] public List<PreBuiltBlendshape> blendshapes = new List<PreBuiltBlendshape>();
    }
}
