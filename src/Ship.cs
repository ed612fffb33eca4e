/*
 * Drives a rigidbody ship from throttle, brake and steering values. Navigation runs each Update to
 * ease speed and turn rate toward their targets, and FixedUpdate applies the speed as forward
 * velocity. Subclasses fill the inputs, which Navigation clears after use, and react to speed
 * changes through OnSpeedChanged.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using WelbeVel;

public class Ship : MonoBehaviour
{
    [Header("Ship Movement")]
    public float Speed;
    public float Acceleration;
    public float RotationSpeed;

    public Rigidbody Rigidbody { get; protected set; }
    public float ShipSize { get; protected set; }
    
    protected float steerInput;
    protected float throttleInput;
    protected float brakeInput;
    protected float currentSpeed;
    protected float currentRotation;

    protected float speedIncrease;

    public float CurrentSpeed
    {
        get { return currentSpeed; }
    }

    protected virtual void OnEnable()
    {
        Rigidbody = GetComponent<Rigidbody>();

        if (Rigidbody != null)
        {
            Rigidbody.mass = 500;
            // Height and tilt are frozen, so motion comes only from the velocity set in
            // FixedUpdate and the yaw applied in Navigation.
            Rigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX |
                RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
        }

    }

    protected virtual void OnDisable()
    {

    }

    protected virtual void Start()
    {

    }

    protected virtual void Update()
    {
		Navigation();
    }

    protected virtual void FixedUpdate()
    {
		if (Rigidbody != null)
        {
            Rigidbody.velocity = transform.forward*currentSpeed;
        }
    }

    protected void IncreaseSpeed(float amount, float time)
    {
        speedIncrease = amount;
        // The boost lasts time seconds before ResetSpeedIncrease clears it.
        Invoke("ResetSpeedIncrease", time);
    }

    void ResetSpeedIncrease()
    {
        speedIncrease = 0;
    }
	
    protected virtual void Navigation()
    {
        //Calculate target speed. Apply acceleration
        float targetSpeed = (Speed + speedIncrease)*(throttleInput + -brakeInput);

        if (currentSpeed != targetSpeed)
        {
            float acceleration = Acceleration;

            // With no input a forward-moving ship coasts at its speed instead of slowing;
            // reversing ships still ease back to 0.
            if (currentSpeed > targetSpeed && brakeInput == 0 && throttleInput == 0)
            {
                acceleration = 0;
            }
            currentSpeed = Mathf.MoveTowards(currentSpeed, targetSpeed, Time.deltaTime * acceleration);

            OnSpeedChanged();
        }

        float currentSpeedPct = currentSpeed / Speed;

        //Require available speedrange for turning
        float speedPct = Mathf.Clamp01(0.4f + Mathf.Abs(currentSpeedPct));
        float targetRotation = RotationSpeed * steerInput * speedPct * (currentSpeedPct == 0 ? -1f : Mathf.Sign(currentSpeedPct));

        if (targetRotation != currentRotation)
        {
            currentRotation = Mathf.MoveTowards(currentRotation, targetRotation, Time.deltaTime * RotationSpeed);
        }

        Vector3 rotation = Vector3.up * Time.deltaTime * currentRotation;
		
        transform.Rotate(rotation);
		
		steerInput = 0f;
		throttleInput = 0f;
		brakeInput = 0f;
    }
	
    protected virtual void OnSpeedChanged()
    {
    }

    public void SetShipSize(float size)
    {
        ShipSize = size;

        // SetAI listens for this to compute follow and stop distances from the player and AI
        // sizes.
        EventManager.RegisterShipSize(transform, ShipSize);
    }
}
