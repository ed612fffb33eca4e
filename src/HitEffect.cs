/*
 * Projectile subtype whose setup and collision handling both do nothing.
 */
using UnityEngine;

public class HitEffect : Projectile
{
    public override void SetProjectile(Transform start, Vector3 target, float dam, System.Action<Vector3> callback = null)
    {
    }

    protected override void OnCollisionEnter(Collision collision)
    {
    }
}
