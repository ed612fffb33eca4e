/*
 * A turret that turns toward a requested yaw within limits and allows firing based on both angle
 * and cooldown. Rotate converts a world yaw into the parent's frame, clamps it into the arc from
 * SetRotationLimit, and records whether the result lies strictly inside. Update then eases the
 * local yaw toward that target, or back to the start yaw when outside the arc. Fire shows the
 * muzzle flashes for 0.2 seconds.
 */
using UnityEngine;
using WelbeVel;

public class Gun : MonoBehaviour
{
    public GameObject Barrel;
    public Transform[] FirePositions;
    public ParticleSystem[] MuzzleFlashes;
    public bool DoDebug;

    Vector2 RotationLimit;

    private float startY;
    private Transform parent;

    private float desiredY;
    /// <summary>
    /// With inverted true and both limits at zero, Rotate keeps any converted angle below 360 and
    /// allows attack. Before SetRotationLimit, the gun turns freely.
    /// </summary>
    private bool inverted = true;

    private float lastAttackTime = float.NegativeInfinity;

    private bool canAttackAngle = true;

    void Start() 
    {
        desiredY = transform.localEulerAngles.y;

        parent = transform.parent;
        
    }

    void Update() 
    {
        if (desiredY != transform.localEulerAngles.y)
        {           
            float y = 0;

            // The gun turns toward the target at 300 degrees per second, but returns to the start
            // yaw at only 150 when the target is outside the arc.
            if (canAttackAngle)
            {
                y = Mathf.MoveTowardsAngle(
					transform.localEulerAngles.y, 
					desiredY, 
					300 * Time.deltaTime);
            }
            else
            {
				y = Mathf.MoveTowardsAngle(
					transform.localEulerAngles.y, 
					startY, 
					150 * Time.deltaTime);
            }

            transform.localEulerAngles = new Vector3(
				transform.localEulerAngles.x, 
				y, 
				transform.localEulerAngles.z);
        }
    }

    public bool CanAttack(float fireRate)
    {
        // The check is strict. With fireRate 0.5 and a last shot at time 10, the next is allowed
        // only after 10.5. The first call always passes because the start time is negative
        // infinity.
        var attack = canAttackAngle && lastAttackTime + fireRate < Time.time;

        if (DoDebug)
        {
            Debug.Log("Can attack angle is: " + canAttackAngle);
            Debug.Log("fire time is: " + (lastAttackTime + fireRate < Time.time));
        }

        if (attack)
        {
            lastAttackTime = Time.time;
        }

        return attack;
    }

    public void Fire()
    {
        // Cancelling first means rapid shots keep the flashes on until 0.2 seconds after the last
        // one.
        CancelInvoke("DisableFX");

        for (int i = 0; i < MuzzleFlashes.Length; i++)
        {
            MuzzleFlashes[i].gameObject.SetActive(true);
            MuzzleFlashes[i].Play();
        }

        Invoke("DisableFX", 0.2f);
    }

    private void DisableFX()
    {
        for (int i = 0; i < MuzzleFlashes.Length; i++)
        {
            MuzzleFlashes[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Limits are offsets from the current yaw, wrapped into 0-360. An arc that crosses 0 wraps a
    /// limit: at yaw 0, -45 becomes 315 while the upper stays 45, which marks the arc as inverted.
    /// </summary>
    public void SetRotationLimit(Vector2 limit)
    {
        startY = transform.localEulerAngles.y;

        // Only the lower limit wraps below 0 and only the upper wraps above 360. At yaw 350 with
        // limits (-45, 45), the limits are 305 and 35, so the arc is inverted.
        float xLimit = startY + limit.x < 0 ? 360 + startY + limit.x : startY + limit.x;
        float yLimit = startY + limit.y > 360 ? startY + limit.y - 360 : startY + limit.y;

		RotationLimit = new Vector2 (xLimit, yLimit);
		inverted = RotationLimit.x > RotationLimit.y;

        if (DoDebug)
        {
            Debug.Log("Set Rotation limit on: " + gameObject.name);
            Debug.Log("Approximately 0 is: " + Mathf.Approximately(0, startY));
            Debug.Log("Start Y is: " + startY);
            Debug.Log("X limit is: " + (xLimit));
			Debug.Log("Rotation limit is: " +  RotationLimit);
        }
    }

    public void Rotate(float angle)
    {
		if (parent == null) {
			parent = transform.parent;
		}

        // The converted angle falls in (0, 360] for inputs above -360. For angle 30 with parent
        // yaw 90, -60 becomes 300, and an exact 0 becomes 360.
        float convertedAngle = angle - parent.eulerAngles.y;
        if (convertedAngle <= 0)
        {
            convertedAngle += 360;
        }
        
        // With limits 305 and 35, a converted 20 is kept and can attack. A converted 200 is
        // clamped to 35 and cannot, because the check is strict, even though 305 is nearer.
        if (inverted)
        {          
            if (convertedAngle > RotationLimit.x)
            {
                
                desiredY = Mathf.Clamp(convertedAngle, RotationLimit.x, 360);

                canAttackAngle = desiredY > RotationLimit.x && desiredY < 360;
            }
            else
            {
				desiredY = Mathf.Clamp(convertedAngle, 0, RotationLimit.y);
				canAttackAngle = desiredY > 0 && desiredY < RotationLimit.y;
            }               
        }
        else
        {
			desiredY = Mathf.Clamp (convertedAngle, RotationLimit.x, RotationLimit.y);

			// A yaw clamped onto either limit fails the strict test. The turret then returns to
			// startY instead of holding the edge.
			canAttackAngle = desiredY > RotationLimit.x && desiredY < RotationLimit.y;
		}
    } 
}
