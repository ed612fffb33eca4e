/*
 * Turns input events into control values for the player ship and gives the child ShipObject a
 * visual rocking motion. The input handlers add deltas to the inherited throttle, brake and
 * steering values. Each frame, Bank tilts the model sideways with steering and rocks it forward
 * and back with a bob whose size grows with speed.
 */
using UnityEngine;

public class PlayerShip : CharacterShip
{
    [Header("Bank")]
    public GameObject ShipObject;
    public AnimationCurve BankCurve;
    public float MaxSideBank = 10;
    public float MaxForwardBank = 3;
    public float ForwardBankSpeed = 1;
    public float SideBankSpeed = 10;

    private float currentSideBank;
    private float currentForwardBank;
    private float currentBuoyancy;

    private float forwardBankDir = 1;

    public override bool IsPlayerController
    {
        get 
        {
            return true;
        }
    }
    
    protected override void OnEnable()
    {
        base.OnEnable();

        EventManager.OnBrakeInputChanged += EventManager_OnBrakeInputChanged;
        EventManager.OnSteeringInputChanged += EventManager_OnSteeringInputChanged;
        EventManager.OnThrottleInputChanged += EventManager_OnThrottleInputChanged;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        EventManager.OnBrakeInputChanged -= EventManager_OnBrakeInputChanged;
        EventManager.OnSteeringInputChanged -= EventManager_OnSteeringInputChanged;
        EventManager.OnThrottleInputChanged -= EventManager_OnThrottleInputChanged;
    }

    protected override void Update()
    {
        base.Update();

        Bank();
    }

    protected override void Start()
    {
        base.Start();

        EventManager.RegisterPlayer(transform);
    }

    void Bank()
    {
        float sideBank = MaxSideBank * -steerInput;

        //Smooth transition
        if (sideBank != currentSideBank)
        {
            // Banking back toward level runs five times faster than leaning further in.
            float speed = Mathf.Abs(sideBank) > Mathf.Abs(currentSideBank) ? SideBankSpeed : SideBankSpeed * 5f;
            currentSideBank = Mathf.MoveTowards(currentSideBank, sideBank, Time.deltaTime * speed);
        }

        // speedPct runs from 0.3 when stopped to 1.3 at full speed or above; at half speed it is
        // 0.8, so with MaxForwardBank 3 the pitch target is 2.4 degrees.
        float speedPct = 0.3f + Mathf.Clamp01(Mathf.Abs(currentSpeed) / Speed);
        float forwardBankSpeed = ForwardBankSpeed * speedPct;

        float maxForwardBank = MaxForwardBank * forwardBankDir * speedPct;
        float forwardBank = maxForwardBank;

        if (forwardBank != currentForwardBank)
        {
            currentForwardBank = Mathf.MoveTowards(currentForwardBank, forwardBank, Time.deltaTime * speedPct * forwardBankSpeed);
        }
        else {
            // Reaching the target flips its sign, so the pitch swings between the two extremes.
            forwardBankDir *= -1;
        }

        float maxBuoyancy = 0.5f * forwardBankDir * speedPct;
        float buoyancy = maxBuoyancy;
        
        if (buoyancy != currentBuoyancy)
        {
            currentBuoyancy = Mathf.MoveTowards(currentBuoyancy, buoyancy, Time.deltaTime * forwardBankSpeed*speedPct * 0.5f);
        }

        // The curve is sampled at how far the pitch is toward its extreme (0 to 1) and scales both
        // pitch and bob height.
        float multiplier = BankCurve.Evaluate(Mathf.Abs(currentForwardBank/maxForwardBank));
        
        ShipObject.transform.localEulerAngles = new Vector3(multiplier * currentForwardBank, ShipObject.transform.localEulerAngles.y, currentSideBank);
        ShipObject.transform.localPosition = new Vector3(ShipObject.transform.localPosition.x, multiplier*currentBuoyancy, ShipObject.transform.localPosition.z);
    }

    #region Events

    void EventManager_OnThrottleInputChanged(float input)
    {
        // Inputs arrive as deltas and are clamped: throttle and brake stay in 0..1 and steering in
        // -1..1, and Navigation zeroes them each frame.
        throttleInput = Mathf.Clamp01(throttleInput+input);
    }

    void EventManager_OnBrakeInputChanged(float input)
    {
        brakeInput = Mathf.Clamp01(brakeInput+input);
    }

    void EventManager_OnSteeringInputChanged(float input)
    {
        steerInput = Mathf.Clamp(steerInput+input, -1, 1);
    }

    #endregion

}
