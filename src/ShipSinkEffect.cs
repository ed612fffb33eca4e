/*
 * Plays a pooled particle effect where the ship stands when its root Health raises OnDeath. Start
 * subscribes to that event, caches the particle systems under sinkEffectTransform, moves that
 * object under the object tagged ParticlePool and hides it. The death handler shows the effect,
 * places it and plays the particles, and a coroutine stops them after effectDuration seconds.
 */
using UnityEngine;
using System.Collections;

public class ShipSinkEffect : MonoBehaviour
{
    public Transform sinkEffectTransform;
    ParticleSystem[] sinkEffect;
    IEnumerator sinkDuration;
    public float effectDuration = 20;

    void OnDestroy()
    {
        // Removes the handler Start added, so the Health does not keep calling into a destroyed
        // component.
        Health health = transform.root.GetComponent<Health>();
        if (health != null)
        {
            health.OnDeath -= Health_OnDeath;
        }
    }

    void OnDisable()
    {
        // Stops the timer and every cached particle system, so a disabled ship leaves no effect
        // running.
        if (sinkDuration != null)
        {
            StopCoroutine(sinkDuration);
        }

        if (sinkEffect != null)
        {
            for (int i = 0; i < sinkEffect.Length; i++)
            {
                if (sinkEffect[i] != null)
                {
                    sinkEffect[i].Stop();
                }
            }
        }
    }

    void Health_OnDeath()
    {
        sinkEffectTransform.gameObject.SetActive(true);

        PlaySinkEffect();
    }

    void Start()
    {
        Health health = transform.root.GetComponent<Health>();

        // Without a Health there is no death to react to, so the effect stays hidden and nothing
        // is subscribed.
        if (health == null)
        {
            sinkEffectTransform.gameObject.SetActive(false);
            return;
        }

        health.OnDeath += Health_OnDeath;

        sinkEffect = sinkEffectTransform.GetComponentsInChildren<ParticleSystem>();

        // Reparented away from the ship, so the effect no longer follows the ship's transform;
        // PlaySinkEffect therefore copies the ship's pose itself.
        sinkEffectTransform.SetParent(GameObject.FindGameObjectWithTag("ParticlePool").transform);
        sinkEffectTransform.gameObject.SetActive(false);
    }

    public void PlaySinkEffect()
    {
        sinkEffectTransform.position = transform.position;
        sinkEffectTransform.rotation = transform.rotation;

        for (int i = 0; i < sinkEffect.Length; i++)
        {
            sinkEffect[i].Play();
        }

        // The running coroutine is stored so OnDisable can stop it.
        StartCoroutine(sinkDuration = SinkDuration());
    }

    IEnumerator SinkDuration()
    {
        yield return new WaitForSeconds(effectDuration);

        for (int i = 0; i < sinkEffect.Length; i++)
        {
            sinkEffect[i].Stop();
        }

        yield break;
    }
}
