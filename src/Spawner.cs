/*
 * MonoBehaviour whose Awake dispatches on the serialized SpawnConditionType, calling
 * SpawnEnemyShips for EnemyShips and taking no action for AllyShips. Spawn type, tag, index and
 * the per-difficulty spawn point arrays are serialized fields available to subclasses.
 */
using UnityEngine;

public class Spawner : MonoBehaviour {

	[HideInInspector][SerializeField]
	protected SpawnConditionType SpawnConditionType;
	[HideInInspector][SerializeField]
	protected SpawnType SpawnType;
	[HideInInspector][SerializeField]
	protected string SpawnTag;
	[HideInInspector][SerializeField]
	protected int SpawnIndex;
	
	[SerializeField]protected Transform[] EasySpawns;
	[SerializeField]protected Transform[] NormalSpawns;
	[SerializeField]protected Transform[] HardSpawns;

	Transform[] _spawnedItems;

	public Transform[] SpawnedItems
	{
		get
		{
			return _spawnedItems;
		}
	}

	void Awake () 
	{
		switch (SpawnConditionType) 
		{
		   case SpawnConditionType.EnemyShips:
				SpawnEnemyShips ();
				break;
		   case SpawnConditionType.AllyShips:
				break;
		}
	}

	void SpawnEnemyShips () 
	{

	}
}
