using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Turns touch drags into a yaw rotation whose speed fades toward zero between drags.
/// </summary>
public class CameraTouchPanel : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler {

	protected Quaternion rotation;
	public bool Invert = false;
	public float drag = 50.0f;
	public float multiplier = 10.0f;
	public Vector2 force = new Vector2();
	
    private void Awake()
    {
        rotation = Quaternion.identity;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Drag is scaled by frame time and multiplier and piles up until GetRotation decays it.
        force += eventData.delta * Time.deltaTime * multiplier;	
    }
    
    public void OnPointerDown(PointerEventData eventData)
    {
    
    }
    
    public void OnPointerUp(PointerEventData eventData)
    {
    
    }
    
    public Quaternion GetRotation()
    {
        // Decays the force at the rate drag over the frame time each call; with drag 50 at 60 fps
        // about 57% is removed per frame, and at any frame rate it stays one way and fades.
        force *= Mathf.Exp(-drag * Time.deltaTime);
        float x = Invert ? -force.x : force.x;
     
        // Only yaw is kept; the new rotation is the current y angle plus the force's x.
        rotation = Quaternion.Euler(0, x + rotation.eulerAngles.y, 0);
        return rotation;
    }
}
