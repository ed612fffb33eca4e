/*
 * Ini takes the sibling handler, initialises it and listens for completed videos. ShowRewardVideo
 * stores the callback and shows the video; when none is ready it only preloads and drops the
 * callback. On completion the callback is taken, cleared, the next video is preloaded and the
 * reward runs.
 */
using System;
using UnityEngine;

namespace WelbeVel.Ads
{
    // Plays rewarded videos through the Heyzap handler beside it; the reward is given only for a
    // video watched to the end.
    [RequireComponent(typeof(HeyzapHandler))]
    public class VideoAdHandler : Singleton<VideoAdHandler>
    {
        protected HeyzapHandler heyzap;
        protected Action onReward;

        protected override void Ini()
        {
            heyzap = GetComponent<HeyzapHandler>();
            heyzap.Init();
            heyzap.OnRewardedVideoAdResultComplete += OnVideoWatched;
        }

        public void ShowRewardVideo(Action onReward)
        {
            if (!heyzap.IsRewardedVideoAvailable())
            {
                Debug.Log("No rewarded video available yet");
                heyzap.PreloadRewardedVideoAd();
                return;
            }

            // Stored before showing so the completion handler finds it.
            this.onReward = onReward;
            heyzap.ShowRewardedVideoAds();
        }

        protected void OnVideoWatched(string tag)
        {
            Action reward = onReward;
            // Cleared before running, so a second completion cannot pay the same reward again.
            onReward = null;
            heyzap.PreloadRewardedVideoAd();
            if (reward != null)
                reward();
        }
    }
}
