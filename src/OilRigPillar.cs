/*
 * A Health subclass whose death reports its piece to the OilRig, hides the pillar and starts its
 * fire effects.
 */
using WelbeVel;
using UnityEngine;

public class OilRigPillar : Health  {

	public int oilRigPiece;
	public OilRig oilRig;
	public ParticleSystem [] fire;

	protected override void Death ()
	{
		base.Death ();
		oilRig.PartDestroyd(oilRigPiece);
		gameObject.SetActive(false);
		PlayFX();
	}


	private void PlayFX(){
		for(int i=0;i<fire.Length;i++){
			fire[i].gameObject.SetActive(true);
			fire[i].Play();
		}
	}
}
