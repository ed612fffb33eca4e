using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The on-screen controls. The movement controls chosen in the settings are turned on by their
/// ThrottleType's name under NewControls, the other set off. Ship inputs last one frame, so the
/// steering wheel and the throttle lever (forward above 0, brake below), or the joystick's stick,
/// are sent every frame they are off centre; with tilt camera controls, device tilt is sent first
/// and when it changes. Power-up buttons click specials and show the stock left of each, asked
/// when the controls are enabled and after a special is used or picked up; parts of the HUD turn
/// on and off by path.
/// </summary>
public class GUIInputController : MonoBehaviour
{
    [System.Serializable]
    public class SpecialAmount
    {
        public SpecialType Type;
        public Text Amount;
    }

    public static GUIInputController Instance { get; private set; }

    public Slider Steering;
    public Slider Throttle;
    public Joystick Joystick;
    public SpecialAmount[] SpecialAmounts = new SpecialAmount[0];

    private Vector3 acceleration;
    private bool useJoystick;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        EventManager.GetMovementControl(controls =>
        {
            useJoystick = controls == (int)ThrottleType.Joystick;
            foreach (ThrottleType type in System.Enum.GetValues(typeof(ThrottleType)))
            {
                if ((int)type == controls)
                    TurnOnByName("NewControls/" + type);
                else
                    TurnOffByName("NewControls/" + type);
            }
        });
    }

    void OnEnable()
    {
        EventManager.OnSpecialUsed += EventManager_OnSpecialUsed;
        EventManager.OnPickup += EventManager_OnPickup;
        ShowSpecialAmounts();
    }

    void OnDisable()
    {
        EventManager.OnSpecialUsed -= EventManager_OnSpecialUsed;
        EventManager.OnPickup -= EventManager_OnPickup;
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
        Vector2 input = useJoystick ? Joystick.Value : new Vector2(Steering.value, Throttle.value);
        if (input.x != 0)
        {
            EventManager.UpdateSteeringInput(input.x);
        }

        if (input.y > 0)
        {
            EventManager.UpdateThrottleInput(input.y);
        }
        else if (input.y < 0)
        {
            EventManager.UpdateBrakeInput(-input.y);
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

    private void EventManager_OnSpecialUsed(SpecialType type, int amount)
    {
        ShowSpecialAmounts();
    }

    private void EventManager_OnPickup(PickupType type, float value)
    {
        ShowSpecialAmounts();
    }

    private void ShowSpecialAmounts()
    {
        EventManager.RequestSpecialAmount((type, amount) =>
        {
            foreach (SpecialAmount special in SpecialAmounts)
            {
                if (special.Type == type)
                    special.Amount.text = amount.ToString();
            }
        });
    }
}
