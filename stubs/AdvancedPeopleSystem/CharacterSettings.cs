// Stand-in for the character pack's settings asset and blend shape enums (types only; nothing is called on them).
using UnityEngine;

namespace AdvancedPeopleSystem
{
    public class CharacterSettings : ScriptableObject
    {
    }

    public enum CharacterBlendShapeType
    {
        Body
    }

    public enum CharacterBlendShapeGroup
    {
        Body
    }
}
