/*
 * Gem reward: turns a share of a gold budget into a gem count, credits it to the account's
 * HardCurrency when claimed, and merges same-type items by summing amounts.
 */
using UnityEngine;

namespace WelbeVel.MiniGames.Treasury
{
	public class GemTreasure : TreasureItem
	{
		public override string Name
		{
			get
			{
				return I2.Loc.ScriptLocalization.Get("TreasureChest/Gem");
			}
		}

		/// <summary>
		/// Static and declared with new, so it hides the base ItemName; the localized text is
		/// returned only when accessed through GemTreasure.
		/// </summary>
		public static new string ItemName
		{
			get
			{
				return I2.Loc.ScriptLocalization.Get("TreasureChest/Gem");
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
		[Header("Gems")]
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
            Singleton<Account>.Instance.HardCurrency += _amount;
        }

		public override int AssignValue(int gold)
		{
			// Float division rounded up, so any positive share yields at least one gem: 1200 gold
			// gives 2.4, then 3 gems, and 1 gold gives 1. The full input is returned, so the
			// caller's budget drops by all of it.
			_amount = Mathf.CeilToInt(gold / 500f);
			return gold;
		}

		public override bool Duplicate(TreasureItem item)
		{
			_amount += item.Amount;
			return true;
		}
	}
}
