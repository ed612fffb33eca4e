/*
 * Declares an abstract reward subtype that adds nothing to its base.
 */
using UnityEngine;

namespace WelbeVel.GemMine
{
    public abstract class GemMineTreasureChestReward : GemMineRewardBase
    {
    }
}
