/*
 * Fires the MachineGunBullet children as a burst and despawns itself once every bullet has
 * reported back. OnEnable zeroes the count and subscribes to each bullet's OnDestroy.
 * SetProjectile aims the bullets, then DoBurstFire activates and launches them one every
 * burstSpeed seconds from the start position.
 */
using UnityEngine;
using System.Collections;

public class MachineGunFire : Projectile
{
    public MachineGunBullet[] burstFire;

    public float burstSpeed = 0.15f;
    private int bulletsDestroyed;

    protected override void Awake()
    {
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        bulletsDestroyed = 0;
        for (int i = 0; i < burstFire.Length; i++)
        {
            burstFire[i].OnDestroy += BulletDestroyed;
        }
    }

    public override void SetProjectile(Transform start, Vector3 target, float dam, System.Action<Vector3> onHitCallback = null)
    {
        transform.LookAt(target);
        for (int i = 0; i < burstFire.Length; i++)
        {
            burstFire[i].transform.position = transform.position;
            burstFire[i].transform.LookAt(target);
            burstFire[i].gameObject.layer = gameObject.layer;
        }

        StartCoroutine(DoBurstFire(start, target, dam));
    }

    IEnumerator DoBurstFire(Transform start, Vector3 target, float dam)
    {
        for (int i = 0; i < burstFire.Length; i++)
        {
            transform.position = start.position;
            burstFire[i].gameObject.SetActive(true);
            burstFire[i].SetProjectile(start, target, dam);
            yield return new WaitForSeconds(burstSpeed);
        }
    }

    private void BulletDestroyed()
    {
        bulletsDestroyed++;
        // With three bullets, the third callback triggers SelfDestruct, which also unsubscribes,
        // so the handlers added in OnEnable are removed before the next enable adds them again.
        if (bulletsDestroyed == burstFire.Length)
        {
            SelfDestruct();
        }
    }

    protected override void SelfDestruct()
    {
        for (int i = 0; i < burstFire.Length; i++)
        {
            burstFire[i].gameObject.SetActive(false);
            burstFire[i].OnDestroy -= BulletDestroyed;
        }
        base.SelfDestruct();
    }
}
