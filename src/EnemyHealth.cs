/*
 * Runs an enemy's death: it reports the kill, asks for a pickup at its position if DropPickup is
 * set, and sinks the ship. Sinking turns off the CharacterShip, every Fireable and all child
 * colliders, then gives SinkComplete to the Death component. When that callback runs, the
 * colliders are turned back on, any visibility listener is recycled and the object is destroyed.
 */
using UnityEngine;

public class EnemyHealth : Health
{
    private Collider[] shipColliders;
    public bool DropPickup = true;
    public override void ResetHealth()
    {      
        base.ResetHealth();
    }

    protected override void Death() 
    {
        base.Death();
        
        EventManager.EnemyKilled(transform);

		if (DropPickup) {
			EventManager.DropPickup (transform.position);
		}

        SinkShip();
    }

    private void SinkShip() 
    {
        CharacterShip characterShip = GetComponent<CharacterShip>();
        // Without a CharacterShip nothing is disabled and SinkComplete is never scheduled, so the
        // object stays in the scene.
        if (characterShip != null)
        {
            characterShip.enabled = false;

            Fireable[] fireables = GetComponents<Fireable>();
            for (int i = 0; i < fireables.Length; i++)
            {
                fireables[i].enabled = false;
            }
            DisableColliders();
            GetComponent<Death>().DoDeath(SinkComplete);
        }
    }

	public void DisableColliders() 
	{
		shipColliders = GetComponentsInChildren<Collider> ();
		for (int i = 0; i < shipColliders.Length; i++) {
			shipColliders[i].enabled = false;
		}
	}

    private void SinkComplete() 
    {
        // shipColliders was filled by DisableColliders just before DoDeath. The null check skips
        // colliders destroyed while the ship sank.
        for (int i = 0; i < shipColliders.Length; i++) 
        {
            if (shipColliders[i] != null) {
                shipColliders[i].enabled = true;
            }
        }
        
		IsShipVisibleListener visibleListener = GetComponent<IsShipVisibleListener>();
        
		if (visibleListener != null) {
			visibleListener.Recycle();
        }
        
		Destroy(gameObject);
    }
}
