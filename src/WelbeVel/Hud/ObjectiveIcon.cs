/*
 * Marks a world object as an objective for HudObjective. It owns a marker image cloned from a
 * prefab, registers on Start and OnEnable, and unregisters on disable and destroy. HudObjective
 * sets its text side, arrow angle, arrow visibility and distance label every frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.Hud
{
    public class ObjectiveIcon : MonoBehaviour
    {
        public Image UIIconPrefab;
        protected Image _UIIcon;
        /// <summary>
        /// The marker is created lazily under this object on the first read, including reads inside
        /// null checks, and RegisterIcon later reparents it under the HUD.
        /// </summary>
        public Image UIIcon
        {
            get
            {
                if (_UIIcon == null)
                {
                    GameObject icon = GameObject.Instantiate(UIIconPrefab.gameObject, transform);
                    _UIIcon = icon.GetComponent<Image>();
                }
                return _UIIcon;
            }
        }

        public Vector2 ScreenOffset;

        public Text TextLeft;
        public Text TextRight;
        public Text TextTop;
        public Text TextBottem;
        public Image Arrow;

        public float AngleOffset;

        public enum HideType
        {
            None,
            HideIcon,
            HideUnitText
        }

        public HideType HideIcon;
        public float HideIconDistance = 20;

        protected Text _currentText;

        /// <summary>
        /// Shows the text on the side away from the screen edge, so Right alignment shows TextLeft.
        /// None hides all four texts and leaves _currentText unchanged.
        /// </summary>
        public void SetTextAlignment(Alignment textAlignment)
        {
            if (TextLeft != null)
                TextLeft.gameObject.SetActive(textAlignment == Alignment.Right);
            if (TextRight != null)
                TextRight.gameObject.SetActive(textAlignment == Alignment.Left);
            if (TextTop != null)
                TextTop.gameObject.SetActive(textAlignment == Alignment.Bottem);
            if (TextBottem != null)
                TextBottem.gameObject.SetActive(textAlignment == Alignment.Top);

            switch (textAlignment)
            {
                case Alignment.Right:
                    _currentText = TextLeft;
                    break;
                case Alignment.Left:
                    _currentText = TextRight;
                    break;
                case Alignment.Bottem:
                    _currentText = TextTop;
                    break;
                case Alignment.Top:
                    _currentText = TextBottem;
                    break;
            }
        }

        public void SetArrowRotation(float angle)
        {
            if (Arrow != null)
            {
                // AngleOffset is added to each angle, so the Left angle of -90 with an AngleOffset
                // of 90 gives a z rotation of 0.
                Arrow.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle + AngleOffset));
            }
        }

        public void SetArrowActive(bool value)
        {
            if (Arrow != null)
            {
                Arrow.gameObject.SetActive(value);
            }
        }

        public void SetUnit(string unitType, float distance)
        {
            if (_currentText != null)
            {
                // The distance is rounded to a whole number, so 123.6 with "M" reads "124 M".
                _currentText.text = Mathf.Round(distance) + " " + unitType;
            }

            // HideIconDistance is compared with the already scaled distance. At or below it, the
            // whole marker or just the label is hidden, and HideType.None hides neither.
            switch (HideIcon)
            {
                case HideType.HideIcon:
                    UIIcon.gameObject.SetActive(distance > HideIconDistance);
                    break;

                case HideType.HideUnitText:
                    if (_currentText != null)
                    {
                        _currentText.gameObject.SetActive(distance > HideIconDistance);
                    }
                    break;
            }
        }

        protected virtual void Start()
        {
            SetTextAlignment(Alignment.None);
            if (HudObjective.Instance != null)
            {
                HudObjective.Instance.RegisterIcon(this);
            }
        }

        protected virtual void OnEnable()
        {
            if (UIIcon != null)
            {
                UIIcon.gameObject.SetActive(true);
            }
            // Registering in both Start and OnEnable causes no duplicates, because RegisterIcon
            // ignores an icon already in its list.
            if (HudObjective.Instance != null)
            {
                HudObjective.Instance.RegisterIcon(this);
            }
        }

        protected virtual void OnDisable()
        {
            if (HudObjective.Instance != null)
            {
                HudObjective.Instance.RemoveIcon(this);
            }
        }

        protected virtual void OnDestroy()
        {
            if (HudObjective.Instance != null)
            {
                HudObjective.Instance.RemoveIcon(this);
            }

            // Once registered, the marker lives under the HUD and not under this object, so it has
            // to be destroyed explicitly.
            if (UIIcon != null)
            {
                Destroy(UIIcon.gameObject);
            }
        }

        protected virtual void OnDrawGizmos()
        {
            Gizmos.DrawIcon(transform.position, "Icon_Objective.png");
        }
    }
}
