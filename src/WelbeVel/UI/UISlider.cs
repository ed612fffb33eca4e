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

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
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

            // updates the value state.
            if (onValueChanged != null)
            {
                // Set below suppresses callbacks, so this is the one place onValueChanged fires
                // after a drag.
                onValueChanged.Invoke(value);
            }
        }
        protected override void Set(float input, bool sendCallback)
        {
            // Always drops sendCallback, so dragging or assigning value never raises
            // onValueChanged by itself.
            base.Set(input, false);
        }
    }

    public class ClickEvent : UnityEngine.Events.UnityEvent<PointerEventData> { }
}
