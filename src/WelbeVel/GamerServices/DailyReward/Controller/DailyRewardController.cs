/*
 * Runs the daily reward flow between a model, a view and a persistence service, which must all be
 * set through the properties before Init. Init copies the reset rules into the model and loads the
 * stored day and last reward time. If a reward is due, Init grants it at once and then shows it,
 * and later time checks repeat the view refresh. Granting advances the day, stores the day and the
 * current time, and raises OnRewarded with the new day, while OnRewardedResult reports the outcome
 * of each check.
 */
using System;
using UnityEngine;
using WelbeVel.GamerServices.DailyReward.Service;
using WelbeVel.GamerServices.DailyReward.View;
using WelbeVel.TimeTools;
using WelbeVel.GamerServices.DailyReward.Model;


namespace WelbeVel.GamerServices.DailyReward.Controller {
    public class DailyRewardController : IDailyRewardController {
        public event Action<bool> OnRewardedResult;
        public event Action<int> OnRewarded;

        private IDailyRewardModel model;
        private IDailyRewardView view;
        private IDailyRewardService service;
        private bool rewardAvailable;


        private bool DEBUG;


        private bool onlyOnce = true;

        public IDailyRewardModel Model { get { return model; } set { model = value; } }

        public IDailyRewardView View { get { return view; } set { view = value; } }

        public IDailyRewardService Service { get { return service; } set { service = value; } }

        public bool RewardAvailable { get { return rewardAvailable; } set { rewardAvailable = value; } }


        #region Public Interface

        public void Init(int maxDays, bool resetAfterAbscence, bool resetAfterMaxDays) {
            model.ResetAfterAbscence = resetAfterAbscence;
            model.ResetAfterMaxDays = resetAfterMaxDays;
            model.MaxDays = maxDays;

            Load();

            // CheckSecureTime stamps model.SecureTime with the local clock and always returns
            // true, so this block always runs.
            if (CheckSecureTime()) {
                rewardAvailable = CheckRewardResult();
                UpdateView();

                if (rewardAvailable) {
                    ShowAvailable();
                }
            }

            // The view's claim event goes straight to the model, so marking a card claimed does
            // not pass through the controller.
            view.ClaimReward += model.ClaimReward;
            // Every time check repeats the view refresh; ShowAvailable uses the rewardAvailable
            // value from Init, which is not recomputed here and is cleared once the reward is
            // granted.
            TimeEvents.OnCheckResult += OnTimeCheck;
        }

        private void OnTimeCheck(WelbeVel.TimeTools.HourCheckResult hourCheckResult) {
            if (CheckSecureTime()) {
                UpdateView();

                if (rewardAvailable) {
                    ShowAvailable();
                }
            }
        }

        public void CheckForReward() {
            // This runs the eligibility test again instead of reading rewardAvailable, so it also
            // works when called on its own.
            if (CheckRewardResult()) {
                onRewardedResult(true);
                SetRewarded();
            } else {
                onRewardedResult(false);
            }
        }

        public void Reset() {
            // The model's Reset also clears both reset flags, so Init has to run again before they
            // are used.
            model.Reset();
            Save();
        }

        public void UpdateView() {
            view.UpdateView();
        }

        #endregion

        #region Private Interface

        public void Load() {
            model.CurrentDay = service.LoadCurrentDay();
            model.LastRewardedTime = service.LoadLastRewardedDay();
        }

        public void Save() {
            service.SaveCurrentDay(model.CurrentDay);
            // The last reward time saved is model.SecureTime, the time of the latest check, not
            // LastRewardedTime.
            service.SaveLastRewardedDay(model.SecureTime);
        }

        private void ShowAvailable() {
            // The reward is granted before the view is told it is available, so the view sees the
            // advanced day.
            CheckForReward();
            view.ShowAvailable();
        }

        private bool CheckSecureTime() {
            model.SecureTime = DateTime.Now;
            return true;
        }

        private void SetRewarded() {
            // After the last day, the next reward starts over at day one.
            if (model.ResetAfterMaxDays && model.CurrentDay >= model.MaxDays) {
                Reset();
            }

            // Example with MaxDays 7 and ResetAfterMaxDays on: CurrentDay 7 is reset to 0 and then
            // becomes 1. Without the flag it goes on to 8.
            model.CurrentDay++;

            onRewarded(model.CurrentDay);

            Save();
            rewardAvailable = false;
        }



        private void onRewarded(int day) {
            // The null check is needed because an event with no subscribers is null.
            if (OnRewarded != null) {
                OnRewarded(day);
            }
        }

        private void onRewardedResult(bool result) {
            if (OnRewardedResult != null) {
                OnRewardedResult(result);
            }
        }

        private bool CheckRewardResult() {
            if (DEBUG) {
                Debug.Log("DailyReward - @CheckForReward");
            }

            if (model.CurrentDay == 0) // First time! Start the daily reward
            {
                if (DEBUG) {
                    Debug.Log("RewardDay = 0 so return true.");
                }
                return true;
            } else if (model.CurrentDay > 0) {
                if (DEBUG) {
                    Debug.Log("RewardDay is above 0, so look futher.");
                }

                if (model.LastRewardedTime == DateTime.MinValue) // First Time we have to assesment the last reward
                {
                    if (DEBUG) {
                        Debug.Log("LastRewardedTime is DateTime.MinValue, so nothing changed. Return false for now!");
                    }
                    return false;
                } else if (model.LastRewardedTime != DateTime.MinValue) {
                    if (DEBUG) {
                        Debug.Log("LastRewardedTime is not DateTime.MinValue, so look futher.");
                    }

                    // TimeSpan.Days counts whole 24-hour spans, not calendar days. A reward at
                    // 20:00 and a check at 09:00 the next morning give 13 hours and Days 0, so no
                    // reward; at 21:00 that evening it is 25 hours and Days 1.
                    TimeSpan dif = model.SecureTime - model.LastRewardedTime;

                    UnityEngine.Debug.Log(dif.Days);
                    if (DEBUG) {
                        Debug.Log("ResetAfterAbsence is true, so check the difference between the two days: " + dif);
                    }

                    // Two or more full days since the last reward counts as absence: progress is
                    // reset and day one is granted again.
                    if (model.ResetAfterAbscence && dif.Days >= 2) {
                        if (DEBUG) {
                            Debug.Log("Difference is more then 2, so its more then 1 day! Reset progress and reward day one again.");
                        }
                        // After this Reset CurrentDay is 0, so the second check made by
                        // ShowAvailable returns true through the first-time branch, and the grant
                        // makes it day 1.
                        Reset();
                        return true;
                    } else if (dif.Days > 0) {
                        if (DEBUG) {
                            Debug.Log("Difference is less then 2, so its whithin 1 day!");
                        }
                        return true;
                    }
                }
            }
            if (DEBUG) {
                Debug.Log("Don't qualify for a reward!");
            }
            return false;
        }
        #endregion
    }
}
