/*
 * Serializable pairing of a display name with a CharacterSettings reference.
 */
using System;
using UnityEngine;

namespace AdvancedPeopleSystem
{
    [Serializable]
    public class CharacterSettingsSelector
    {
        public string name;
        public CharacterSettings settings;
    }
}
