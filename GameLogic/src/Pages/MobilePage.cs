/*
 * Turns touches on two on-screen areas into shared input in Global.InputInfo. One area acts as a
 * joystick and writes a unit move direction; the other acts as a drag pad and writes per-event
 * view deltas. The isMoveDown and isViewDown flags record whether each area is held, and every
 * update zeroes the matching input while it is not, so no value outlasts a release. The interact
 * button only raises clickInteract. While the page runs, it forces the cursor unlocked every
 * frame.
 */
using Controller;
using GARMEREL.Frame.Components;
using GARMEREL.Frame.Manager.Managers.PageManager;
using GARMEREL.Frame.Manager.Managers.PageManager.Page;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Pages
{
    public class MobilePage : PageScriptBase
    {
        private Vector2 moveStartPos;
        private Vector2 viewStartPos;

        private bool isMoveDown = false;
        private bool isViewDown = false;
        
        public override void OnInit(PageHandle pageHandle)
        {
            var moveButton = handle.GetChild<CustomButton>("mobile.moverect");
            moveButton.SetDownListener(MoveDown);
            moveButton.SetUpListener(MoveUp);
            moveButton.SetDragListener(MoveDrag);

            var viewButton = handle.GetChild<CustomButton>("mobile.viewrect");
            viewButton.SetDownListener(ViewDown);
            viewButton.SetUpListener(ViewUp);
            viewButton.SetDragListener(ViewDrag);

            handle.GetChild<Button>("mobile.interact").onClick.AddListener(OnInteract);
        }

   

        public override void OnUpdate()
        {
            // This is re-checked every frame because other pages, such as StartPage when it
            // closes, lock the cursor again.
            if (Cursor.lockState != CursorLockMode.None)
            {
                Cursor.lockState = CursorLockMode.None;
            }
            
            MobileUpdate();
        }

        private void MoveUp(PointerEventData arg0)
        {
            Global.InputInfo.moveDir = Vector2.zero;
            isMoveDown = false;
        }
        
        private void MoveDown(PointerEventData eventData)
        {
            moveStartPos = eventData.position;
            isMoveDown = true;
        }

        private void MoveDrag(PointerEventData eventData)
        {
            Vector2 dir = eventData.position - moveStartPos;
            // A drag that stays within 0.01 of the touch-down point gives no direction, so a
            // near-zero vector is never normalized.
            if (dir.magnitude <= 0.01f)
            {
                Global.InputInfo.moveDir = Vector2.zero;
                return;
            }
            
            // Only direction counts, not distance: dragging from (100, 100) to (160, 180) gives
            // (60, 80), which normalizes to (0.6, 0.8).
            Global.InputInfo.moveDir = dir.normalized;
        }
        
        
         private void ViewUp(PointerEventData arg0)
         {
             Global.InputInfo.viewOffset = Vector2.zero;
             isViewDown = false;
         }
        
         private void ViewDown(PointerEventData eventData)
         {
             isViewDown = true;
             viewStartPos = eventData.position;
         }
         
         private void ViewDrag(PointerEventData eventData)
         {
             Global.InputInfo.viewOffset = eventData.position - viewStartPos;
             // Moving the start point to the current position makes each drag event report only
             // the movement since the previous event, not since touch-down.
             viewStartPos = eventData.position;
         }

         private void MobileUpdate()
         {
             if (!isMoveDown)
             {
                 Global.InputInfo.moveDir = Vector2.zero;
             }

             if (!isViewDown)
             {
                 Global.InputInfo.viewOffset = Vector2.zero;
             }
         }
         
         private void OnInteract()
         {
             Global.InputInfo.clickInteract = true;
         }
    }
}
