using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The on-screen controls. Ship inputs last one frame, so the steering wheel and the throttle
/// lever (forward above 0, brake below) are sent every frame they are off centre; with tilt camera
/// controls, device tilt is sent first and when it changes. Power-up buttons click specials; parts
/// of the HUD turn on and off by path.
/// </summary>
public class GUIInputController : MonoBehaviour
{
    public static GUIInputController Instance { get; private set; }

    public Slider Steering;
    public Slider Throttle;

    private Vector3 acceleration;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    void Update()
    {
        if (Steering.value != 0)
        {
            EventManager.UpdateSteeringInput(Steering.value);
        }

        if (Throttle.value > 0)
        {
            EventManager.UpdateThrottleInput(Throttle.value);
        }
        else if (Throttle.value < 0)
        {
            EventManager.UpdateBrakeInput(-Throttle.value);
        }

        if (Input.acceleration != acceleration && Account.Instance.RotateControls == ControlType.Tilt)
        {
            acceleration = Input.acceleration;
            EventManager.UpdateXAcceleration(acceleration.x);
            EventManager.UpdateYAcceleration(acceleration.y);
        }
    }

    public void UseSpecial(int special)
    {
        EventManager.SpecialClicked((SpecialType)special, 1);
    }

    public void TurnOnByName(string name)
    {
        transform.Find(name).gameObject.SetActive(true);
    }

    public void TurnOffByName(string name)
    {
        transform.Find(name).gameObject.SetActive(false);
    }
}
