/*
 * Gold reward: takes a share of a gold budget one-to-one as its amount and, when claimed, adds
 * Amount to the account's HardCurrency; same-type items merge by summing, and DebugContent logs
 * the amount.
 */
using I2.Loc;
using UnityEngine;

namespace WelbeVel.MiniGames.Treasury
{
	public class GoldTreasure : TreasureItem
	{
		public override string Name
		{
			get
			{
				return I2.Loc.ScriptLocalization.Get("TreasureChest/Gold");
			}
		}

		/// <summary>
		/// Static and declared with new, so it hides the base ItemName and returns the localized
		/// text only when accessed through GoldTreasure.
		/// </summary>
		public static new string ItemName
		{
			get
			{
				return I2.Loc.ScriptLocalization.Get("TreasureChest/Gold");
			}
		}

		[SerializeField]
		protected Sprite _icon;
		public override Sprite Icon
		{
			get
			{
				return _icon;
			}
		}

		[SerializeField]
		[Header("Gold")]
		protected int _amount;
		public override int Amount
		{
			get
			{
				return _amount;
			}
		}

		[SerializeField]
		[Header("Card info")]
		protected Vector4 _cardHDRIColor = new Vector4(3.85f, 2.24f, 1f, 3.48f);
		public override Vector4 CardHDRIColor
		{
			get
			{
				return _cardHDRIColor;
			}
		}

		[SerializeField]
		protected GameObject _cardPrefab;
		public override GameObject CardPrefab
		{
			get
			{
				return _cardPrefab;
			}
		}

		public override void GetTreasury()
		{
            Singleton<Account>.Instance.HardCurrency += Amount;
        }

		public override int AssignValue(int gold)
		{
			// A share of 350 sets the amount to 350 and uses 350 of the budget.
			_amount = gold;
			return gold;
		}

		public override void DebugContent()
		{
			Debug.Log("Gold: " + _amount);
		}

		public override bool Duplicate(TreasureItem item)
		{
			// Adds the other item's amount and returns true, which tells the caller it may drop
			// the other item.
			_amount += item.Amount;
			return true;
		}
	}
}
