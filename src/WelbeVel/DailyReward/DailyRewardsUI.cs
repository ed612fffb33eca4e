/*
 * Runs the daily reward menu and its saved progress. Awake builds MaxDays instantiated buttons
 * plus FinalCollectButton, one per generated reward. Each enable calls UpdateUI, which first runs
 * CheckRewardsState: it unlocks the next reward when the unlock time has passed, starts a new
 * batch when all are collected, and saves. UpdateUI then fills every button from DailyRewardsData
 * and updates the countdown. A click on an UnLocked button hands the reward to
 * DailyRewardsData.ClaimReward, whose callback marks the button collected, refreshes the UI and
 * may close the menu. Progress is stored as JSON in SecurePlayerPrefs under one key, with times
 * read from ProtectedTime.
 */
using System;
using System.Runtime.Serialization;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;


using WelbeVel.Serialize;
using WelbeVel.TimeTools;
using WelbeVel.UI;

namespace WelbeVel.DailyReward
{
    public class DailyRewardsUI : MonoBehaviour
    {
        public DailyRewardsData DailyRewardsData;

        [Header("Localization")]
        [TermsPopup]
        public string DaysToGoLocalization = "Daily Rewards/DaysToGo";
        [TermsPopup]
        public string DayToGoLocalization = "Daily Rewards/DayToGo";

        [Header("Settings")]
        public int MaxDays = 5;

        [Space]
        public DailyRewardCollectButton CollectButtonPrefab;
        public Transform SpawnParent;

        [Space]
        public DailyRewardCollectButton FinalCollectButton;
        public Text DaysCountDown;
        public GameObject DaysCountDownObject;

        [Space]
        public ScrollRect ScrollRect;

        [MenuName]
        public string DailyRewardMenuName;
        public bool CloseWindowAfterClaim;

        protected RewardsSaveData _saveData;
        protected DailyRewardCollectButton[] _collectButtons;


        protected bool _showNewRewardsFx;
        /// <summary>
        /// Index of the button whose claim is in progress, so UpdateUI leaves it alone until the
        /// claim callback resets it to -1.
        /// </summary>
        protected int _effectWaitButton = -1;
        /// <summary>
        /// Set by OnCollectButtonClick and CheckRewardsState; Save clears it.
        /// </summary>
        protected bool _needsASave;
        protected Tween _closeWindow;

        protected void Awake()
        {
            CreateButtons();
        }

        protected void OnEnable()
        {
            UpdateUI(true);
        }

        protected void OnDisable()
        {
            // Cancels a pending close, so a menu that is already hidden is not closed again later.
            if (_closeWindow != null)
            {
                _closeWindow.Kill();
            }
        }

        /// <summary>
        /// Returns whether any reward in the batch is UnLocked after this call's changes.
        /// </summary>
        public bool CheckRewardsState()
        {
            if (_saveData == null)
            {
                Load();
            }

            if (_saveData.GenerateRewards == null)
            {
                // On fresh save data this generates the first batch from Day 0.
                _saveData.GenerateRewards = DailyRewardsData.GenerateRewards(_saveData.Day, MaxDays + 1);
            }

            bool allRewardsCollected = true;
            bool unlockAButton;
            bool unlockButtonPicked = false;
            bool unlock = false;
			// Fresh save data has LastUnlockTime 0, so the first call after install unlocks the
			// first reward.
			unlockButtonPicked = unlockAButton = _saveData.LastUnlockTime < TimeTools.ProtectedTime.GetUTCTime().Ticks;

			for (int i = 0; i < _saveData.GenerateRewards.Length; i++)
			{
                if (_saveData.GenerateRewards[i].State != RewardState.Collected)
                {
                    allRewardsCollected = false;
                }

                // Only the first Locked reward in array order is unlocked; the flag then drops, so
                // at most one unlock happens per call.
                if (unlockAButton && _saveData.GenerateRewards[i].State == RewardState.Locked)
                {
                    unlockAButton = false;
                    _saveData.GenerateRewards[i].State = RewardState.UnLocked;
                }

                if(_saveData.GenerateRewards[i].State == RewardState.UnLocked)
                {
                    unlock = true;
                }
            }

            if (allRewardsCollected)
            {
                // Moves to the next batch, e.g. with MaxDays 5, Day 0 becomes 6, and the day
                // labels (Day + i + 1) run from 7 to 12.
                _saveData.Day = _saveData.Day + MaxDays + 1;
                _saveData.GenerateRewards = DailyRewardsData.GenerateRewards(_saveData.Day, MaxDays + 1);
                unlockButtonPicked = true;
                _needsASave = true;
                _showNewRewardsFx = true;
                // unlockAButton is still true here only if the unlock time had passed, because the
                // first loop found no Locked reward.
                for (int i = 0; i < _saveData.GenerateRewards.Length; i++)
                {
                    if (unlockAButton && _saveData.GenerateRewards[i].State == RewardState.Locked)
                    {
                        unlockAButton = false;
                        _saveData.GenerateRewards[i].State = RewardState.UnLocked;
                        unlock = true;
                        break;
                    }
                }
            }

            if (unlockButtonPicked)
            {
                // The next unlock is one day after ProtectedTime's current time, compared in ticks
                // on the next call.
                _saveData.LastUnlockTime = TimeTools.ProtectedTime.GetUTCTime().AddDays(1).Ticks;
                _needsASave = true;
            }

            // Also flushes the flag set by OnCollectButtonClick, since the claim callback's
            // UpdateUI runs this method.
            if (_needsASave) Save();

            return unlock;
        }

        protected void SetDaysCountDown(int index)
        {
            if (DaysCountDown != null)
            {
                // Uses the singular term only for exactly 1, e.g. 3 shows "3 " plus the DaysToGo
                // term.
                DaysCountDown.text = index + " " + I2.Loc.ScriptLocalization.Get(index == 1 ? DayToGoLocalization : DaysToGoLocalization);
            }

            if (DaysCountDownObject != null)
            {
                DaysCountDownObject.SetActive(index > 0);
            }
        }

		/// <summary>
		/// DataContract and DataMember mark the fields for the JSON save; LastUnlockTime holds
		/// DateTime ticks.
		/// </summary>
		[System.Serializable]
		[DataContract]
		public class RewardsSaveData
		{
			[DataMember]
			public GeneratedRewardSaveData[] GenerateRewards;
			[DataMember]
			public int Day;
			[DataMember]
			public long LastUnlockTime;
		}

		protected virtual void CreateButtons()
        {
            // The array's last slot is the scene's FinalCollectButton, which is not instantiated.
            _collectButtons = new DailyRewardCollectButton[MaxDays + 1];

            for (int i = 0; i < MaxDays; i++)
            {
                _collectButtons[i] = Instantiate(CollectButtonPrefab, new Vector3(0, 0, 0), Quaternion.identity, SpawnParent);
				_collectButtons[i].gameObject.transform.localScale = new Vector3(1, 1, 1);
                RectTransform trans = _collectButtons[i].GetComponent<RectTransform>();
                // Keeps the instantiated tile's local x and y but puts it at z 0 under
                // SpawnParent.
                _collectButtons[i].GetComponent<RectTransform>().localPosition = new Vector3(trans.localPosition.x, trans.localPosition.y, 0);
                SetupButton(i);
            }

            _collectButtons[MaxDays] = FinalCollectButton;
            SetupButton(MaxDays);
        }

		protected void SetupButton(int index)
		{
			_collectButtons[index].ButtonIndex = index;

			int tempInt = index;
			// SetupButton runs once per button from Awake; each handler passes the index the
			// button was set up with.
			_collectButtons[index].OnClick += () =>
			{
				OnCollectButtonClick(tempInt);
			};
		}

		protected void UpdateUI(bool focusScrollRect = false)
        {
            CheckRewardsState();

            int animationOffset = 1;
            int daysCountDown = 0;
            for (int i = 0; i < _collectButtons.Length; i++)
            {
                if (_effectWaitButton == i)
                {
                    continue;
                }

                // Returns from the whole method, so the countdown and the glow-flag reset are
                // skipped when there are fewer rewards than buttons.
                if (i >= _saveData.GenerateRewards.Length)
                {
                    return;
                }

                GeneratedRewardSaveData generatedReward = _saveData.GenerateRewards[i];

                RewardBase reward = DailyRewardsData.GetReward(generatedReward);

                DailyRewardCollectButton collectButton = _collectButtons[i];

                collectButton.SetDay(_saveData.Day + i + 1);

                // animationOffset starts at 1 and grows per uncollected reward. For example,
                // Collected, Collected, UnLocked, Locked gives delays of 0.8, 0.8, 0.8 and 1.6
                // seconds.
                collectButton.UnlockDelay = animationOffset * 0.8f;
                collectButton.SetIcon(reward.GetIcon(generatedReward), reward.ImageScale);
                collectButton.SetItemAmountText(reward.GetItemAmount(generatedReward));
                collectButton.SetName(reward.GetName(generatedReward));                

                collectButton.Setstate(generatedReward.State);

                if (_showNewRewardsFx)
                {
                    collectButton.PlayGlowEffect();
                }

                if (focusScrollRect && generatedReward.State == RewardState.UnLocked)
                {
                    // Focuses only the first UnLocked button, and only when the caller asked for
                    // it (from OnEnable).
                    FocusScrollRect(collectButton.transform as RectTransform);
                    focusScrollRect = false;
                }

                if (generatedReward.State != RewardState.Collected)
                {
                    animationOffset++;
                }
                if (generatedReward.State == RewardState.Locked)
                {
                    daysCountDown++;
                }
            }

            SetDaysCountDown(daysCountDown);

            _showNewRewardsFx = false;
        }

        public void FocusScrollRect(RectTransform item)
        {
            if (ScrollRect == null || ScrollRect.content == null || item == null)
            {
                return;
            }

            // After 0.3 s of scaled time it forces a canvas layout pass, then sets
            // normalizedPosition to (1, 0), the right and bottom end of the content.
            DOVirtual.DelayedCall(0.3f, () =>
            {
                Canvas.ForceUpdateCanvases();

                ScrollRect.normalizedPosition = new Vector2(1f, 0);
            });
        }

        public void Load()
        {
            // When deserialization yields null, a fresh RewardsSaveData with Day 0, LastUnlockTime
            // 0 and no rewards is used.
            _saveData = SerializeToString.JsonDeserializeFromString<RewardsSaveData>(SecurePlayerPrefs.GetString("DailyRewardsUI", string.Empty)) ?? new RewardsSaveData();
        }

        public void Save()
        {
            SecurePlayerPrefs.SetString("DailyRewardsUI", SerializeToString.JsonSerializeToString(_saveData));
            _needsASave = false;
        }

        protected void OnCollectButtonClick(int index)
        {
            GeneratedRewardSaveData generatedReward = _saveData.GenerateRewards[index];
            DailyRewardCollectButton collectButton = _collectButtons[index];
            RewardBase reward = DailyRewardsData.GetReward(generatedReward);

            // Clicks on a button that is not UnLocked change nothing.
            if (generatedReward.State == RewardState.UnLocked)
            {
                _needsASave = true;
                _effectWaitButton = index;

                // The first icon's world position is passed to ClaimReward, so Icons must not be
                // empty; the callback clears _effectWaitButton before UpdateUI so this button is
                // redrawn.
                DailyRewardsData.ClaimReward(generatedReward, collectButton.Icons[0].GetComponent<RectTransform>().position, () =>
                {
                    _effectWaitButton = -1;
                    collectButton.Setstate(RewardState.Collected);
                    UpdateUI();
                    TryToCloseWindow();
                });
				Debug.LogWarning("Disabled Firebase.analytics");
				// The event name combines the batch's Day and the reward's name.
				WelbeVel.Analytics.AnalyticsManager.CreateEvent("DailyLogin_Day_" + _saveData.Day + "_ItemName_" + reward.GetName(generatedReward), string.Empty);
			}
        }

        protected void TryToCloseWindow()
        {
            if (!CloseWindowAfterClaim)
            {
                return;
            }

            // Despite its name, this ends true when no reward is UnLocked, even if Locked ones
            // remain.
            bool allRewardsCollected = true;
            for (int i = 0; i < _saveData.GenerateRewards.Length; i++)
            {
                if (_saveData.GenerateRewards[i].State == RewardState.UnLocked)
                {
                    allRewardsCollected = false;
                }
            }

            if (allRewardsCollected)
            {
                // Closes after 1.5 s of unscaled time; OnDisable kills this call.
                _closeWindow = DOVirtual.DelayedCall(1.5f, () =>
                 {
                     MenuManager.Instance.CloseMenu(DailyRewardMenuName);
                 }).SetUpdate(true);
            }
        }
    }
}
