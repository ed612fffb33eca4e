/*
 * Builds and runs the gem mine reward row. It loads the saved set of generated rewards, spawns one
 * collect button per slot with arrow objects between them, and refreshes every slot whenever the
 * collected-gem count changes. Each refresh unlocks the slots that the gem total allows, replaces
 * the whole set once every slot is collected, saves, and then pushes each slot's data into its
 * button. A tap on an unlocked slot schedules the claim after a delay and keeps that slot from
 * being redrawn until the claim's callback runs. Init, called from Awake, supplies the loaded data
 * and buttons that OnEnable's first refresh needs.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.IAP.UI;
using WelbeVel.Serialize;
using WelbeVel.TimeTools;
using WelbeVel.UI;
using WelbeVel;
using WelbeVel.Hub;

namespace WelbeVel.GemMine
{
    public class GemMineRewards : MonoBehaviour
    {
        [Header("GemMine Rewards")]
        public GemMineRewardsData GemMineRewardsData;
        public GemMineCollectButton CollectButtonPrefab;
        public GameObject CollectArrows;
        public Transform SpawnParent;

        [Header("IAP")]
        [IAPProductsName]
        public string ProductId;

        protected IAP.Products.IAPProduct _product;

        [Header("Buttons")]
        public UIButton VideoAdButton;

        /// <summary>
        /// One button per slot, indexed the same as _saveData.GenerateRewards.
        /// </summary>
        protected GemMineCollectButton[] _collectButtons;
        protected GemMineRewardsSaveData _saveData;
        /// <summary>
        /// Set when a fresh reward set is generated; SetButtons plays the glow on every drawn
        /// button once and then clears it.
        /// </summary>
        protected bool _showNewRewardsFx;
        [Space]
        public int MaxSpawn = 4;
        /// <summary>
        /// Index of the slot whose claim is pending, or -1 when none; SetButtons skips it and
        /// OnCollectButtonClick refuses a second tap on it.
        /// </summary>
        protected int _effectWaitButton = -1;


        #region Buttons
        /// <summary>
        /// Interleaves buttons and arrows. With MaxSpawn 4 the loop runs 7 times, placing buttons
        /// at steps 0, 2, 4 and 6 and arrows at 1, 3 and 5, so arrows sit only between buttons.
        /// </summary>
        protected virtual void CreateButtons()
        {
            _collectButtons = new GemMineCollectButton[MaxSpawn];
            int collectButtonIndex = 0;
            for (int i = 0; i < (MaxSpawn * 2) - 1; i++)
            {
                if (i % 2 == 0)
                {
                    _collectButtons[collectButtonIndex] = Instantiate(CollectButtonPrefab, SpawnParent);
                    _collectButtons[collectButtonIndex].ButtonIndex = collectButtonIndex;

                    // Copied into a local so each lambda keeps its own index instead of the
                    // counter's final value.
                    int buttonIndex = collectButtonIndex;
                    _collectButtons[collectButtonIndex].OnClick += () => OnCollectButtonClick(buttonIndex);
                    collectButtonIndex++;
                }
                else
                {
                    Instantiate(CollectArrows, SpawnParent);
                }
            }
        }
        #endregion

        #region Fucntions
        private void Awake()
        {
            Init();
        }

        protected void OnEnable()
        {
            GemMineCollectedGems.OnCollectedGemsUpdate += MenuUpdate;
            MenuUpdate();
        }

        protected void OnDisable()
        {
            GemMineCollectedGems.OnCollectedGemsUpdate -= MenuUpdate;
        }

        protected void Init()
        {
            Load();

            CreateButtons();

            _product = IAP.IAPManager.Instance.GetProduct(ProductId);

            if (VideoAdButton != null)
            {
                VideoAdButton.onClick.AddListener(OnVideoAdButtonClick);
            }
        }

        protected void MenuUpdate()
        {
            CheckRewardsState();
            SetButtons();
        }

        /// <summary>
        /// A set is generated on first run when none was saved, using the collected-reward count as
        /// the starting day.
        /// </summary>
        protected void CheckRewardsState()
        {
            if (_saveData.GenerateRewards == null)
            {
                _saveData.GenerateRewards
                    = GemMineRewardsData.GenerateRewards(GemMineCollectedGems.CollectedRewards, MaxSpawn);
            }

            // An empty set also counts as all claimed.
            bool claimedAll = true;
            for (int i = 0; i < _saveData.GenerateRewards.Length; i++)
            {
                if (_saveData.GenerateRewards[i].State != RewardState.Collected)
                {
                    claimedAll = false;
                }
                // Only slots not yet collected can be moved to UnLocked, and CanUnlock decides per
                // index.
                if (_saveData.GenerateRewards[i].State != RewardState.Collected && GemMineCollectedGems.CanUnlock(i))
                {
                    _saveData.GenerateRewards[i].State = RewardState.UnLocked;
                }
            }

            //Generate new rewards if claimed all
            if (claimedAll)
            {
                _saveData.GenerateRewards =
                    GemMineRewardsData.GenerateRewards(GemMineCollectedGems.CollectedRewards, MaxSpawn);
                _showNewRewardsFx = true;

                // Once every slot is claimed, the set is replaced and the gem total is reduced by
                // the requirement of the last slot.
                GemMineCollectedGems.SubtractCollectedGem(GemMineCollectedGems.GetRequiredGems(MaxSpawn - 1));
            }

            Save();
        }

        protected void SetButtons()
        {
            // Counts the not-yet-collected slots seen so far to stagger the delays: states
            // Collected, Unlocked, Locked give delays of 0, 0 and 0.8 seconds.
            int unlockIndex = 0;
            for (int i = 0; i < _collectButtons.Length; i++)
            {
                // The pending slot keeps its current look until the claim callback clears
                // _effectWaitButton and refreshes.
                if (_effectWaitButton == i) continue;

                GeneratedRewardSaveData generatedRewardSaveData = _saveData.GenerateRewards[i];
                GemMineRewardBase reward = GemMineRewardsData.GetReward(generatedRewardSaveData);

                GemMineCollectButton collectButton = _collectButtons[i];

                collectButton.UnlockDelay = unlockIndex * 0.8f;

                collectButton.SetGemAmount(GemMineCollectedGems.GetRequiredGems(i));

                collectButton.SetGoldAmount(generatedRewardSaveData.GoldAmount);

                collectButton.SetIcon(reward.GetIcon(generatedRewardSaveData));

                collectButton.SetItemAmountText(reward.GetItemAmount(generatedRewardSaveData));

                collectButton.SetName(reward.GetName(generatedRewardSaveData));

                collectButton.Setstate(generatedRewardSaveData.State);

                if (_showNewRewardsFx)
                {
                    collectButton.PlayGlowEffect();
                }

                if (generatedRewardSaveData.State != RewardState.Collected)
                {
                    unlockIndex++;
                }

            }
            _showNewRewardsFx = false;
        }
        #endregion


        protected void Load()
        {
            // A null deserialize result is replaced by an empty save, whose null reward set
            // CheckRewardsState then fills.
            _saveData = SecurePlayerPrefs.GetString("GemMineRewards", string.Empty)
                .XmlDeserializeFromString<GemMineRewardsSaveData>() ?? new GemMineRewardsSaveData();
        }

        protected void Save()
        {
            SecurePlayerPrefs.SetString("GemMineRewards", _saveData.XmlSerializeToString());
        }

        protected void OnCollectButtonClick(int index)
        {
            GeneratedRewardSaveData rewardSaveData = _saveData.GenerateRewards[index];
            GemMineCollectButton collectButton = _collectButtons[index];

            // The claim waits 0.6s on unscaled time so the button glow can show first. The
            // collected-reward count goes up immediately; a second tap while the claim is
            // pending is ignored.
            if (rewardSaveData.State == RewardState.UnLocked && _effectWaitButton != index)
            {
                DOVirtual.DelayedCall(0.6f, () =>
                {
                    GemMineRewardsData.ClaimReward(rewardSaveData,
                        collectButton.transform.position, () =>
                        {
                            _effectWaitButton = -1;
                            MenuUpdate();
                        }
                    );
                }).SetUpdate(true);
                // Set right after scheduling; the delayed claim runs later, so the guard is in
                // place before it can fire.
                _effectWaitButton = index;
                GemMineCollectedGems.AddCollectedReward(1);
            }
        }

        protected void OnVideoAdButtonClick()
        {
        }


        [Serializable]
        public class GemMineRewardsSaveData
        {
            public GeneratedRewardSaveData[] GenerateRewards;
        }
    }
}
