/*
 * Base for chest rewards kept as ScriptableObject assets. Its defaults describe an item with no
 * name, icon or amount that grants nothing. Subclasses override the display getters, AssignValue
 * to turn a gold share into their own amount and report how much budget they used, GetTreasury to
 * credit the account, and Duplicate to absorb a same-type item. Clone makes a shallow member-wise
 * copy.
 */
using UnityEngine;

namespace WelbeVel.MiniGames.Treasury
{
	[System.Serializable]
	public abstract class TreasureItem : ScriptableObject, System.ICloneable
	{
		[SerializeField]
		[Header("Treasure info")]
		protected int _rarity = 10;
		public int Rarity
		{
			get
			{
				return _rarity;
			}
		}

		[SerializeField]
		protected int _weight = 25;
		public virtual int Weight
		{
			get
			{
				return _weight;
			}
		}

		[SerializeField]
		[Range(0.0f, 1.0f)]
		protected float _cap = 1f;
		public virtual float Cap
		{
			get
			{
				return _cap;
			}
		}

		public virtual string Name
		{
			get
			{
				return string.Empty;
			}
		}

		public static string ItemName
		{
			get
			{
				return string.Empty;
			}
		}

		public virtual Sprite Icon
		{
			get
			{
				return null;
			}
		}

		public virtual int Amount
		{
			get
			{
				return 0;
			}
		}

		public virtual string AmountText
		{
			get
			{
				return string.Empty;
			}
		}

		[SerializeField]
		protected Color _color = Color.white;
		public virtual Color Color
		{
			get
			{
				return _color;
			}
		}

		public virtual Vector4 CardHDRIColor
		{
			get
			{
				return Vector4.one;
			}
		}

		public virtual GameObject CardPrefab
		{
			get
			{
				return null;
			}
		}

		public bool IsRandomItem
		{
			get
			{
				return true;
			}
		}

		public virtual void GetTreasury()
		{

		}

		public virtual int AssignValue(int gold)
		{
			return 0;
		}

		public virtual void DebugContent()
		{

		}

		public virtual void SetDataBasedOnChest(TreasureChest chest)
		{

		}

		public object Clone()
		{
			return MemberwiseClone();
		}

		/// <summary>
		/// Returning true means the other item was absorbed and the caller may remove it.
		/// </summary>
		public virtual bool Duplicate(TreasureItem item)
		{
			return true;
		}

		/// <summary>
		/// A positive result marks a fixed-cost item that takes this much from the budget; -1 means
		/// the item takes a share instead.
		/// </summary>
		public virtual int GetFixedValue()
		{
			return -1;
		}
	}
}
