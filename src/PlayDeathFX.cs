/*
 * Shows and plays a set of particle systems when the Health on this object's root raises OnDeath,
 * and keeps them hidden until then. ResetFX hides and stops them again so they can play on the
 * next death.
 */
using UnityEngine;

public class PlayDeathFX : MonoBehaviour {

    public ParticleSystem[] fire;

    void Start()
    {
        Health health = transform.root.GetComponent<Health>();

        if (health != null)
        {
            // Without a Health on the root the effects stay hidden and never play.
            health.OnDeath += PlayDeathFX_onDeath;
        }

        for (int i = 0; i < fire.Length; i++)
        {
            fire[i].gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        Health health = transform.root.GetComponent<Health>();
        if (health != null)
        {
            health.OnDeath -= PlayDeathFX_onDeath;
        }
    }

    public void ResetFX()
    {
        for (int i = 0; i < fire.Length; i++)
        {
            fire[i].gameObject.SetActive(false);
            fire[i].Stop();
        }
    }

    void PlayDeathFX_onDeath()
    {
        for (int i = 0; i < fire.Length; i++)
        {
            fire[i].gameObject.SetActive(true);
            fire[i].Play();
        }
    }
}
