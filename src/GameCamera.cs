/*
 * Drives a chase camera from tilt or touch input that arrives through EventManager events. The
 * handlers round and store the latest X and Y inputs in fields. Each Update turns them into a yaw
 * change and a clamped pitch change through YawCurve, scaled by the sensitivity speeds. It then
 * reports the resulting yaw and pitch back through EventManager. RegisterPlayer supplies the car,
 * its rigidbody, the starting yaw and the pivot, and the minimap camera follows the car only once
 * it is set.
 */
using UnityEngine;
using WelbeVel;

public class GameCamera : RCCCamera
{
    [Header("Custom Tilt Properties")]
    public AnimationCurve YawCurve;

    private float baseY;
    private float curX;
    public float curY;

    private float baseHeighOffset;

    [Header("Minimap")]
    public Transform MinimapCamera;

    [Header("GameCamera")]
    public float MaxYawAngle = 20f;
    public float MinYawAngle = -20f;

    [Space]
    public float MinHorizontalSpeed = 0.3f;

    public float MaxHorizontalSpeed = 1.0f;
    public float HorizontalSpeed = 0.3f;

    [Space]
    public float MinVerticalSpeed = 1f;
    public float MaxVerticalSpeed = 3f;
    public float VerticalSpeed = 1f;

    [Space]
    public float CameraSensitivityModifier = 1;

    private float offsetRange = 20f;

    private ControlType rotateControlInput = ControlType.Touch;

    public Targetting targetting;

    protected override void OnEnable()
    {
        base.OnEnable();
        SetCameraStaticSensitivity();
        EventManager.OnYAccelerationSet += EventManager_OnYAccelerationSet;
        EventManager.OnXAccelerationChanged += EventManager_OnXAccelerationChanged;
        EventManager.OnYAccelerationChanged += EventManager_OnYAccelerationChanged;
        EventManager.OnRotateControlSetupChanged += SetControlType;
        EventManager.OnRegisterPlayer += RegisterPlayer;

        baseY = -0.5f;
    }

    protected override void OnDisable()
    {
        EventManager.OnYAccelerationSet -= EventManager_OnYAccelerationSet;
        EventManager.OnXAccelerationChanged -= EventManager_OnXAccelerationChanged;
        EventManager.OnYAccelerationChanged -= EventManager_OnYAccelerationChanged;
        EventManager.OnRotateControlSetupChanged -= SetControlType;
        EventManager.OnRegisterPlayer -= RegisterPlayer;
    }

    protected override void Start()
    {
        base.Start();

        // Hands SetControlType to EventManager, the same handler that OnRotateControlSetupChanged
        // uses to switch the input mode.
        EventManager.GetCameraControl(SetControlType);
    }

    /// <summary>
    /// Passing -1 reuses the sensitivity stored on Account; any other value is saved there first.
    /// Sensitivity 0.5 with the default limits gives HorizontalSpeed 0.3 + 0.5 * 0.7 = 0.65 and
    /// VerticalSpeed 1 + 0.5 * 2 = 2.
    /// </summary>
    public virtual void SetCameraStaticSensitivity(float p_value = -1)
    {
        float setSensitivity;
        if (p_value == -1f)
        {
            setSensitivity = Singleton<Account>.Instance.RotateSensitivity;
        }
        else
        {
            setSensitivity = Singleton<Account>.Instance.RotateSensitivity = p_value;
        }

        HorizontalSpeed = MinHorizontalSpeed + setSensitivity * (MaxHorizontalSpeed - MinHorizontalSpeed);
        VerticalSpeed = MinVerticalSpeed + setSensitivity * (MaxVerticalSpeed - MinVerticalSpeed);

        Debug.Log("Camera sensitivity percentage: " + setSensitivity * 100
            + "%, HorizontalSpeed: " + HorizontalSpeed + ", VerticalSpeed: " + VerticalSpeed);
    }

    /// <summary>
    /// This modifier multiplies both speeds every frame, while the static sensitivity rewrites the
    /// base speeds themselves.
    /// </summary>
    public virtual void SetCameraDynamicSensitivity(float value = 1)
    {
        CameraSensitivityModifier = value;
    }

    protected override void Update()
    {
        base.Update();

        float inputX = curX;
        float signX = Mathf.Sign(inputX);
        // The curve is evaluated on the absolute input and the sign is restored afterwards, so
        // only its non-negative side matters and the response is symmetric. For example, curX -0.3
        // samples the curve at 0.3 and turns the result negative.
        float curvedX = YawCurve.Evaluate(inputX * signX);

        float sensitivity = HorizontalSpeed * CameraSensitivityModifier;
        float changeYaw = curvedX * signX * sensitivity;

        yaw += changeYaw;

        EventManager.CameraYawChanged(transform.eulerAngles.y);

        float inputY = 0;
        float tiltScale = 0;
        float maxTilt = 0;
        float clampedY = 0;
        float signY = 0;
        float curvedY = 0;

        switch (rotateControlInput)
        {
            case ControlType.Tilt:
                // In tilt mode the input is shifted and rescaled so that curY -0.6 gives (0.4 /
                // 0.4) - 1 = 0, meaning no pitch change. curY -0.5 gives 0.25, and results are
                // clamped to ±0.4.
                inputY = curY + 1;
                tiltScale = 0.4f;
                maxTilt = 0.4f;
                clampedY = Mathf.Clamp((inputY / tiltScale) - 1, -maxTilt, maxTilt);
                signY = Mathf.Sign(clampedY);
                curvedY = YawCurve.Evaluate(clampedY * signY);
                break;
            case ControlType.Touch:
                inputY = curY;
                signY = Mathf.Sign(inputY);
                // The negation makes touch pitch run opposite to tilt pitch for the same input
                // sign.
                curvedY = -YawCurve.Evaluate(inputY * signY);
                break;
        }

        CurrentMovementRotation.x += curvedY * signY * VerticalSpeed * CameraSensitivityModifier;
        // With the defaults, the accumulated pitch stays within -20 to 20 degrees.
        CurrentMovementRotation.x = Mathf.Clamp(CurrentMovementRotation.x, MinYawAngle, MaxYawAngle);

        EventManager.CameraPitchChanged(CurrentMovementRotation.x);

        if (MinimapCamera != null && playerCar != null)
        {
            MinimapCamera.transform.position = new Vector3(playerCar.transform.position.x, MinimapCamera.transform.position.y, playerCar.transform.position.z);
        }
    }

    private void SetControlType(int control)
    {
        // For a value that is neither Tilt nor Touch, neither switch case runs, so curvedY stays 0
        // and the pitch stops changing.
        rotateControlInput = (ControlType)control;
    }

    private void EventManager_OnYAccelerationSet(float input)
    {
        baseY = Mathf.Round(input * 10.0f) / 10.0f;
    }

    private void EventManager_OnXAccelerationChanged(float input)
    {
        // This keeps two decimals, so 0.127 becomes 0.13.
        curX = Mathf.Round(input * 100.0f) / 100.0f;
    }

    private void EventManager_OnYAccelerationChanged(float input)
    {
        curY = Mathf.Round(input * 100.0f) / 100.0f;
    }

    private void RegisterPlayer(Transform playerTransform)
    {
        playerCar = playerTransform;
        playerRigid = playerTransform.GetComponent<Rigidbody>();

        // The yaw starts at the car's current heading.
        yaw = playerCar.transform.eulerAngles.y;
        SetPivotPoint(playerCar);
    }
}
