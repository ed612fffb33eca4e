/*
 * Flies a shell to its target with three DOTween moves: linear X and Z, and Y eased by an
 * animation curve that shapes the arc. Each Y update turns the shell along its frame-to-frame
 * motion, and the end of the Y move destroys the shell.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class TrajectoryShell : Projectile
{
    public AnimationCurve TrajectoryCurve;
    public AnimationCurve CloseDistanceTrajectory;
    private float angle;

    private Rigidbody rbody;

    private Vector3 _target;
    private float speed;
    private float targetY;
    private float startY;
    private Tween trajTween;
    private Vector3 step;
    private Vector3 lastPos;

    protected override void Awake()
    {
        base.Awake();

        rbody = GetComponent<Rigidbody>();
    }

    public override void SetProjectile(Transform start, Vector3 target, float dam, Action<Vector3> onHitCallback = null)
    {
        base.SetProjectile(start, target, dam, onHitCallback);

        _target = target;

        var dist = Vector3.Distance(transform.position, target);
        // Despite its name this is a tween duration at 300 units per second: 600 units take 2 s.
        speed = dist / 300;

        // Targets farther than 400 units use TrajectoryCurve, closer ones CloseDistanceTrajectory.
        var curve = dist > 400 ? TrajectoryCurve : CloseDistanceTrajectory;

        // One eighth of the distance, clamped: 100 units gives 20, 240 gives 30, 1000 gives 80.
        var upShift = Mathf.Clamp(dist / 8, 20, 80);
        targetY = target.y + upShift;

        step = (target - transform.position).normalized * speed;
        
        // All three tweens share one duration, so they finish at the same moment.
        transform.DOMoveX(target.x, speed).SetEase(Ease.Linear);
        transform.DOMoveZ(target.z, speed).SetEase(Ease.Linear);
        startY = transform.position.y;
        lastPos = transform.position;

        trajTween = transform.DOMoveY(targetY, speed).SetEase(curve).OnUpdate(TrajectoryUpdate).OnComplete(OnComplete);
    }

    private void TrajectoryUpdate()
    {
        var k = trajTween.Elapsed() / speed;
        var t = k + Time.fixedDeltaTime;

        var velocity = transform.position - lastPos;
        // LookRotation of the negated frame displacement points the forward axis against the
        // direction of travel.
        transform.rotation = Quaternion.LookRotation(-velocity);

        lastPos = transform.position;
    }

    private void OnComplete()
    {
        SelfDestruct();
    }
}
