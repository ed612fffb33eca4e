/*
 * Groups an oil rig's pillars, totals their health, and shows destroyed parts.
 */
using UnityEngine;

public class OilRig : MonoBehaviour {

	public OilRigPillar [] oilRigPillar = new OilRigPillar[4];


	public GameObject [] destroyedPart = new GameObject[5];

	public float TookDamage(){
		float health = 0;

		for(int i=0;i<oilRigPillar.Length;i++){
			health += oilRigPillar[i].CurrentHealth;
		}

		return health;
	}

	public void PartDestroyd(int piece){
		// Pieces are numbered from 1, so piece 1 enables destroyedPart[0].
		destroyedPart[piece-1].SetActive(true);
	}
}
