using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace WelbeVel.UI
{
    public class UISlider : Slider,
        IBeginDragHandler,
        IEndDragHandler
    {
        public ClickEvent onBeginDrag;
        public ClickEvent onDrag;
        public ClickEvent onEndDrag;

        protected bool _dragging;

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            _dragging = true;
            if (onBeginDrag != null && interactable)
            {
                onBeginDrag.Invoke(eventData);
            }
        }

        public override void OnDrag(PointerEventData eventData)
        {
            base.OnDrag(eventData);

            if (onDrag != null && interactable)
            {
                onDrag.Invoke(eventData);
            }
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (onEndDrag != null && interactable)
            {
                onEndDrag.Invoke(eventData);
            }

            // Snaps a release at 2.6 to 3; onEndDrag listeners above still see the unrounded
            // value.
            value = Mathf.RoundToInt(value);
            _dragging = false;

            // updates the value state.
            if (onValueChanged != null)
            {
                // Set below suppresses callbacks while dragging, so this is the one place
                // onValueChanged fires for a drag.
                onValueChanged.Invoke(value);
            }
        }
        protected override void Set(float input, bool sendCallback)
        {
            // Drops sendCallback only while dragging; clicks, keys and assigned values raise
            // onValueChanged as usual.
            base.Set(input, sendCallback && !_dragging);
        }
    }

    [System.Serializable]
    public class ClickEvent : UnityEngine.Events.UnityEvent<PointerEventData> { }
}
