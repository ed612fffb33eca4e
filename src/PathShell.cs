/*
 * Moves a shell along a curved path copied from an authored DOTweenPath and rescaled to each shot.
 * The authored waypoints are read as a profile whose x is the distance along the shot and whose y
 * is height. SetBaseValues records the last waypoint's x as baseDistance, the path object's height
 * as baseHeight, and its duration. DoPath builds a Catmull-Rom path from these into a local array
 * and tweens the transform along it, while SetTarget writes the rescaled points back into the
 * authored path and plays it.
 */
using UnityEngine;
using DG.Tweening;

public class PathShell : Projectile
{
    public DOTweenPath Path;

    public float baseDuration;
    public float baseDistance;
    public float baseHeight;

    private Tween pathTween;

    protected override void Awake()
    {
        base.Awake();
    }

    public override void SetProjectile(Transform start, Vector3 target, float dam, System.Action<Vector3> onHitCallback = null)
    {
        base.SetProjectile(start, target, dam, onHitCallback);
        DoPath(start.position, target);
    }

    public void DoPath(Vector3 start, Vector3 target)
    {
        Vector3[] path = new Vector3[3];
        float duration;
        PathType type = PathType.CatmullRom;
        PathMode mode = PathMode.Full3D;
        int resolution = 2;

        // Distance is measured on the ground plane only. Example: with a baseDistance of 50 and a
        // target 100 units away, distanceMulti is 2, so each waypoint is pushed twice as far out
        // along the aim direction, its height offset from baseHeight doubles, and the duration
        // doubles.
        float realDist = Vector3.Distance(new Vector3(target.x, 0, target.z), new Vector3(start.x, 0, start.z));
        float distanceMulti = realDist / baseDistance;
        float heightMulti = Path.transform.position.y / baseHeight;
        for (int i = 0; i < Path.wps.Count; i++)
        {
            Vector3 p = Path.wps[i];
            float y = p.y;
            float differenceY = y - baseHeight;
            Vector3 normalizedTarget = (target - start).normalized;
            float multiDist = p.x / baseDistance;
            path[i] = new Vector3(start.x + normalizedTarget.x * baseDistance * distanceMulti * multiDist, baseHeight + differenceY * distanceMulti, start.z + normalizedTarget.z * baseDistance * distanceMulti * multiDist);
        }

        duration = baseDuration * distanceMulti;
        // SetLookAt turns the shell to face slightly ahead on the path.
        pathTween = transform.DOPath(path, duration, type, mode, resolution).SetLookAt(0.1f);
    }

    public void SetTarget(Vector3 start, Vector3 target)
    {
        float realDist = Vector3.Distance(new Vector3(target.x, 0, target.z), new Vector3(start.x, 0, start.z));
        float distanceMulti = realDist / baseDistance;
        float heightMulti = Path.transform.position.y / baseHeight;
        for (int i = 0; i < Path.wps.Count; i++)
        {
            Vector3 p = Path.wps[i];
            float y = p.y;
            float differenceY = y - baseHeight;
            Vector3 normalizedTarget = (target - start).normalized;
            float multiDist = p.x / baseDistance;
            Path.wps[i] = new Vector3(start.x + normalizedTarget.x * baseDistance * distanceMulti * multiDist, baseHeight + differenceY * distanceMulti, start.z + normalizedTarget.z * baseDistance * distanceMulti * multiDist);
            Debug.Log(Path.wps[i]);
        }

        Path.duration = baseDuration * distanceMulti;
        Path.DOPlay();
    }

    public void SetBaseValues()
    {
        baseDuration = Path.duration;
        baseDistance = Path.wps[Path.wps.Count - 1].x;
        baseHeight = Path.transform.position.y;
    }

    protected override void SelfDestruct()
    {
        base.SelfDestruct();
        if(pathTween != null)
        {
            pathTween.Kill();
        }
    }
}
