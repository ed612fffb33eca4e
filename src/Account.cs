/*
 * Holds the player's persistent account: hard and soft currency, control and sensitivity settings,
 * the selected ship, faction and commandor, unlocked commandors and the stock of each special
 * power. Awake calls Load to fill the fields from PlayerPrefs and SecurePlayerPrefs. Property
 * setters write single keys back as values change, and Save rewrites the whole set and flushes
 * through ZPlayerPrefs unless IgnoreSave is set. While enabled, it reacts to EventManager events:
 * pickups add currency, special clicks spend stock, and control-setup requests are answered
 * through callbacks. Most changes end in AccountChanged, which raises OnChanged so listeners can
 * refresh.
 */
using System;
using System.Collections.Generic;
using WelbeVel.Serialize;
using WelbeVel.UI;
using UnityEngine;

public class Account : WelbeVel.Singleton<Account>
{
	// Shop Menu
	[Header("Menus"), MenuName] public string ShopMenu;

	/// <summary>
	/// Storage key shared by the RotateSensitivity setter and Load, so both use the same entry.
	/// </summary>
	const string SensitivityString = "RotateSensitivity";

	[SerializeField] protected int _hardCurrency = 0;
	[SerializeField] protected int _softCurrency = 0;
	[SerializeField] protected float _rotateSensitivity = 0f;

	/// <summary>
	/// Each currency setter stores the new value at once and raises OnChanged. No bounds are
	/// applied here, so callers such as PurchaseItem clamp before assigning.
	/// </summary>
	public int HardCurrency {
		get { return _hardCurrency; }
		set {
			_hardCurrency = value;
			SecurePlayerPrefs.SetInt("HardCurrency", _hardCurrency);
			AccountChanged();
		}
	}

	public int SoftCurrency {
		get { return _softCurrency; }
		set {
			_softCurrency = value;
			SecurePlayerPrefs.SetInt("SoftCurrency", _softCurrency);
			AccountChanged();
		}
	}

	public float RotateSensitivity {
		get { return _rotateSensitivity; }
		set {
			_rotateSensitivity = value;
			SecurePlayerPrefs.SetFloat(SensitivityString, _rotateSensitivity);
			AccountChanged();
		}
	}

	/// <summary>
	/// Not cached in a field: every read goes to SecurePlayerPrefs, and an unset key reads as 1, so
	/// this is true until it is set to false.
	/// </summary>
	public bool CanShowAd {
		get {
			return SecurePlayerPrefs.GetInt("CanShowAd", 1) == 1;
		}
		set {
			SecurePlayerPrefs.SetInt("CanShowAd", value ? 1 : 0);
		}
	}

	/// <summary>
	/// When true, Save returns without writing anything. The setters still write their own keys.
	/// </summary>
	public bool IgnoreSave { get; set; }

	public const int MaxUpgradeLevel = 5;

	public Action OnChanged;

	#region Accessors

	public ControlType RotateControls {
		get { return _rotateControls; }
		set {
			_rotateControls = value;
			PlayerPrefs.SetInt("RotateControls", (int)_rotateControls);
			AccountChanged();
		}
	}

	public ThrottleType MovementControls {
		get { return _movementControls; }
		set {
			_movementControls = value;
			PlayerPrefs.SetInt("MovementControls", (int)_movementControls);
			AccountChanged();
		}
	}

	/// <summary>
	/// The setter notifies listeners but does not write storage; Save or SaveShipIndex persists the
	/// value.
	/// </summary>
	public int CurrentShipIndex {
		get { return _currentShipIndex; }
		set {
			_currentShipIndex = value;
			AccountChanged();
		}
	}

	/// <summary>
	/// Written at once to plain PlayerPrefs, and unlike the other setters it does not raise
	/// OnChanged.
	/// </summary>
	public int CurrentFactionIndex {
		get { return _currentFactionIndex; }
		set {
			_currentFactionIndex = value;
			PlayerPrefs.SetInt("CurrentFactionIndex", _currentFactionIndex);
		}
	}

	public int CurrentCommandorIndex {
		get { return _currentCommandorIndex; }
		set {
			// Assigning the current value does nothing, so it neither rewrites storage nor
			// notifies listeners.
			if (_currentCommandorIndex != value) {
				_currentCommandorIndex = value;
				SecurePlayerPrefs.SetInt("CurrentCommandorIndex", _currentCommandorIndex);
				AccountChanged();
			}
		}
	}

	#endregion

	[SerializeField] protected ThrottleType _movementControls;
	[SerializeField] protected ControlType _rotateControls = ControlType.Touch;

	protected int _currentShipIndex;
	protected int _currentFactionIndex;
	protected int _currentCommandorIndex;

	/// <summary>
	/// UnlockCommandor keeps this list free of duplicates, and Save stores it as an XML string.
	/// </summary>
	protected List<int> _unlockedCommandors = new List<int>();

	public Dictionary<SpecialType, int> SpecialPowerAmounts = new Dictionary<SpecialType, int>();

	#region Unity Functions

	protected override void Awake ()
	{
		base.Awake();

		// Cleared before Load so that later calls to Save write normally.
		IgnoreSave = false;

		// Unity runs Awake before OnEnable on the same object, so the fields already hold stored
		// values when the event handlers are subscribed.
		Load();
	}

	void OnEnable ()
	{
		// Every subscription here has a matching removal in OnDisable, so a disabled Account no
		// longer reacts to game events.
		EventManager.OnMovementControlSetup += EventManager_OnRequestMovementControls;
		EventManager.OnMovementSetupChanged += EventManager_OnMovementControlsChanged;

		EventManager.OnRequestRotateControlSetup += EventManager_OnRequestRotateControlSetup;
		EventManager.OnRotateControlSetupChanged += EventManager_OnRotateControlSetupChanged;

		EventManager.OnPickup += EventManager_OnPickup;

		EventManager.OnSpecialClick += EventManager_OnSpecialClicked;
		EventManager.OnRequestSpecialAmount += EventManager_OnRequestSpecialAmount;

		EventManager.OnFactionChanged += EventManager_OnFactionChanged;
	}

	void OnDisable ()
	{
		EventManager.OnMovementControlSetup -= EventManager_OnRequestMovementControls;
		EventManager.OnMovementSetupChanged -= EventManager_OnMovementControlsChanged;

		EventManager.OnRequestRotateControlSetup -= EventManager_OnRequestRotateControlSetup;
		EventManager.OnRotateControlSetupChanged -= EventManager_OnRotateControlSetupChanged;

		EventManager.OnPickup -= EventManager_OnPickup;

		EventManager.OnSpecialClick -= EventManager_OnSpecialClicked;
		EventManager.OnRequestSpecialAmount -= EventManager_OnRequestSpecialAmount;

		EventManager.OnFactionChanged -= EventManager_OnFactionChanged;
	}

	#endregion

	#region Logic

	/// <summary>
	/// On a shortfall it shows a localized message and returns false without touching the balance.
	/// Otherwise it deducts the value and returns true. Example: with HardCurrency 10, a value of
	/// 15 gives remainingAmount -5, so the Gold dialog appears. A value of 4 sets HardCurrency to
	/// 6, which persists it and raises OnChanged.
	/// </summary>
	public virtual bool PurchaseItem (int value, CurrencyType currencyType)
	{
		int currency = currencyType == CurrencyType.HardCurrency ? WelbeVel.Singleton<Account>.Instance.HardCurrency : WelbeVel.Singleton<Account>.Instance.SoftCurrency;
		int remainingAmount = currency - value;

		if (remainingAmount < 0)
		{
			if (currencyType == CurrencyType.HardCurrency)
			{
				string message = I2.Loc.ScriptLocalization.Get("Messages/Not Enough Gold Message");
				// If the localization lookup gives null or empty text, a built-in English string
				// is used instead; the title lookups do the same.
				if (string.IsNullOrEmpty(message))
				{
					message = "You don't have enough Gold in this purchase, buy more in the Store?";
				}

				string title = I2.Loc.ScriptLocalization.Get("Messages/Insufficient Funds Title");
				if (string.IsNullOrEmpty(title))
				{
					title = "Insufficient Funds";
				}

				// The delegate opens ShopMenu and, when that menu has a rect, selects index 0 of
				// its UISwitchMenu.
				MenuManager.Instance.MessageBox(message, title, MessageType.YesNo, delegate
				{
					MenuInfo menuInfo = MenuManager.Instance.OpenMenu(ShopMenu, false, true);
					if (menuInfo.MenuRect != null)
					{
						UISwitchMenu uiSwitchMenu = menuInfo.MenuRect.GetComponent<UISwitchMenu>();
						uiSwitchMenu.SetSelection(0);
					}
					return;
				}, null);
			}
			else
			{
				string message = I2.Loc.ScriptLocalization.Get("Messages/Not Enough Cash Message");
				if (string.IsNullOrEmpty(message))
				{
					message = "You don't have enough Cash for this purchase, have you considered buying it with Gold?";
				}

				string title = I2.Loc.ScriptLocalization.Get("Messages/Insufficient Funds Title");
				if (string.IsNullOrEmpty(title))
				{
					title = "Insufficient Funds";
				}

				MenuManager.Instance.MessageBox(message, title, MessageType.Okay, null, null);
			}
			return false;
		}

		if (currencyType == CurrencyType.HardCurrency)
			HardCurrency = Mathf.Max(WelbeVel.Singleton<Account>.Instance.HardCurrency - value, 0);
		else
			SoftCurrency = Mathf.Max(WelbeVel.Singleton<Account>.Instance.SoftCurrency - value, 0);

		return true;
	}

	#endregion

	#region Commandors

	/// <summary>
	/// Adding an index that is already present leaves the list unchanged, but OnChanged is still
	/// raised and Save still runs.
	/// </summary>
	public void UnlockCommandor (int index)
	{
		if (_unlockedCommandors.Contains(index))
		{
			// Already have
		}
		else
		{
			_unlockedCommandors.Add(index);
		}
		AccountChanged();
		Save();
	}

	public bool ContainsCommandor (int index)
	{
		return _unlockedCommandors.Contains(index);
	}

	#endregion

	void EventManager_OnFactionChanged (int index)
	{
		CurrentFactionIndex = index;
	}

	void EventManager_OnPickup (PickupType pickup, float amount)
	{
		switch (pickup) {
		case PickupType.Gold:
			HardCurrency += (int)amount;
			break;
		case PickupType.Cash:
			SoftCurrency += (int)amount;
			break;
		}
	}

	/// <summary>
	/// Sends one callback per special type by casting 0, 1, 2… to SpecialType. This relies on the
	/// enum values running contiguously from 0 and on Load having added every key; otherwise the
	/// dictionary indexer throws.
	/// </summary>
	void EventManager_OnRequestSpecialAmount (Action<SpecialType, int> callback)
	{
		for (int i = 0; i < Enum.GetValues(typeof(SpecialType)).Length; i++) {
			callback((SpecialType)i, SpecialPowerAmounts [(SpecialType)i]);
		}
	}

	void EventManager_OnSpecialClicked (SpecialType item, int amount)
	{
		// Torpedo clicks are ignored entirely when the current ship's ID is USSGato.
		if (item == SpecialType.Torpedo && Database.Instance.Ships[Account.Instance.CurrentShipIndex].ID == "USSGato")
			return;


		// For these two ships the airstrike is passed on as used without spending stock. Other
		// clicks need a positive amount and stock, and subtract with a floor of zero. For example,
		// stock 2 and amount 3 leaves 0, while SpecialUsed still reports 3. The change is not
		// saved here.
		if (item == SpecialType.Airstrike && (Database.Instance.Ships[Account.Instance.CurrentShipIndex].ID == "Lexington" || Database.Instance.Ships[Account.Instance.CurrentShipIndex].ID == "Hiryu")) {
			EventManager.SpecialUsed(item, amount);
		} else if (amount > 0 && SpecialPowerAmounts [item] > 0) {

			SpecialPowerAmounts [item] = Math.Max(SpecialPowerAmounts [item] - amount, 0);
			EventManager.SpecialUsed(item, amount);
			AccountChanged();
		}
	}

	#region Updated Logic

	void EventManager_OnRequestMovementControls (Action<int> cb)
	{
		cb((int)_movementControls);
	}

	/// <summary>
	/// Writes the field directly, bypassing the MovementControls setter, so OnChanged is not
	/// raised; Save then persists the value.
	/// </summary>
	void EventManager_OnMovementControlsChanged (int item)
	{
		_movementControls = (ThrottleType)item;
		Save();
	}

	void EventManager_OnRequestRotateControlSetup (Action<int> cb)
	{
		cb((int)RotateControls);
	}

	void EventManager_OnRotateControlSetupChanged (int item)
	{
		// Goes through the setter, so its key is written and OnChanged is raised before Save
		// rewrites everything.
		RotateControls = (ControlType)item;
		Save();
	}

	#endregion

	/// <summary>
	/// Writes only the special power counts; unlike Save, it ignores IgnoreSave and does not call
	/// ZPlayerPrefs.Save.
	/// </summary>
	public void SaveSpecials ()
	{
		for (int i = 0; i < Enum.GetValues(typeof(SpecialType)).Length; i++) {
			SecurePlayerPrefs.SetInt(((SpecialType)i).ToString(), SpecialPowerAmounts [(SpecialType)i]);
		}
	}

	#region Persistence

	/// <summary>
	/// Control types go to plain PlayerPrefs and everything else to SecurePlayerPrefs. Sensitivity,
	/// faction index and CanShowAd are written by their own setters, not here.
	/// </summary>
	public void Save ()
	{
		if (IgnoreSave)
			return;

		PlayerPrefs.SetInt("RotateControls", (int)RotateControls);
		PlayerPrefs.SetInt("MovementControls", (int)MovementControls);

		SecurePlayerPrefs.SetInt("HardCurrency", _hardCurrency);
		SecurePlayerPrefs.SetInt("SoftCurrency", _softCurrency);

		SecurePlayerPrefs.SetInt("CurrentShipIndex", CurrentShipIndex);
		SecurePlayerPrefs.SetInt("CurrentCommandorIndex", _currentCommandorIndex);

		SecurePlayerPrefs.SetString("UnlockedCommandors", SerializeToString.XmlSerializeToString(_unlockedCommandors));

		for (int i = 0; i < Enum.GetValues(typeof(SpecialType)).Length; i++) {
			SecurePlayerPrefs.SetInt(((SpecialType)i).ToString(), SpecialPowerAmounts [(SpecialType)i]);
		}

		ZPlayerPrefs.Save();
	}

	public void Load ()
	{
		// Using the setters here writes the loaded control values straight back and raises
		// OnChanged. The defaults are 1 for rotate and 0 for movement.
		RotateControls = (ControlType)PlayerPrefs.GetInt("RotateControls", 1);
		MovementControls = (ThrottleType)PlayerPrefs.GetInt("MovementControls", 0);

		// Load floats
		_rotateSensitivity = SecurePlayerPrefs.GetFloat(SensitivityString, 1f);

		// Load ints
		_hardCurrency = SecurePlayerPrefs.GetInt("HardCurrency", 0);
		_softCurrency = SecurePlayerPrefs.GetInt("SoftCurrency", 0);
		_currentShipIndex = SecurePlayerPrefs.GetInt("CurrentShipIndex", 0);
		_currentCommandorIndex = SecurePlayerPrefs.GetInt("CurrentCommandorIndex", 0);
        
		// A null result from deserialization is replaced by an empty list, so Contains and Add
		// always have a list to work on.
		_unlockedCommandors = SerializeToString.XmlDeserializeFromString<List<int>>(SecurePlayerPrefs.GetString("UnlockedCommandors", string.Empty)) ?? new List<int>();

		// Load faction index
		_currentFactionIndex = PlayerPrefs.GetInt("CurrentFactionIndex", 0);

		// Load special power amounts
		for (int i = 0; i < Enum.GetValues(typeof(SpecialType)).Length; i++) {
			// Each SpecialType gets its saved count, or 0 if none is stored. Because
			// Dictionary.Add throws on an existing key, this expects SpecialPowerAmounts to start
			// empty.
			SpecialPowerAmounts.Add((SpecialType)i, SecurePlayerPrefs.GetInt(((SpecialType)i).ToString(), 0));
		}
	}

	/// <summary>
	/// Persists only the ship index, with no IgnoreSave check and no flush.
	/// </summary>
	public void SaveShipIndex ()
	{
		SecurePlayerPrefs.SetInt("CurrentShipIndex", _currentShipIndex);
	}

	#endregion

	#region External

	/// <summary>
	/// The null check lets this run when nobody has subscribed to OnChanged.
	/// </summary>
	public void AccountChanged ()
	{
		if (OnChanged != null)
			OnChanged();
	}

	#endregion
}
