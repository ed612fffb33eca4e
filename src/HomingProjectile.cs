/*
 * Flies a projectile through two fixed DOTween legs up and to the side, then homes in on a target.
 * SetProjectile starts the first leg and asks EventManager for a target. WaterComplete chains the
 * second leg, and AirComplete retries the lookup and sets airComplete, which gates steering in
 * Update. FixedUpdate pushes the Rigidbody forward while any target is set, and SelfDestruct
 * resets speed, motion and the tween before the base despawn.
 */
using UnityEngine;
using DG.Tweening;
using System.Linq;

public class HomingProjectile : Projectile
{
    private Tween tween;

    public Ease EaseType;

    public float Speed;
    public float Acceleration;
    public float RotationSpeed;

    private Transform target;
    private Health targetHealth;
    public Rigidbody Rigidbody { get; protected set; }

    private float startSpeed;
    private Quaternion targetRotation;
    private bool airComplete;

    protected override void Awake()
    {
        base.Awake();
        Rigidbody = GetComponent<Rigidbody>();    
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Captures the inspector Speed each time the object is enabled, so the ramp in Update and
        // the reset in SelfDestruct come back to this value.
        startSpeed = Speed;
    }

    public override void SetProjectile(Transform start, Vector3 target, float dam, System.Action<Vector3> onHitCallback = null)
    {
        base.SetProjectile(start, target, dam, onHitCallback);

        // Both legs are offset along world right plus up, whatever the aim target is: 24 units per
        // axis here, then 100 more per axis from wherever the first leg ends.
        var dest = start.position + (Vector3.right + Vector3.up) * 24f;

        tween = transform.DOMove(dest, 1f).SetEase(Ease.Linear).OnComplete(WaterComplete);
        transform.LookAt(dest);

        EventManager.RequestTarget(SetTarget);

        airComplete = false;
    }

    private void WaterComplete()
    {
        tween = transform.DOMove(transform.position + (Vector3.right + Vector3.up) * 100, 1.2f).SetEase(Ease.Linear).OnComplete(AirComplete);
    }

    private void AirComplete()
    {
        if (target == null)
        {
            // try to find one more time
            EventManager.RequestTarget(SetTarget);

            if(target == null)
            {
                FindTarget();
            }
        }

        airComplete = true;
    }
	
	void FixedUpdate ()
	{
        if (target != null)
        {
            Rigidbody.velocity = transform.forward * Speed;
        }
	}

    void Update()
    {
        if (target != null && airComplete)
        {
            if (targetHealth != null && !targetHealth.IsAlive())
            {
                FindTarget();
                if (target == null)
                {
                    return;
                }
            }
            // Example: a startSpeed of 20 moves Speed toward 40 at 10 units per second, which
            // takes two seconds.
            if (startSpeed * 2 != Speed)
            {
                Speed = Mathf.MoveTowards(Speed, startSpeed * 2, Time.deltaTime * 10f);
            }
            Vector3 targetDir = target.position - transform.position;
            
            targetRotation = Quaternion.LookRotation(targetDir);
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * RotationSpeed);
        }
    }

    private void FindTarget()
    {
        // With a current target, it picks the first Enemy in the scene that is not that target, or
        // self-destructs if there is none; without a target, it takes any Enemy or clears the
        // target.
        if (target != null)
        {
            var enemies = FindObjectsOfType<Enemy>();

            var enemy = enemies.Where(e => e.transform != target).FirstOrDefault();
            if (enemy != null)
            {
                SetTarget(enemy.transform);
            }
            else
            {
                SelfDestruct();
            }
        }
        else
        {
            var enemy = FindObjectOfType<Enemy>();
            SetTarget(enemy != null ? enemy.transform : null);
        }
    }

    private void SetTarget(Transform t)
    {
        target = t;
        if (target != null)
        {
            targetHealth = target.GetComponent<Health>();
            Vector3 targetDir = t.position - transform.position;
            targetRotation = Quaternion.LookRotation(targetDir);
        }
    }

    protected override void SelfDestruct()
    {
        target = null;
        Rigidbody.velocity = Vector3.zero;
        Rigidbody.angularVelocity = Vector3.zero;
        targetRotation = Quaternion.identity;
        Speed = startSpeed;
        tween.Kill();
        base.SelfDestruct();
    }
}
