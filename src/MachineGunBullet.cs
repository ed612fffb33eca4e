/*
 * A bullet flies straight along its facing at a decaying speed and raises OnDestroy when it is put
 * away. Awake moves the child muzzle flash under the object tagged ParticlePool. SetProjectile
 * reparents the flash to the firing transform, plays it, and starts a five-second DOTween from the
 * current speed down to half of CompleteSpeed, which FixedUpdate applies to the Rigidbody every
 * physics step.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class MachineGunBullet : Projectile
{
    private Rigidbody rbody;
    private Tween tween;
    private Transform muzzleTransform;
    private ParticleSystem muzzleFlash;

    public Action OnDestroy;

    public Ease EaseType;

    public float CompleteSpeed = 25f;
    private float speed;

    protected override void Awake()
    {
        base.Awake();
        speed = CompleteSpeed;
        rbody = GetComponent<Rigidbody>();
        muzzleFlash = GetComponentInChildren<ParticleSystem>();
        muzzleTransform = muzzleFlash.transform; 
        muzzleTransform.SetParent(GameObject.FindGameObjectWithTag("ParticlePool").transform);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        rbody.velocity = Vector3.zero;
        rbody.angularVelocity = Vector3.zero;
        speed = CompleteSpeed;
    }

    protected override void OnCollisionEnter(Collision collision)
    {
        Debug.Log("Collision with: " + collision.transform.root.name);

        base.OnCollisionEnter(collision);
    }

    public override void SetProjectile(Transform start, Vector3 target, float dam, System.Action<Vector3> onHitCallback = null)
    {
        base.SetProjectile(start, target, dam, onHitCallback);
        if(tween != null)
        {
            tween.Kill();
        }

        muzzleTransform.position = start.position;
        muzzleTransform.SetParent(start);
        muzzleFlash.Play();
        tween = DOTween.To(() => speed, x => speed = x, CompleteSpeed / 2f, 5f);
    }
	
	void FixedUpdate ()
	{
        rbody.velocity = transform.forward * speed;
	}

    /// <summary>
    /// Deactivates the bullet rather than going through the base despawn, and raises OnDestroy so a
    /// listener can count finished bullets.
    /// </summary>
    protected override void SelfDestruct()
    {
        gameObject.SetActive(false);
        if(OnDestroy != null)
            OnDestroy();
    }
}
