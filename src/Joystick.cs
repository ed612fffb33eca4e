using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The on-screen joystick: a drag area whose stick moves with each drag, up to Radius from the
/// centre, and stays where it is let go, as the paddles do. Value is the stick's offset over
/// Radius: sideways steers, forward throttles, backward brakes.
/// </summary>
public class Joystick : MonoBehaviour, IDragHandler
{
    public RectTransform Stick;
    public float Radius = 100f;

    public Vector2 Value
    {
        get { return Stick.anchoredPosition / Radius; }
    }

    public void OnDrag(PointerEventData eventData)
    {
        Stick.anchoredPosition = Vector2.ClampMagnitude(Stick.anchoredPosition + eventData.delta, Radius);
    }
}
