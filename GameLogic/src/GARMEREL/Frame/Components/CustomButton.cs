/*
 * Relays the EventSystem's pointer down, up and drag events on this object to one listener each,
 * passing the event data through. An event with no listener set is dropped.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace GARMEREL.Frame.Components
{
    /// <summary>
    /// 按下、抬起、拖动都能监听的按钮
    /// </summary>
    public class CustomButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        private UnityAction<PointerEventData> onDown;
        private UnityAction<PointerEventData> onUp;
        private UnityAction<PointerEventData> onDrag;

        public void SetDownListener(UnityAction<PointerEventData> listener)
        {
            // Assignment replaces any earlier listener, and the up and drag setters work the same
            // way. Passing null silences the event.
            onDown = listener;
        }

        public void SetUpListener(UnityAction<PointerEventData> listener)
        {
            onUp = listener;
        }

        public void SetDragListener(UnityAction<PointerEventData> listener)
        {
            onDrag = listener;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            onDown?.Invoke(eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            onUp?.Invoke(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            onDrag?.Invoke(eventData);
        }
    }
}
