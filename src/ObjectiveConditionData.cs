/*
 * Inspector-serialized settings for one objective condition, holding what the condition types draw
 * on, such as destructible groups and required counts, a time limit with its success-on-zero flag,
 * and objects to enable.
 */
using UnityEngine;

[System.Serializable]
public class ObjectiveConditionData
{
	[SerializeField]public ConditionType ConditionType;
	public MissionDestructibles[] Destructibles;
	public uint RequiredTargets;
	public uint[] GroupRequiredTargets;
	public bool UseSeperateRequiredTargets;
	public Transform Destination;
	public float TimeLimit;
	public bool SuccessOnZero;
	public string SpawnerTag;
	public int GlobalIndex;
	public GameObject[] EnableGameObjects;

	public string ObjectiveDescriptionKey;
}
