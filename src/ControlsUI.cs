/*
 * Lets the player pick movement and rotation control schemes and a rotation sensitivity. Awake
 * attaches the button and slider listeners, and OnEnable marks the buttons from Account.Instance
 * each time the panel appears. A click re-marks its pair of buttons and passes the chosen enum to
 * EventManager as an int. A slider change goes to a GameCamera found from the main camera, or to
 * Account when there is none.
 */
using UnityEngine;
using WelbeVel.UI;
using UnityEngine.UI;
using WelbeVel;

public class ControlsUI : MonoBehaviour
{
    public UIButton PaddelsButton;
    public UIButton JoystickButton;
    public UIButton TiltButton;
    public UIButton TouchButton;
    public Slider SensitivitySlider;

    GameCamera gameCamera;

    /// <summary>
    /// Each lambda captures a fixed enum value, so one handler per pair serves both of its buttons;
    /// the null checks let a layout leave out any control.
    /// </summary>
    protected virtual void Awake()
    {
        if (PaddelsButton != null) { PaddelsButton.onClick.AddListener(() => { OnMovementControls(ThrottleType.Paddels); }); }
        if (JoystickButton != null) { JoystickButton.onClick.AddListener(() => { OnMovementControls(ThrottleType.Joystick); }); }
        if (TiltButton != null) { TiltButton.onClick.AddListener(() => { OnRotateControls(ControlType.Tilt); }); }
        if (TouchButton != null) { TouchButton.onClick.AddListener(() => { OnRotateControls(ControlType.Touch); }); }
        if(SensitivitySlider != null) { SensitivitySlider.onValueChanged.AddListener(OnSliderChanged); }
    }

    protected virtual void OnEnable()
    {
        if (PaddelsButton != null) { PaddelsButton.Selected = Account.Instance.MovementControls == ThrottleType.Paddels; }
        if (JoystickButton != null) { JoystickButton.Selected = Account.Instance.MovementControls == ThrottleType.Joystick; }
        if (TiltButton != null) { TiltButton.Selected = Account.Instance.RotateControls == ControlType.Tilt; }
        if (TouchButton != null) { TouchButton.Selected = Account.Instance.RotateControls == ControlType.Touch; }
        if (SensitivitySlider != null) { SensitivitySlider.value = Account.Instance.RotateSensitivity; }
    }

    /// <summary>
    /// Selects the button that matches the choice and clears the other, so the pair shows a single
    /// choice.
    /// </summary>
    protected virtual void OnMovementControls(ThrottleType throttleType)
    {
        if (PaddelsButton != null) { PaddelsButton.Selected = throttleType == ThrottleType.Paddels; }
        if (JoystickButton != null) { JoystickButton.Selected = throttleType == ThrottleType.Joystick; }

        EventManager.SetMovementControl((int)throttleType);
    }

    protected virtual void OnRotateControls(ControlType rotateControls)
    {
        if (TiltButton != null) { TiltButton.Selected = rotateControls == ControlType.Tilt; }
        if (TouchButton != null) { TouchButton.Selected = rotateControls == ControlType.Touch; }

        EventManager.SetCameraControl((int)rotateControls);
    }

    /// <summary>
    /// The GameCamera is looked up on the main camera or its parents on every change; the value
    /// reaches Account directly only when that lookup finds nothing.
    /// </summary>
    public virtual void OnSliderChanged(float value)
    {
        gameCamera = Camera.main.GetComponentInParent<GameCamera>();
        if (gameCamera != null)
            gameCamera.SetCameraStaticSensitivity(value);
        else
            Account.Instance.RotateSensitivity = value;
    }
}
