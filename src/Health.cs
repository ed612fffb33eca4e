/*
 * Tracks hit points from StartHealth down to zero and raises OnHit and OnDeath. Damage, the
 * IDamageable entry, forwards to TakeDamage. TakeDamage ignores hits after death or in god mode,
 * plays the shared hit marker for objects not tagged Player or Ally, and calls Death at zero or
 * OnHealthChanged otherwise. Subclasses override these two hooks. hasDied blocks damage until
 * ResetHealth or RecoverHealth clears it.
 */
using System;
using UnityEngine;
using BehaviorDesigner.Runtime.Tactical;
using WelbeVel;
using WelbeVel.Audio;

public class Health : MonoBehaviour, IDamageable
{

    public bool GodMode;
    public AudioClip DestroySound;
	public AudioSource HitMarkerSound;
	public Animator HitMarkerAnimator;

    public event Action OnDeath;
	public event Action OnHit;

	[HideInInspector]
	public Transform lastAttacker;

    public float StartHealth = 100;
	protected float currentHealth;

	public float CurrentHealth
	{
		get
		{
			return currentHealth;
		}
	}

	protected bool hasDied;

	protected virtual void Start ()
	{
		ResetHealth();

		// The hit marker is shared HUD; without it, enemy hits show no marker.
		GameObject go = GameObject.FindGameObjectWithTag( "Hitmarker" );

		if(go == null)
		{
			return;
		}

		HitMarkerSound = go.GetComponent<AudioSource>();
		HitMarkerAnimator = go.GetComponent<Animator>();
	}

	public virtual void ResetHealth()
	{
		currentHealth = StartHealth;
		hasDied = false;
	}

	public virtual void RecoverHealth(float amount)
	{
		// Recovery revives even at zero. From 0, recovering 30 of 100 gives 30 with hasDied
		// cleared, and a negative amount cannot go below 0.
		currentHealth = Mathf.Clamp(currentHealth+amount, 0, StartHealth);
		hasDied = false;

		OnHealthChanged();
	}

	public virtual void SetHealth(float health)
	{
		// Setting health leaves hasDied unchanged and never calls Death, even at 0.
		currentHealth = Mathf.Clamp(health, 0, StartHealth);
		OnHealthChanged();
	}

	public virtual void TakeDamage(float amount)
	{
		if(hasDied || GodMode)
		{
			return;
		}

		//player and ally shouldn't be able to hit their own HUD
		if (tag != "Player" && tag != "Ally") 
		{
			if (HitMarkerSound != null)
				HitMarkerSound.Play ();
			if (HitMarkerAnimator != null)
				HitMarkerAnimator.Play ("Hitmarker");
		}

		// With 10 health and a hit of 25, health becomes 0 and Death runs. OnHit still fires
		// afterward.
		currentHealth = Mathf.Max(currentHealth - amount, 0);

		if (currentHealth == 0)
		{
			Death ();
		}
		else
		{
			OnHealthChanged();
		}

		if (OnHit != null)
		{
			OnHit();
		}
	}

	public virtual bool IsAlive()
	{
		// This reads hit points only, so it can differ from hasDied after SetHealth.
		return currentHealth > 0;
	}
		
	protected virtual void OnHealthChanged()
	{
	}

	protected virtual void Death () 
	{
		if (DestroySound != null) 
		{
			AudioManager.Instance.PlayOneShot(DestroySound, 1, SoundType.FX, UnityEngine.Random.Range(0.5f, 1.4f));
		}

		hasDied = true;

		if (OnDeath != null) 
		{
			OnDeath ();
		}
	}

	#region IDamageable implementation

	public void Damage (float amount)
	{
		TakeDamage(amount);
	}

	#endregion
}
