/*
 * Fills the daily cards from the reward list, claims and pays out a reward when a card is clicked,
 * and sets each card's state from the model. OnClick marks the day claimed in the model and then
 * pays the reward by type: soft currency, hard currency or a ship unlock. FreeShip1 stores the
 * unlocked ship's stats and then, if the shop exists, refreshes its entry.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using WelbeVel.UI;
using WelbeVel.Garage;
using WelbeVel.GamerServices.DailyReward.Model;

namespace WelbeVel.GamerServices.DailyReward.View
{
	public class DailyRewardUI : MonoBehaviour, IDailyRewardView
	{
		public DailyCard[] dailyCards;


		private IDailyRewardModel model;
		public IDailyRewardModel Model
		{
			get { return model; }
			set { model = value; }
		}

		public event Action<int> ClaimReward;

		public void SetRewards(RewardModel[] rewards)
		{
            // Assumes dailyCards has at least rewards.Length entries; a shorter array throws
            // IndexOutOfRange.
            for (int i = 0; i < rewards.Length; i++)
			{
                var reward = rewards[i];

				dailyCards[i].CardNumber = i + 1;
				dailyCards[i].Titel = reward.Name;
				dailyCards[i].Ammount = reward.Amount;
                dailyCards[i].SetPageText();
                // Copies the loop index so that each click handler keeps its own day number
                // instead of the shared loop variable.
                int tempInt = i;
				dailyCards[i].OnClick.AddListener(() => OnClick(tempInt, reward));
			}
		}
        public void OnClick(int index, RewardModel reward)
        {
            model.ClaimReward(index);

			// Reward types not listed here change nothing beyond the claim made above.
			switch (reward.RewardType)
			{
				case RewardType.Money:
                    Account.Instance.SoftCurrency += reward.Amount;
					break;
				case RewardType.Gold:
                    Account.Instance.HardCurrency += reward.Amount;
                    break;
				case RewardType.Ship1:
					FreeShip1(reward.ShipName);
					break;
			}

              
        }

        /// <summary>
        /// Unlocks the named ship by storing its saved stats (default stats when none are saved)
        /// with Unlocked set, then updates the shop list if it exists.
        /// </summary>
        public void FreeShip1(string ShipName)
        {
			ShipStats stats = WelbeVel.Serialize.SerializeToString.XmlDeserializeFromString<ShipStats>(SecurePlayerPrefs.GetString(ShipName + "_Stats", string.Empty)) ?? CharacterShip.CreateDefaultShipsStats(true);
			stats.Unlocked = true;
			string statsXml = WelbeVel.Serialize.SerializeToString.XmlSerializeToString(stats);
			SecurePlayerPrefs.SetString(ShipName + "_Stats", statsXml);
			ZPlayerPrefs.Save();

			GarageMenu itemSelect = (GarageMenu)ItemSelect<GaragePlayer>.GetInstance("Shop");
            if (itemSelect != null)
			{
				// The shop entry is matched by ShipID; if no entry matches, the shop list is left
				// unchanged.
				int shipIndex = itemSelect.Items.FindIndex((GaragePlayer x) => x.ShipID == ShipName);
				if (shipIndex != -1)
				{
					itemSelect.ItemPurchased(shipIndex);
					itemSelect.Items[shipIndex].ShipStatsChanged();
				}
			}

		}
        public void ShowAvailable()
        {
            UpdateView();
        }

        public void UpdateView()
        {
            for (int i = 0; i < dailyCards.Length; i++)
            {
                // Converts the 1-based CurrentDay to a card index. For example, with CurrentDay 3,
                // unclaimed cards 0 to 2 become Current and cards 3 and later become Locked.
                int currentday = model.CurrentDay - 1;

                if (dailyCards != null && dailyCards[i] != null)
                {
                    dailyCards[i].Model = Model;

                    // Claimed status is checked first, so a claimed card shows Unlocked even when
                    // its day has passed.
                    if (model.RewardClaimed(i))
                    {
                        dailyCards[i].SetButtonState(RewardState.Unlocked);
                    }else if(currentday >= i)
                    {
                        dailyCards[i].SetButtonState(RewardState.Current);
                    }
                    else
                    {
                        dailyCards[i].SetButtonState(RewardState.Locked);
                    }
                }
            }
        }
	}

}
