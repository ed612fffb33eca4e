// Stand-in for Unity's UI (UnityEngine.UI): graphics, buttons, sliders and scroll views, without rendering or layout.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;

        public virtual Color color { get => m_Color; set => m_Color = value; }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";

        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        /// <summary>
        /// Only the slider's own flag counts in this stub; Unity also returns false when a parent
        /// CanvasGroup blocks interaction.
        /// </summary>
        public virtual bool IsInteractable() => m_Interactable;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => m_OnClick ??= new ButtonClickedEvent(); set => m_OnClick = value; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Any pointer button clicks in this stub, whereas Unity's button ignores clicks that
            // are not the left button.
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class Slider : Selectable, IDragHandler
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get => m_OnValueChanged ??= new SliderEvent(); set => m_OnValueChanged = value; }
        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value, true); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value, true); } }
        public virtual float value { get => m_Value; set => Set(value, true); }

        protected virtual void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (v == m_Value) return;
            m_Value = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }

        // Left to right over the slider's width, as a drag across its rect would move the handle.
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            float width = GetComponent<RectTransform>()?.sizeDelta.x ?? 0f;
            if (width <= 0f) width = DefaultWidth;
            // Moves by the drag delta as a share of the width, so a delta of 40 on a width of 160
            // over 0..1 adds 0.25; Unity instead sets the value from where the pointer lies in the
            // slider's rect.
            Set(m_Value + eventData.delta.x / width * (m_MaxValue - m_MinValue), true);
        }

        // The width of a slider newly made in the editor, used when the rect has no size.
        const float DefaultWidth = 160f;
    }

    public class ScrollRect : UIBehaviour
    {
        [SerializeField] RectTransform m_Content;
        [SerializeField] Vector2 m_NormalizedPosition = new Vector2(0f, 1f);

        public RectTransform content { get => m_Content; set => m_Content = value; }

        // 0..1 per axis (y = 1 at the top): moves the content so that part of it faces the view.
        public Vector2 normalizedPosition
        {
            get => m_NormalizedPosition;
            set
            {
                m_NormalizedPosition = value;
                var view = GetComponent<RectTransform>();
                if (m_Content == null || view == null) return;
                Vector2 hidden = m_Content.sizeDelta - view.sizeDelta;
                m_Content.anchoredPosition = new Vector2(-Mathf.Max(hidden.x, 0f) * value.x, Mathf.Max(hidden.y, 0f) * (1f - value.y));
            }
        }
    }

    public class CanvasScaler : UIBehaviour
    {
    }
}

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        // Nothing is laid out or drawn here, so there is no pending canvas update to force.
        public static void ForceUpdateCanvases() { }
    }
}
