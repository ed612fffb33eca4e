/*
 * Awake finds a DailyRewardsUI if none is assigned and asks it whether a reward is unlocked. The
 * first time that is true, it sets the static flag and schedules the menu to open through
 * MenuManager. Reset undoes this: it cancels a pending open, clears the flag and closes the menu.
 */
using DG.Tweening;
using UnityEngine;
using WelbeVel.UI;


namespace WelbeVel.DailyReward
{
    /// <summary>
    /// Opens the daily reward menu once per app session, DelayTime seconds after load, when a
    /// reward is waiting to be claimed.
    /// </summary>
    public class DailyRewardInitialize : MonoBehaviour
    {

        public DailyRewardsUI DailyRewardsUI;       
        public float DelayTime = 1f;
        /// <summary>
        /// Static, so it is shared by every instance; once set, later Awake calls in the same run
        /// no longer open the menu until Reset clears it.
        /// </summary>
        public static bool _showOnlyOnes;

        protected Tween _openMenuDelay;        

        public virtual void Reset()
        {
            if (_openMenuDelay != null)
            {
                _openMenuDelay.Kill();
            }

            _showOnlyOnes = false;
            if (MenuManager.Instance != null && DailyRewardsUI != null)
            {
                MenuManager.Instance.CloseMenu(DailyRewardsUI.DailyRewardMenuName);
            }
        }

        protected virtual void Awake()
        {
            if (DailyRewardsUI == null)
            {
                DailyRewardsUI = FindObjectOfType<DailyRewardsUI>();
            }

            if (DailyRewardsUI == null)
            {
                return;
            }

            // CheckRewardsState may itself unlock a reward and save, so calling it here also
            // advances the saved progress.
            if (!_showOnlyOnes && DailyRewardsUI.CheckRewardsState())
            {
                _showOnlyOnes = true;

                // Opens after DelayTime seconds of unscaled time, so a paused timeScale does not
                // hold it back.
                _openMenuDelay = DOVirtual.DelayedCall(DelayTime, () =>
                {
                    if (MenuManager.Instance != null)
                    {
                        MenuManager.Instance.OpenMenu(DailyRewardsUI.DailyRewardMenuName, true, false);
                    }
                }).SetUpdate(true);

            }
        }
    }
}
