/*
 * Defines a reward that grants a special power together with gold. GenerateRewards rolls item and
 * gold amounts into a save record. ClaimReward later adds the item amount to the account's count
 * for SpecialType and saves, then runs the gold claim after a short delay and calls back
 * afterwards.
 */
using System;
using DG.Tweening;
using UnityEngine;
using WelbeVel.Tools;

namespace WelbeVel.GemMine
{
	public class GemMineSpecialPowerReward : GemMineRewardBase
	{
		public override string Name 
		{
			get
			{
				return _name;
			}
		}

		public override Sprite Icon 
		{
			get
			{
				return _icon;
			}
		}

		[SerializeField]
		protected Sprite _icon;

		[Header("Gem Reward")]
		[SerializeField]
		protected string _name = "SpecialPower";

		public SpecialType SpecialType;

		[Header("Amount")]
		public MinMaxInt AmountMinMax;

		public MinMaxInt GoldMinMax;

		public override bool CanGenerateRewards( )
		{
			return true;
		}

		public override void ClaimReward( GeneratedRewardSaveData data , Vector3 UIWorldPos , Action callBack )
		{
			Account.Instance.SpecialPowerAmounts[SpecialType] += data.ItemAmount;
			Account.Instance.AccountChanged( );
			Account.Instance.Save( );
			
			// Passing true makes both DOTween delays ignore Time.timeScale, so they still run
			// while the game is paused. The callback fires 2.5 seconds after the gold claim.
			DOVirtual.DelayedCall( 0.2f , delegate
			{
				ClaimGoldReward( data , UIWorldPos );
			} , true ).OnComplete( delegate
			{
				DOVirtual.DelayedCall( 2.5f , callBack.Invoke , true );
			} );
		}

		public override GeneratedRewardSaveData GenerateRewards( )
		{
			GeneratedRewardSaveData generatedRewardData = new GeneratedRewardSaveData();
			generatedRewardData.id = id;
			// Unity's integer Random.Range excludes Max, so the roll falls between Min and Max
			// minus 1.
			generatedRewardData.ItemAmount = UnityEngine.Random.Range(AmountMinMax.Min , AmountMinMax.Max);
			generatedRewardData.GoldAmount = UnityEngine.Random.Range(GoldMinMax.Min , GoldMinMax.Max);
			// Item amount outweighs gold in the ordering; for example 3 items and 50 gold give
			// 350.
			generatedRewardData.RewardPriority = generatedRewardData.ItemAmount * 100 + generatedRewardData.GoldAmount;
			
			return generatedRewardData;
		}
	}
}
