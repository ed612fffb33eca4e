/*
 * Describes one mission: display text, localisation keys, money and gold rewards for three tiers,
 * and a list of per-difficulty enemy stat settings. GetReward and HasDifficulty both read a tier
 * from an integer, with 0 as easy, 1 as medium and every other value as hard.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "Mission", menuName = "Warships/Missions", order = 1)]
public class MissionDataObject : ScriptableObject
{
    [Header("Mission Info")]
    public string Title;
    public string SubTitle;
    [TextArea]
    public string Description;

    [Header("Rewards")]
    public int EasyMoneyReward;
    public int EasyGoldReward;

    public int MediumMoneyReward;
    public int MediumGoldReward;

    public int HardMoneyReward;
    public int HardGoldReward;

    [Header("Localisation")]
    public string TitleLocalisationID;
    public string DescriptionLocalisationID;

    [Header("Difficulty")]
    public List<Difficulty> DifficultyModifiers = new List<Difficulty>(3);

    [System.Serializable]
    public class Difficulty
    {
        public DifficultyType Type;
        [Tooltip("This is per tier of difficulty and will used to multiply the damage/health of enemies")]
        public float BaseDifficultyModifier;
        [Tooltip("The index of the ship that will receive a x1.0 enemy stats modifier")]
        public int TargetShip;
        [Tooltip("The amount added to the modifier per index difference lower than 0 with the target ship")]
        public float IncreasePerLowerShip;
        [Tooltip("The amount added to the modifier per index difference higher than 0 with the target ship")]
        public float IncreasePerHigherShip;
    }

    /// <summary>
    /// Both out values are always assigned; for example difficulty 2, 3 or -1 all yield the hard
    /// pair.
    /// </summary>
    public void GetReward(int difficulty, out int soft, out int hard)
    {
        if (difficulty == 0)
        {
            soft = EasyMoneyReward;
            hard = EasyGoldReward;
        }
        else if (difficulty == 1)
        {
            soft = MediumMoneyReward;
            hard = MediumGoldReward;
        }
        else
        {
            soft = HardMoneyReward;
            hard = HardGoldReward;
        }
    }

    /// <summary>
    /// A tier is reported available unless one of its two rewards is negative; for example a
    /// HardGoldReward of -1 makes this return false for every value other than 0 and 1.
    /// </summary>
    public bool HasDifficulty(int difficulty)
    {
        if(difficulty == 0)
        {
            return !(EasyMoneyReward < 0 || EasyGoldReward < 0);
        }else if(difficulty == 1)
        {
            return !(MediumMoneyReward < 0 || MediumGoldReward < 0);
        }
        return !(HardMoneyReward < 0 || HardGoldReward < 0);
    }
}
