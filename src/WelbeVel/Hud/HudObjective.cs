/*
 * Positions a screen-space marker for every registered ObjectiveIcon each LateUpdate. A target in
 * view gets a marker over its world position, and a target off-screen or behind the camera gets a
 * marker pinned to the screen border with an arrow toward it. Icons add and remove themselves, and
 * each frame they are re-sorted by distance from the main camera to set draw order. Projection
 * uses the Camera field, which falls back to Camera.main, while facing tests and distances use
 * Camera.main, and all edge insets scale with the parent CanvasScaler's x scale.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
namespace WelbeVel.Hud
{
    public class HudObjective : MonoBehaviour
    {
        public Vector2 Offset;
        public float UnitScale = 1;
        public string UnitType = "M";
        public Camera Camera;

        protected List<ObjectiveIcon> _objectiveIcons = new List<ObjectiveIcon>();
        protected static HudObjective _instance;
        /// <summary>
        /// When read before any Awake has set the instance, this falls back to a scene search, and
        /// Awake keeps only the first instance.
        /// </summary>
        public static HudObjective Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<HudObjective>();
                }
                return _instance;
            }
        }

        protected CanvasScaler _canvasScaler;

        protected virtual void Awake()
        {
            if (_instance == null)
            {
               _instance = this;
            }

            if (Camera == null)
            {
                Camera = Camera.main;
            }

            // SetObjective reads this scaler's transform for every icon, so the HUD needs a
            // CanvasScaler on itself or on a parent.
            _canvasScaler = GetComponentInParent<CanvasScaler>();
        }

        protected virtual void LateUpdate()
        {
            if (UnityEngine.Camera.main == null)
                return;

            // Icons are sorted farthest first, and since later UI siblings draw over earlier ones,
            // the nearest marker ends up on top.
            _objectiveIcons = _objectiveIcons.OrderByDescending(icon => Vector3.SqrMagnitude(Camera.main.transform.position - icon.transform.position)).ToList();

            for (int i = 0; i < _objectiveIcons.Count; i++)
            {
                ObjectiveIcon icon = _objectiveIcons[i];

                // Destroyed icons compare equal to null, so they are skipped, but they stay in the
                // list.
                if (icon != null)
                {
                    icon.UIIcon.transform.SetSiblingIndex(i);
                    SetObjective(icon);
                }
            }
        }

        public void RegisterIcon(ObjectiveIcon objectiveIcon)
        {
            if (_objectiveIcons.Contains(objectiveIcon))
                return;

            // An objective without a UIIcon is not tracked. Otherwise its marker is moved under
            // the HUD, and its transform is reset before activation.
            if (objectiveIcon.UIIcon != null)
            {
                objectiveIcon.UIIcon.transform.parent = transform;
                objectiveIcon.UIIcon.transform.position = Vector3.zero;
                objectiveIcon.UIIcon.transform.localScale = Vector3.one;
                objectiveIcon.UIIcon.transform.localRotation = Quaternion.identity;
                objectiveIcon.UIIcon.gameObject.SetActive(true);
                _objectiveIcons.Add(objectiveIcon);
            }
            else
            {
                Debug.LogWarning("UIIcon is NULL");
            }
        }

        public void RemoveIcon(ObjectiveIcon objectiveIcon)
        {
            objectiveIcon.UIIcon.gameObject.SetActive(false);
            _objectiveIcons.Remove(objectiveIcon);
        }

        protected void SetObjective(ObjectiveIcon icon)
        {
            Vector2 screenOffset = Offset * _canvasScaler.transform.localScale.x;

            // A positive dot product with the camera's forward means the target is in front of the
            // camera.
            if (Vector3.Dot(icon.transform.position - UnityEngine.Camera.main.transform.position, UnityEngine.Camera.main.transform.forward) > 0)
            {
                Vector3 screenPoint;

                // A projection that had to be clamped means the target is off-screen, so the arrow
                // turns toward it and the text moves to the side facing the screen. An on-screen
                // target hides the arrow and uses Bottem alignment.
                if (ClampWorldToViewportScreen(icon.transform.position, screenOffset + icon.ScreenOffset * _canvasScaler.transform.localScale.x, out screenPoint))
                {
                    icon.SetArrowActive(true);
                    Alignment alignment = GetPointAlignment(GetCenterRotation(screenPoint));
                    icon.SetTextAlignment(alignment);
                    icon.SetArrowRotation(GetCornerRotation(alignment));
                }
                else
                {
                    icon.SetArrowActive(false);
                    icon.SetTextAlignment(Alignment.Bottem);
                }
                // The shown distance is world distance times UnitScale, so 150 units with
                // UnitScale 2 and unit "M" reads "300 M".
                icon.SetUnit(UnitType, Vector3.Distance(UnityEngine.Camera.main.transform.position, icon.transform.position) * UnitScale);
                icon.UIIcon.transform.position = screenPoint;

            }
            else
            {
                float distance = Vector3.Distance(icon.transform.position, UnityEngine.Camera.main.transform.position);
                Vector3 posDir = Vector3.Normalize(icon.transform.position - UnityEngine.Camera.main.transform.position);
                // Reflecting across the plane whose normal is the camera's forward flips the
                // forward part of the direction, so a target behind the camera becomes a point in
                // front on the same side that can be projected.
                Vector3 newPosDir = Vector3.Reflect(posDir, UnityEngine.Camera.main.transform.forward);

                Vector3 screenPoint;
                ClampWorldToViewportScreen(UnityEngine.Camera.main.transform.position + newPosDir * distance, screenOffset + icon.ScreenOffset * _canvasScaler.transform.localScale.x, out screenPoint);
                float rotation = GetCenterRotation(screenPoint);
                // The marker is moved out to where the line from the screen centre at that angle
                // meets the border.
                Vector2 point = FindClosedPointInCorner(rotation, screenOffset + icon.ScreenOffset * _canvasScaler.transform.localScale.x);
                screenPoint = point;

                Alignment alignment = GetPointAlignment(GetCenterRotation(point));
                icon.SetArrowActive(true);
                icon.UIIcon.transform.position = screenPoint;
                icon.SetArrowRotation(GetCornerRotation(alignment));
                icon.SetTextAlignment(alignment);
                icon.SetUnit(UnitType, Vector3.Distance(UnityEngine.Camera.main.transform.position, icon.transform.position) * UnitScale);
            }
        }

        /// <summary>
        /// The point is projected to viewport space (0 to 1 across the view), clamped there,
        /// converted to pixels and kept inset by screenOffset from each edge. A viewport x of 1.3
        /// becomes 1, then Screen.width minus offset.x, and the method returns true. Only the
        /// viewport clamp sets the result, and z keeps the world z.
        /// </summary>
        protected bool ClampWorldToViewportScreen(Vector3 pos, Vector2 screenOffset, out Vector3 screenPoint)
        {
            screenPoint = Vector3.zero;

            Vector3 viewportPoint = Camera.WorldToViewportPoint(pos);
            bool xClamped = false;
            bool yClamped = false;

            xClamped = Clamp(viewportPoint.x, out viewportPoint.x, 0, 1);
            yClamped = Clamp(viewportPoint.y, out viewportPoint.y, 0, 1);

            screenPoint.x = Mathf.Clamp(viewportPoint.x * Screen.width, screenOffset.x, Screen.width - screenOffset.x);
            screenPoint.y = Mathf.Clamp(viewportPoint.y * Screen.height, screenOffset.y, Screen.height - screenOffset.y);
            screenPoint.z = pos.z;

            return xClamped || yClamped;
        }

        /// <summary>
        /// Gives the angle in degrees of the vector from the point toward the screen centre. A
        /// point left of centre gives 0, right gives 180, above gives -90 and below gives 90.
        /// </summary>
        protected float GetCenterRotation(Vector2 ScreenPos)
        {
            Vector2 screenCenter = new Vector2();
            screenCenter.x = Screen.width / 2;
            screenCenter.y = Screen.height / 2;
            return Mathf.Atan2(screenCenter.y - ScreenPos.y, screenCenter.x - ScreenPos.x) * Mathf.Rad2Deg;
        }

        protected float GetCornerRotation(Alignment alignment)
        {
            switch (alignment)
            {
                case Alignment.Top:
                    return 180;
                case Alignment.Bottem:
                    return 0;
                case Alignment.Right:
                    return 90;
                case Alignment.Left:
                    return -90;
                default:
                    return 0;
            }
        }

        protected Alignment GetPointAlignment(float rotation)
        {
            Vector2 screenCenter = new Vector2();
            screenCenter.x = Screen.width / 2;
            screenCenter.y = Screen.height / 2;

            // 180 - angleC is the angle from a screen corner to the centre, so the sectors split
            // along the screen diagonals. At 1920x1080 angleC is about 150.6: Bottem covers 29.4
            // to 150.6, Top covers -150.6 to -29.4, Left covers absolute values below 29.4 and
            // Right covers absolute values above 150.6. A value exactly on a diagonal returns
            // None.
            float angleC = Mathf.Atan2(Screen.width, Screen.height) * Mathf.Rad2Deg + 90;

            if (rotation < angleC && rotation > 180 - angleC)
            {
                return Alignment.Bottem;
            }
            if (rotation > -angleC && rotation < -(180 - angleC))
            {
                return Alignment.Top;
            }
            if (Mathf.Abs(rotation) < 180 - angleC)
            {
                return Alignment.Left;
            }
            if (Mathf.Abs(rotation) > angleC)
            {
                return Alignment.Right;
            }

            return Alignment.None;
        }

        /// <summary>
        /// Finds where the ray from the screen centre at this angle meets the edge named by its
        /// sector, then applies the inset. At 1920x1080 an angle of -20 is Left, giving x = 0 and y
        /// = 540 + 960 * tan 20° ≈ 889. None leaves (0, 0), which the inset moves to the lower-left
        /// corner.
        /// </summary>
        private Vector2 FindClosedPointInCorner(float rotation, Vector2 screenOffset)
        {
            Vector2 screenCenter = new Vector2();
            screenCenter.x = Screen.width / 2;
            screenCenter.y = Screen.height / 2;

            Alignment alignment = GetPointAlignment(rotation);

            Vector2 point = Vector2.zero;

            switch (alignment)
            {
                case Alignment.Left:
                    point.y = screenCenter.x * Mathf.Tan(-rotation * Mathf.Deg2Rad);
                    point.y = Mathf.Clamp(screenCenter.y + point.y, 0, Screen.height);
                    point.x = 0;
                    break;

                case Alignment.Right:
                    point.y = screenCenter.x * Mathf.Tan((rotation) * Mathf.Deg2Rad);
                    point.y = Mathf.Clamp(screenCenter.y + point.y, 0, Screen.height);
                    point.x = Screen.width;
                    break;

                case Alignment.Top:
                    point.x = screenCenter.y * Mathf.Tan((-rotation + 90) * Mathf.Deg2Rad);
                    point.x = Mathf.Clamp(screenCenter.x + point.x, 0, Screen.width);
                    point.y = Screen.height;
                    break;

                case Alignment.Bottem:
                    point.x = screenCenter.y * Mathf.Tan((rotation + 90) * Mathf.Deg2Rad);
                    point.x = Mathf.Clamp(screenCenter.x + point.x, 0, Screen.width);
                    point.y = 0;
                    break;
            }

            point.x = Mathf.Clamp(point.x, screenOffset.x, Screen.width - screenOffset.x);
            point.y = Mathf.Clamp(point.y, screenOffset.y, Screen.height - screenOffset.y);

            return point;
        }

        /// <summary>
        /// Writes the clamped value and returns true only when the value was outside the range; a
        /// value equal to min or max counts as inside.
        /// </summary>
        public static bool Clamp(float value, out float clampValue, float min, float max)
        {
            clampValue = value;
            if (value < min)
            {
                clampValue = min;
                return true;
            }
            else if (value > max)
            {
                clampValue = max;
                return true;
            }
            return false;
        }
    }
}
