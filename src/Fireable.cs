/*
 * Fires a ship weapon group. The projectile data comes from the Database by ProjectileType, and
 * the shots are spread over every fire position of every Gun. SetGunValues supplies damage, fire
 * rate and range. Each attack splits the damage, plus any temporary increase, evenly across all
 * barrels. Every Gun that passes its own check either spawns one shell per fire position aimed
 * near the target, or, when the projectile has no shell, damages the target's Health directly.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using WelbeVel;
using WelbeVel.Audio;

public class Fireable : MonoBehaviour
{
    public SlotType SlotType;
    public ProjectileType ProjectileType;
    public bool Controllable;
    public bool UpsideDown;

    protected Database.Projectile projectile;
    protected GameObject shell;
    protected float fireRate;
    protected float damage;
    protected float range;
    protected float damageIncrease;
    public AudioClip FireClip;
    private int barrelAmount;
    public LayerMask FireLayer;
    public List<Gun> Guns = new List<Gun>();

    private float lastAttackTime = float.NegativeInfinity;

    protected virtual void Start()
    {
        OnMyGunUpdated();
    }

    public void OnMyGunUpdated()
    {
        if (ProjectileType == ProjectileType.Unknown)
        {
            return;
        }

        projectile = Singleton<Database>.Instance.GetProjectile(ProjectileType);

        if (projectile == null)
        {
            return;
        }
        
        shell = projectile.Shell;

        // barrelAmount is the total number of fire positions across all guns. For example, two
        // guns with 2 and 3 positions give 5. Attack divides damage by it.
        barrelAmount = 0;

        for (int i = 0; i < Guns.Count; i++)
        {
            for (int j = 0; j < Guns[i].FirePositions.Length; j++)
            {
                barrelAmount++;
            }
        }
    }

    public void SetGunValues(float damage, float fireRate, float range)
    {
        this.damage = damage;
        this.fireRate = fireRate;
        this.range = range;
    }

    protected void IncreaseDamage(float amount, float time)
    {
        // Only one increase is held at a time. A later call overwrites the amount, and each call
        // schedules its own reset.
        damageIncrease = amount;

        Invoke("ResetDamage", time);
    }

    private void ResetDamage()
    {
        damageIncrease = 0;
    }

    protected virtual void OnFireCommand(Vector3 targetPosition, Transform target = null, bool noSpread = false)
    {
        if (ProjectileType == ProjectileType.Unknown)
        {
            return;
        }

        Attack(targetPosition, target, noSpread);
    }

    protected virtual void Attack(Vector3 targetPosition, Transform target = null, bool noSpread = false)
    {
        bool didAttack = false;

        // The share uses every barrel, even on guns not ready this call. With damage 30, an
        // increase of 10 and 4 barrels, each shell carries 10.
        float damage = (this.damage + damageIncrease) / barrelAmount;

		for (int i = 0; i < Guns.Count; i++)
        {
            // Gun.CanAttack stores the current time when it returns true, so this check also
            // starts that gun's cooldown.
            if (!CanAttack(Guns[i]))
            {
                continue;
            }

			if (projectile.Shell != null)
            {
                for (int j = 0; j < Guns[i].FirePositions.Length; j++)
                {
					Projectile projectileObj = SpawnProjectile().GetComponent<Projectile>();
                    projectileObj.transform.position = Guns[i].FirePositions[j].position;

                    // The offset lies within a sphere of radius 10 that is raised by 10, so its
                    // height is between 0 and 20. This keeps spread shots from aiming below the
                    // target point.
                    Vector3 random = noSpread ? Vector3.zero : (UnityEngine.Random.insideUnitSphere * 10 + Vector3.up * 10);

                    projectileObj.SetProjectile(Guns[i].FirePositions[j], targetPosition + random, damage, OnHitEnemy);
                    didAttack = true;
                }
            }
            // Use this for anything that doesnt need projectiles
            else if(target != null)
            {
                // This path applies a single per-barrel share once per ready gun, however many
                // fire positions that gun has.
                Health health = target.GetComponent<Health>();
                if (health != null)
                {
                    health.Damage(damage);
                }
                  
				PlaySound(0.2f, UnityEngine.Random.Range(0.9f, 1.1f));
            }

            Guns[i].Fire();
        }

        // didAttack is set only when shells spawn. Direct hits get just their quieter per-gun
        // sound and do not call OnGunFired.
        if (didAttack)
        {
            OnGunFired();
            PlaySound(1f, UnityEngine.Random.Range(0.5f, 1.4f));
        }    
    }
    
    protected void OnHitEnemy(Vector3 pos)
    {
        
    }

    protected virtual bool CanAttack(Gun gun)
    {
        return gun.CanAttack(fireRate);
    }

    private void PlaySound(float volume, float pitch)
    {
        if (FireClip != null)
        {
            AudioManager.Instance.PlayOneShot(FireClip, volume, SoundType.FX, pitch);
        }
    }

    protected virtual void OnGunFired()
    {

    }

    protected virtual GameObject SpawnProjectile()
    {
        // The shell spawns 10 units above the ship; Attack then moves it to the fire position.
        GameObject go = Instantiate(shell, transform.position + Vector3.up * 10, Quaternion.identity);
        SetLayer(go);

        return go;
    }

    protected virtual void SetLayer(GameObject go)
    {
        
    }
}
