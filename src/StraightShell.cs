/*
 * A shell flies along its facing with a speed tweened from CompleteSpeed down to half over five
 * seconds, set in SetProjectile after aiming at the target.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class StraightShell : Projectile
{
    private Rigidbody rbody;
    private Tween tween;

    public Ease EaseType;

    public float CompleteSpeed = 25f;
    private float speed;

    private Vector3 startpos;

    protected override void Awake()
    {
        base.Awake();
        speed = CompleteSpeed;
        rbody = GetComponent<Rigidbody>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        rbody.velocity = Vector3.zero;
        rbody.angularVelocity = Vector3.zero;
        speed = CompleteSpeed;
    }

    public override void SetProjectile(Transform start, Vector3 target, float dam, System.Action<Vector3> onHitCallback = null)
    {
        base.SetProjectile(start, target, dam, onHitCallback);
        startpos = start.position;
        // Kills any speed tween left over from a previous use of this pooled object.
        if (tween != null)
        {
            tween.Kill();
        }

        transform.LookAt(target);
        tween = DOTween.To(() => speed, x => speed = x, CompleteSpeed / 2f, 5f);
    }
	
	void FixedUpdate ()
	{
        rbody.velocity = transform.forward * speed;

        var delta = startpos - transform.position;
        var sqrMag = delta.sqrMagnitude;
        // Beyond 1000 units from the launch point (a squared distance of 1,000,000), the shell
        // pitches about its local x axis at 2.5 degrees per second, bending its flight.
        if(sqrMag > 1000000f)
        {
            transform.Rotate(Vector3.right * Time.deltaTime * 2.5f);
        }
	}
    
	private void Complete ()
	{
        tween.Kill();
        SelfDestruct();
	}
}
