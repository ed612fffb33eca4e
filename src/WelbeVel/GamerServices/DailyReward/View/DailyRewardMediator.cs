/*
 * Builds and connects the daily-reward parts in Awake. It creates a controller, model and service,
 * and takes the view from an IDailyRewardView component on the same GameObject. MaxDays comes from
 * the number of Rewards entries, and storage uses player prefs. The model is initialised before
 * the controller, which receives the same day count and the two reset flags. OnEnable and
 * OnDisable add and remove the controller's result handlers and the view's subscription to the
 * static OnRewardClaimed event.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.UI;
using WelbeVel.GamerServices.DailyReward.Controller;
using WelbeVel.GamerServices.DailyReward.Model;
using WelbeVel.GamerServices.DailyReward.Service;
using WelbeVel.Utility;
using WelbeVel.Ads;

namespace WelbeVel.GamerServices.DailyReward.View
{
	public class DailyRewardMediator : MonoBehaviour
	{
		private IDailyRewardController controller;
		internal IDailyRewardModel model;
		private IDailyRewardView view;
		private IDailyRewardService service;
		private ILoadSave LoadSave;
		public bool ResetAfterAbscence;
		public bool ResetAfterMaxDays;
		public RewardModel[] Rewards;

		protected virtual void Awake()
		{
			// MVC+S
			controller = new DailyRewardController();
			model = new DailyRewardModel();
			// Needs an IDailyRewardView on this GameObject; without one, view is null and the
			// assignments below throw.
			view = GetComponent<IDailyRewardView>();
			service = new DailyRewardService();
			// Settings
			model.MaxDays = Rewards.Length;
			controller.Model = model;
			controller.View = view;
			controller.Service = service;
			view.Model = model;
			view.SetRewards(Rewards);
			service.LoadSave = new PlayerPrefsLoadSave();
			// Start logic
			model.Init();
			controller.Init(Rewards.Length, ResetAfterAbscence, ResetAfterMaxDays);
		}

		protected virtual void OnEnable()
		{
			if (controller != null)
			{
				controller.OnRewarded += controller_OnRewarded;
				controller.OnRewardedResult += controller_OnRewardedResult;
				// OnRewardClaimed is static, so the view stays subscribed across instances until
				// OnDisable removes it.
				DailyRewardModel.OnRewardClaimed += view.UpdateView;
			}
		}

		protected virtual void OnDisable()
		{
			if (controller != null)
			{
				controller.OnRewardedResult -= controller_OnRewardedResult;
				controller.OnRewarded -= controller_OnRewarded;
				DailyRewardModel.OnRewardClaimed -= view.UpdateView;
			}

			int unclaimedDays = 0;
			// Counts the days before the current day whose reward has not been claimed.
			for (int day = 0; day < model.CurrentDay; day++)
			{
				if (!model.RewardClaimed(day))
					unclaimedDays++;
			}

        }

		//If the reward has been Claimed
		private void controller_OnRewarded(int day)
		{
		}


		//When we Check the Reward from server
		private void controller_OnRewardedResult(bool result)
		{
		}
	}
}
