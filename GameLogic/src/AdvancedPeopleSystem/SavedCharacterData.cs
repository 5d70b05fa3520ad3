/*
 * Plain holder pairing a saved character's name with a path string.
 */
using UnityEngine;

namespace AdvancedPeopleSystem
{
    public class SavedCharacterData
    {
        public string name;
        public string path;
    }
}
