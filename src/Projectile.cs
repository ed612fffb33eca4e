/*
 * Base for pooled projectiles: it stores the damage, the root of the firing transform and an
 * optional hit callback. It despawns through EventManager either on collision or after
 * selfDestructTime seconds, scheduled in OnEnable. Subclasses extend SetProjectile,
 * OnCollisionEnter and SelfDestruct.
 */
using UnityEngine;
using WelbeVel.Audio;

public class Projectile : MonoBehaviour
{
    private float damage;
    protected System.Action<Vector3> onHitEnemyCallback;

    public GameObject HitFX;
    public GameObject DestroyFX;
    public AudioClip HitClip;
    public AudioClip DestroyClip;

    public Transform shipOrigin;
    public float selfDestructTime = 10f;

    protected virtual void Awake()
    { }
    protected virtual void OnEnable()
    {
        Invoke("SelfDestruct", selfDestructTime);
    }
    public virtual void SetProjectile(Transform start, Vector3 target, float dam, System.Action<Vector3> callback = null)
    {
        damage = dam;
        shipOrigin = start.root;
        onHitEnemyCallback = callback;
    }

    protected virtual void OnCollisionEnter(Collision collision)
    {
        // Looks for Health on the hit object, then on its root, then on its parents; the first one
        // found takes the damage and is credited to shipOrigin, while a miss plays DestroyFX
        // instead.
        Health health = collision.gameObject.GetComponent<Health>();
        if (health == null)
        {
            //try root
            health = collision.transform.root.GetComponent<Health>();
        }
        if (health == null)
        {
            health = collision.transform.GetComponentInParent<Health>();
        }
        if (health != null)
        {
            //connected to Enemy
            health.TakeDamage(damage);
            health.lastAttacker = shipOrigin;
            if (onHitEnemyCallback != null)
                onHitEnemyCallback(collision.contacts[0].point);
            if (HitFX != null)
            {
                PlayFX(HitFX);
                if (HitClip != null)
                {
                    AudioManager.Instance.PlayOneShot(HitClip, 0.1f, SoundType.FX);
                }
            }
        }
        else
        {
            if (DestroyFX != null)
            {
                PlayFX(DestroyFX);
                if (DestroyClip != null)
                {
                    AudioManager.Instance.PlayOneShot(DestroyClip, 0.5f, SoundType.FX);
                }
            }
        }

        SelfDestruct();
    }

    protected virtual void PlayFX(GameObject fx)
    {
        var hitFX = EventManager.RequestSpawnProjectile(fx);
        hitFX.transform.position = transform.position;
    }

    protected virtual void SelfDestruct()
    {
        // Cancels the timed call so that a projectile despawned early is not despawned again after
        // reuse.
        CancelInvoke("SelfDestruct");
        EventManager.DespawnProjectile(gameObject);
    }

    public void DoSelfDestruct()
    {
        SelfDestruct();
    }
}
