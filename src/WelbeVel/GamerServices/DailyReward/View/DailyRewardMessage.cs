/*
 * Waits DelayedCall seconds, ignoring time scale, and then opens RewardMenu without its second
 * option if the reward for CurrentDay - 1 has not been claimed. Awake stores this instance in the
 * static Instance, so the most recently woken instance replaces any earlier one. SetRewards,
 * ShowAvailable and UpdateView have empty bodies.
 */
using WelbeVel.Analytics;
using UnityEngine;
using System;
using DG.Tweening;

using WelbeVel.GamerServices.DailyReward.Model;
using WelbeVel.UI;

namespace WelbeVel.GamerServices.DailyReward.View
{
	public class DailyRewardMessage : MonoBehaviour, IDailyRewardView
	{
		private IDailyRewardModel model;
		public static DailyRewardMessage Instance;
		public float DelayedCall = 2;

		[MenuName]
		public string RewardMenu;
		public IDailyRewardModel Model { get { return model; } set { model = value; } }
		public event Action<int> ClaimReward;

		void Start()
		{
			DOVirtual.DelayedCall(DelayedCall, OnMenuLoaded).SetUpdate(true);
		}

		void OnMenuLoaded()
		{
			if (!Model.RewardClaimed(model.CurrentDay - 1) && !Model.RewardClaimed(model.CurrentDay - 1))
			{
				MenuManager.Instance.OpenMenu(RewardMenu, false);
			}
		}


		public void SetRewards(RewardModel[] rewardModel)
		{
			
		}

		public void ShowAvailable()
		{
		}

		public void UpdateView()
		{
		}

		void Awake()
		{
			Instance = this;
		}

        
	}
}
