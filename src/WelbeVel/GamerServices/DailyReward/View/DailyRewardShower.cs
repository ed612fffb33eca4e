/*
 * Awake activates the mediator's GameObject so that the mediator builds its model, and Start hides
 * it again. One second later, AwakePanel opens RewardMenu only when at least one whole day has
 * passed between the last reward time and SecureTime, and some day from 0 to MaxDays - 1 is still
 * unclaimed.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Garage;
using WelbeVel.Serialize;
using WelbeVel.UI;
using WelbeVel.GamerServices.DailyReward.Model;

namespace WelbeVel.GamerServices.DailyReward.View
{
	public class DailyRewardShower : MonoBehaviour
	{
		[MenuName]
		public string RewardMenu;

		public DailyRewardMediator DWM;

		void Awake()
		{
			DWM.gameObject.SetActive(true);
			Invoke("AwakePanel", 1);
		}

		void Start()
		{
			DWM.gameObject.SetActive(false);
		}

		bool CheckDays()
		{

			for (int i = 0; i < DWM.model.MaxDays; i++)
			{
				if (!DWM.model.RewardClaimed(i))
				{
					return false;
				}
			}

			return true;
		}

		void AwakePanel()
		{
			bool allRewardClaimed = CheckDays();
			// dateSpan.Days counts whole days only, so a gap of 23 hours gives 0 and the menu
			// stays closed.
			var dateSpan = (DWM.model.SecureTime - DWM.model.LastRewardedTime);
			if (dateSpan.Days > 0 && !allRewardClaimed)
			{
				MenuManager.Instance.OpenMenu(RewardMenu);

			}
		}
	}
}
