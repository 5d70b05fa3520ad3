/*
 * Casts a ray forward from this transform each frame and tracks the object it hits on the Interact
 * or PickUp layer. It shows that object's prompt on the HUD. On the interact key or a HUD click,
 * it either calls the object's Interact or takes the object into the hand at holdPos. One object
 * is held at a time: PickUp and TryPick first release whatever is held back into the active room,
 * and UseUp destroys it. Other interactables read PickedGo by name to decide what they accept.
 * While the player is locked, nothing is detected, so the last prompt and target stay as they
 * were.
 */
using Controller;
using DefaultNamespace.Controller;
using GameLogic;
using GameLogic.SceneObject;
using GARMEREL.Frame.Manager.Managers;
using UnityEngine;
using Util;

namespace GameLogic
{
    public class InteractProxy : MonoBehaviour
    {
        private enum ObjType
        {
            None,
            Interact,
            PickUp,
        }

        /// <summary>
        /// The held object is parented here with zero local offset and rotation.
        /// </summary>
        public Transform holdPos;
        public float rayLength = 1;
        public LanguageItem pickUpTip;
        public string PickUpTip => pickUpTip.value;

        /// <summary>
        /// Target of the latest ray hit. currentObj is set only for Interact-layer hits, and type
        /// says which action the key performs.
        /// </summary>
        private InteractObjectBase currentObj;
        private GameObject currentGo;
        private ObjType type = ObjType.None;
        private GameObject pickedGo;
        public GameObject PickedGo => pickedGo;

        void Start()
        {
            // Overwrites any inspector value with language item 103.
            pickUpTip = Global.MultiLanguageManager.GetItem(103);
        }

        // Update is called once per frame
        void Update()
        {
            if (Global.GameInfo.isLockPlayer)
            {
                return;
            }

            DetectInteractObj();

            // A HUD click counts the same as the key press. The flag is reset in LateUpdate, so
            // one click triggers only one frame.
            if (Input.GetKeyDown(Global.KeyMap.interact) || Global.InputInfo.clickInteract)
            {
                if (type == ObjType.Interact)
                {
                    currentObj?.Interact();
                }

                if (type == ObjType.PickUp)
                {
                    PickUp(currentGo);
                }
            }
        }

        /// <summary>
        /// LateUpdate runs after every Update in the frame, so all scripts read the one-frame HUD
        /// inputs before they are reset. The reset also happens while the player is locked.
        /// </summary>
        private void LateUpdate()
        {
            Global.InputInfo.clickInteract = false;
            Global.InputInfo.viewOffset = Vector2.zero;
        }

        void DetectInteractObj()
        {
            // Bitmask with one bit per layer, so the ray hits either layer and ignores the rest.
            var layer = 1 << LayerMask.NameToLayer("Interact") | 1 << LayerMask.NameToLayer("PickUp");
            Debug.DrawRay(transform.position, transform.forward * rayLength);
            if (Physics.Raycast(transform.position, transform.forward, out var hit, rayLength, layer))
            {
                Trigger(hit.collider.gameObject);
            }
            else
            {
                Trigger(null);
            }
        }

        void Trigger(GameObject go)
        {
            var hudController = Global.GetController<HudController>();
            if (go == null)
            {
                hudController.ShowTip("");
                currentGo = null;
                currentObj = null;
                type = ObjType.None;
                return;
            }

            if (go.layer == LayerMask.NameToLayer("Interact"))
            {
                // Objects on the Interact layer need an InteractObjectBase, because its TipText is
                // read at once with no null check.
                currentObj = go.GetComponent<InteractObjectBase>();
                currentGo = go;
                hudController.ShowTip(TextUtil.FormatText(currentObj.TipText));
                type = ObjType.Interact;
            }
            else if (go.layer == LayerMask.NameToLayer("PickUp"))
            {
                currentGo = go;
                currentObj = null;
                hudController.ShowTip(TextUtil.FormatText(PickUpTip));
                type = ObjType.PickUp;
            }
        }

        void PickUp(GameObject go)
        {
            // A held object is released into the active room before the new one is taken.
            if (pickedGo != null)
            {
                DropGo();
            }

            pickedGo = go;
            // A pickup may also carry an InteractObjectBase, and its Interact runs as the object
            // is taken.
            var interact = go.GetComponent<InteractObjectBase>();
            if (interact != null)
            {
                interact.Interact();
            }

            go.transform.SetParent(holdPos);
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            // The disabled collider keeps the held object out of the ray and out of collisions.
            // Making it kinematic stops physics moving it off holdPos. The object needs both
            // components.
            go.GetComponent<Collider>().enabled = false;
            go.GetComponent<Rigidbody>().isKinematic = true;
        }

        void DropGo()
        {
            var rootTf = Global.GetController<MapController>().GetActiveRoomTransform();
            // SetParent keeps world position by default, so the object is released at the spot
            // where it was held.
            pickedGo.transform.SetParent(rootTf);
            pickedGo.GetComponent<Collider>().enabled = true;
            pickedGo.GetComponent<Rigidbody>().isKinematic = false;
            pickedGo = null;
        }

        public void UseUp()
        {
            if (pickedGo == null)
            {
                return;
            }

            // Destroy takes effect at the end of the frame, but pickedGo is cleared now so callers
            // see an empty hand at once.
            Destroy(pickedGo);
            pickedGo = null;
        }

        /// <summary>
        /// Same as PickUp but without calling the object's Interact; SpriteLight and SpriteDrop
        /// hand it freshly instantiated copies. Returns true once the object is held.
        /// </summary>
        public bool TryPick(GameObject go)
        {
            if (pickedGo != null)
            {
                DropGo();
            }

            pickedGo = go;
            go.transform.SetParent(holdPos);
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.GetComponent<Collider>().enabled = false;
            go.GetComponent<Rigidbody>().isKinematic = true;
            return true;
        }
    }
}
