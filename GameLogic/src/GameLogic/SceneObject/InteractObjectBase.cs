/*
 * Base for interactables: Interact is required, and TipText defaults to empty.
 */
using UnityEngine;

namespace GameLogic.SceneObject
{
    public abstract class InteractObjectBase : MonoBehaviour
    {
        public abstract void Interact();
        public virtual string TipText => "";
    }
}
