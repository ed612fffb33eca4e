/*
 * Runs a timed gem mine screen where a cycle of MaxHours fills a cart with up to MaxGems gems, and
 * the player collects the earned share into hard currency. Awake loads the saved mine and the
 * product, and MenuUpdate rebuilds the TimeInfo, spawns the gem icons and tweens the cart to the
 * elapsed fraction. Update then refreshes the texts every frame from the same TimeInfo and save
 * data. Purchase, collect and buy events call MenuUpdate again. Localized labels are cached on
 * enable and on language change, so the per-frame text building reuses them.
 */
using System.Collections.Generic;
using WelbeVel.Analytics;
using WelbeVel.Audio;
using WelbeVel.IAP;
using IAPProduct = WelbeVel.IAP.Products.IAPProduct;
using WelbeVel.IAP.UI;
using WelbeVel.UI;
using WelbeVel.Hub;
using WelbeVel.Utility;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using System;
using I2.Loc;
using WelbeVel.MiniGames.Treasury;

namespace WelbeVel.GemMine
{
	public class GemMineUI : MonoBehaviour
	{
		[Header("GemMineUI")]
		[SerializeField]
		protected int MaxGems = 5;
		[SerializeField]
		protected long MaxHours = 24;
		public int MaxDays = 7;
		public int UnlockLvl = 1;
		public int MaxTreasures = 5;
		public GemItemUI[] GemsPrefabs;

		[Header("Treasures")]
		public TreasuryItemsData TreasuryItemsData;
		public Transform SpawnParent;
		public GameObject TreasuryUI;

		[Header("IAP")]
		[IAPProductsName]
		public string ProductId;
		protected IAPProduct _product;

		[Header("Cart")]
		public RectTransform Cart;
		public RectTransform StartPoint;
		public RectTransform EndPoint;
		public RectTransform[] CartGems;

		[Header("UI")]
		public Text PriceText;
		public UIButton BuyButton;
		public UIButton CollectGemsButton;

		public RectTransform GemImageSpawn;	
		public Text InCardText;
		public Text RemainingTimeText;
		public Text NextGemTimeText;
		public Text GemMineCurrentState;

		[Header("Localization")]
		[TermsPopup]
		public string ActiveStateLocalization = "GemMine/Active";
		protected string _activeStateLocalization;
		[TermsPopup]
		public string InActiveStateLocalization = "GemMine/InActive";
		protected string _inActiveStateLocalization;
		[TermsPopup]
		public string DayLocalization = "GemMine/Day";
		protected string _dayLocalization;
		[TermsPopup]
		public string DaysLocalization = "GemMine/Days";
		protected string _daysLocalization;
		[TermsPopup]
		public string FullLocalization = "GemMine/Full";
		protected string _fullLocalization;

		[Header("Cheats")]
		public long CheatTime;

		protected TimeInfo _timeInfo;
		protected Tween _cartTween;
		/// <summary>
		/// Last value passed to SetCartPosition, the elapsed fraction 0..1 the cart shows; the
		/// displayed gem count follows it while the tween runs.
		/// </summary>
		protected float _currentPos;
		protected List<GemItemUI> _spawnedGems = new List<GemItemUI>();
		protected GemMineSaveData _gemMineSaveData;
		protected GemMineTab _gemMineTab;


		protected void Awake()
		{
			_gemMineSaveData = GemMineSaveData.Load();
			_timeInfo = new TimeInfo(_gemMineSaveData.Time, MaxHours);

			_product = IAPManager.Instance.GetProduct(ProductId);
			if (!_product.IsPurchased)
				AnalyticsManager.CreateEvent("GemMine", "Opened while unpurchased");

			if (PriceText != null && _product != null)
				_product.GetProductMetadata((metadata) => { PriceText.text = metadata.localizedPriceString; });

			if (CollectGemsButton != null)
				CollectGemsButton.onClick.AddListener(OnClickCollectGems);
			if (BuyButton != null)
				BuyButton.onClick.AddListener(OnClickBuy);

			MenuUpdate();
		}
		protected void OnEnable()
		{
			LocalizationManager.OnLocalizeEvent += SetLocalizationText;
			SetLocalizationText();
			IAPManager.Instance.OnPurchase.AddListener(OnProductPurchase);

			CheatTime = 0;
		}
		protected void OnDisable()
		{
			LocalizationManager.OnLocalizeEvent -= SetLocalizationText;
			IAPManager.Instance.OnPurchase.RemoveListener(OnProductPurchase);
		}

		protected virtual void SetLocalizationText()
		{
			_activeStateLocalization = ScriptLocalization.Get(ActiveStateLocalization);
			_inActiveStateLocalization = ScriptLocalization.Get(InActiveStateLocalization);
			_dayLocalization = ScriptLocalization.Get(DayLocalization);
			_daysLocalization = ScriptLocalization.Get(DaysLocalization);
			_fullLocalization = ScriptLocalization.Get(FullLocalization);
		}
		protected virtual void OnProductPurchase(IAPProduct product)
		{
			// Only this screen's product triggers a refresh; the products are compared by
			// reference.
			if (product == null || _product == null) return;

			if (_product == product)
			{
				AnalyticsManager.CreateEvent("GemMine", "Purchased");
				MenuUpdate();
			}
		}

		protected void ResetGemMine()
		{
			// Killing the tween first stops its callbacks from touching the gems destroyed below.
			if (_cartTween != null)
				_cartTween.Kill();

			foreach (GemItemUI gem in _spawnedGems)
			{
				if (gem != null)
					Destroy(gem.gameObject);
			}
			_spawnedGems.Clear();
		}
		protected virtual void SpawnGems(int[] gemIndex)
		{
			// Clears earlier icons so repeated MenuUpdate calls do not stack duplicates.
			ResetGemMine();
			for (int i = 0; i < gemIndex.Length; i++)
			{
				// Each entry of gemIndex selects a prefab, so every value must be a valid index
				// into GemsPrefabs.
				GameObject gem = Instantiate(GemsPrefabs[gemIndex[i]].gameObject, GemImageSpawn);
				((RectTransform)gem.transform).ResetLocalTransform();
				GemItemUI gemItem = gem.GetComponent<GemItemUI>();
				// Later gems get larger values: 0, 0.15 and 0.3 for the first three.
				gemItem.SetActive(true, i * 0.15f);
				_spawnedGems.Add(gemItem);
			}
		}
		protected virtual void SetCartPosition(float value)
		{
			Cart.transform.localPosition = Vector3.Lerp(StartPoint.localPosition, EndPoint.localPosition, value);
			// One more step than there are slots, so the last slot only shows at 1; e.g. 4 slots
			// at 0.5 gives floor(2.5) = 2, showing slots 0 and 1.
			float enableCount = Mathf.FloorToInt((CartGems.Length + 1) * value);
			for (int i = 0; i < CartGems.Length; i++)
				if (CartGems[i] != null)
					CartGems[i].gameObject.SetActive(i + 1 <= enableCount);

			if (_spawnedGems != null)
			{
				// Spawned icons use floor(count * value), e.g. 5 icons at 0.5 gives 2; only icons
				// not already animating start a jump toward the first cart slot.
				enableCount = Mathf.FloorToInt(_spawnedGems.Count * value);
				for (int i = 0; i < _spawnedGems.Count; i++)
				{
					GemItemUI gemItem = _spawnedGems[i];
					if (gemItem.gameObject != null && gemItem.GemImage.enabled && enableCount > i)
					{
						if (!gemItem.IsPlaying())
							gemItem.DoJumpFx(CartGems[0].transform, 1);
					}
				}
			}
			_currentPos = value;
		}
		protected void MenuUpdate()
		{
			// Recreated so a changed saved time takes effect, and saving here persists state the
			// caller changed, such as Active cleared after collecting.
			_timeInfo = new TimeInfo(_gemMineSaveData.Time, MaxHours);
			GemMineSaveData.Save(_gemMineSaveData);

			if (CollectGemsButton != null)
				CollectGemsButton.gameObject.SetActive(_product.IsPurchased);
			if (BuyButton != null)
				BuyButton.gameObject.SetActive(!_product.IsPurchased);

			_currentPos = 0;
			if (_product.IsPurchased)
			{
				if (_gemMineSaveData.Active)
				{
					// The cart starts empty, then the tween animates it over 5 seconds, after a
					// 0.3 second delay and on unscaled time, up to the elapsed fraction.
					SetCartPosition(0f);
					_gemMineSaveData.GenerateGems(GemsPrefabs.Length, MaxGems);
					SpawnGems(_gemMineSaveData.Gems);
					_timeInfo.CheatMinutes = CheatTime;
					_timeInfo.UpdateTime();
					_cartTween = DOVirtual.Float(0f, (float)_timeInfo.NormalizedTimeInvert, 5f, SetCartPosition)
						.SetDelay(0.3f).SetUpdate(true);
				}
				else
				{
					// For an inactive purchased mine, gems are regenerated, SetActive(MaxHours) is
					// called and MenuUpdate runs again to show the new save state.
					_gemMineSaveData.GenerateGems(GemsPrefabs.Length, MaxGems, true);
					_gemMineSaveData.SetActive(MaxHours);
					MenuUpdate();
				}
			}
			else
			{
				// Without the purchase, gems are still generated and shown, but the cart only
				// advances if a cycle is active.
				_gemMineSaveData.GenerateGems(GemsPrefabs.Length, MaxGems, true);
				SpawnGems(_gemMineSaveData.Gems);
				if (_gemMineSaveData.Active)
				{
					_timeInfo.CheatMinutes = CheatTime;
					_timeInfo.UpdateTime();
					_cartTween = DOVirtual.Float(0f, (float)_timeInfo.NormalizedTimeInvert, 5f, SetCartPosition)
						.SetDelay(0.3f).SetUpdate(true);
				}
				else
					SetCartPosition(0);
			}
		}
		protected int CalcGemAmount(float value)
		{
			// Counts the first floor(Length * value) gems and sums their prefab Value; with 5 gems
			// at 0.6, the first 3 count.
			int gemCount = Mathf.FloorToInt(_gemMineSaveData.Gems.Length * value);
			int gemAmount = 0;
			for (int i = 0; i < gemCount; i++)
				gemAmount += GemsPrefabs[_gemMineSaveData.Gems[i]].Value;
			return gemAmount;
		}

		protected virtual void Update()
		{
			SetUIInformation();
		}
		protected virtual void SetUIInformation()
		{			
			if (_gemMineSaveData.Active)
			{
				_timeInfo.CheatMinutes = CheatTime;
				_timeInfo.UpdateTime();

				// While the intro tween runs it owns the cart; afterwards the cart follows the
				// clock every frame.
				if ((_cartTween != null && !_cartTween.IsPlaying()) || _cartTween == null)
					SetCartPosition((float)_timeInfo.NormalizedTimeInvert);

				// Uses _currentPos rather than the clock, so the shown amount grows along with the
				// tween.
				int gemAmount = CalcGemAmount(_currentPos);

				if (InCardText != null)
				{
					if (gemAmount == 0)
						InCardText.text = "<Color=#B40000FF>" + gemAmount + "/" + MaxGems + "</Color>";
					else
						InCardText.text = "<Color=Green>" + gemAmount + "/" + MaxGems + "</Color>";
				}

				if (RemainingTimeText != null)
					RemainingTimeText.text = DrawTime(_timeInfo.TimeSpan);

				if (NextGemTimeText != null)
				{
					if (_timeInfo.NormalizedTime <= 0)
						NextGemTimeText.text = "<Color=#B40000FF>00:00:00</Color>";
					else
					{
						// With MaxHours 24, MaxGems 5 and 20 hours left, the elapsed fraction is
						// 0.167, timeUnit is floor(0.83) + 1 = 1, and the result is 20 - 24 + 4.8
						// = 0.8 hours until the first gem.
						double timeUnit = Math.Floor(_timeInfo.NormalizedTimeInvert * MaxGems) + 1;
						TimeSpan nextGemTimeSpan = _timeInfo.TimeSpan - System.TimeSpan.FromHours(MaxHours) + System.TimeSpan.FromHours(((double)MaxHours / MaxGems) * timeUnit);
						NextGemTimeText.text = DrawTime(nextGemTimeSpan);
					}
				}

				// Collecting is only possible once at least one gem has been earned.
				if (CollectGemsButton != null)
					CollectGemsButton.Interactable = gemAmount > 0;

				if (GemMineCurrentState != null)
				{
					if (_timeInfo.NormalizedTime <= 0)
						GemMineCurrentState.text = "<Color=#B40000FF>" + _inActiveStateLocalization + "</Color>";
					else
						GemMineCurrentState.text = "<Color=Green>" + _activeStateLocalization + "</Color>";
				}
			}
			else
			{
				if (InCardText != null)
					InCardText.text = "<Color=#B40000FF>0/" + MaxGems + "</Color>";

				if (RemainingTimeText != null)
					RemainingTimeText.text = "--:--:--";
				if (NextGemTimeText != null)
					NextGemTimeText.text = "--:--:--";

				if (GemMineCurrentState != null)
					GemMineCurrentState.text = "<Color=#B40000FF>" + _inActiveStateLocalization + "</Color>";
			}
		}
		protected virtual string DrawTime(TimeSpan time)
		{
			// Days > 1 means two or more days, exactly one whole day uses the singular label, and
			// anything under a day falls through to hh:mm:ss.
			if (time.Days > 1)
				return "<Color=Green>" + time.Days + " " + _daysLocalization + "</Color>";

			if (time.Days > 0)
				return "<Color=Green>" + time.Days + " " + _dayLocalization + "</Color>";

			// Zero or negative remaining time shows red zeros.
			if (time.Ticks <= 0)
				return "<Color=#B40000FF>00:00:00</Color>";

			return "<Color=Green>" + string.Format("{0:D2}:{1:D2}:{2:D2}",
			time.Hours,
			time.Minutes,
			time.Seconds) + "</Color>";
		}

		protected virtual void OnClickCollectGems()
		{
			// Reads the clock directly instead of _currentPos, so a click during the tween still
			// pays for all elapsed time; CheatMinutes keeps the value last set in
			// SetUIInformation.
			_timeInfo.UpdateTime();
			int gemAmount = CalcGemAmount((float)_timeInfo.NormalizedTimeInvert);
			Account.Instance.HardCurrency += gemAmount;
			GemMineCollectedGems.AddCollectedGem(gemAmount);

			// Marking the mine inactive before MenuUpdate lets that call save the collection; for
			// a purchased mine it then goes through the restart branch.
			_gemMineSaveData.Active = false;
			MenuUpdate();
		}
		protected virtual void OnClickBuy()
		{
			print("buy gem mine!");
			// MenuUpdate runs right after the request, and OnProductPurchase refreshes again when
			// the purchase event for this product arrives.
			IAPManager.Instance.BuyProduct(ProductId);
			MenuUpdate();
		}
	}
}
