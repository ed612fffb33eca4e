using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The battle screen's touch area: with touch camera controls, drags (a screen height is one) give
/// the camera a swing that fades by Drag per second until it is under a hundredth; each axis that
/// changed is sent each frame as the X or Y input that tilt sends otherwise.
/// </summary>
public class TouchPanel : MonoBehaviour, IDragHandler
{
    public float Drag = 1f;

    private Vector2 force;
    private Vector2 sent;

    public void OnDrag(PointerEventData eventData)
    {
        force += eventData.delta / Screen.height;
    }

    void Update()
    {
        if (WelbeVel.Singleton<Account>.Instance.RotateControls != ControlType.Touch)
        {
            force = Vector2.zero;
        }
        if (force == Vector2.zero)
        {
            return;
        }
        force -= force * Mathf.Min(1f, Drag * Time.deltaTime);
        if (force.magnitude < 0.01f)
        {
            force = Vector2.zero;
        }
        if (force.x != sent.x)
        {
            EventManager.UpdateXAcceleration(force.x);
        }
        if (force.y != sent.y)
        {
            EventManager.UpdateYAcceleration(force.y);
        }
        sent = force;
    }
}
