/*
 * Serializable pair of a special power type and an amount, editable in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class SpecialPowerInfo 
{
	public SpecialType SpecialType;
	public int Ammount;
}
