// Stand-in for the Heyzap ads SDK (Heyzap): a network that shows nothing; a fetched ad stays available, and showing one reports it shown, watched and closed to the display listener.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;
        static bool logs, thirdPartyLogs, paused;
        static readonly Queue<Action> held = new Queue<Action>();

        public static void Start(string publisher_id, int options) => Debug.Log("[Heyzap] started for publisher " + publisher_id + " (options " + options + ")");

        public static void ShowMediationTestSuite() => Debug.Log("[Heyzap] mediation test suite: no ad networks in this build");

        public static void ShowDebugLogs() => logs = true;

        public static void HideDebugLogs() => logs = false;

        public static void ShowThirdPartyDebugLogs() => thirdPartyLogs = true;

        public static void HideThirdPartyDebugLogs() => thirdPartyLogs = false;

        // While paused, display callbacks wait and are delivered in order on resume.
        public static void PauseExpensiveWork() => paused = true;

        public static void ResumeExpensiveWork()
        {
            paused = false;
            while (held.Count > 0) held.Dequeue()();
        }

        internal static void Report(Action<string, string> listener, string kind, string state, string tag)
        {
            if (logs) Debug.Log("[Heyzap] " + kind + " " + state + " (" + tag + ")");
            if (thirdPartyLogs) Debug.Log("[Heyzap] network: none (stand-in) for " + kind + " " + state);
            if (listener == null) return;
            if (paused) held.Enqueue(() => listener(state, tag));
            else listener(state, tag);
        }
    }

    public class HZShowOptions
    {
        public string Tag = AdUnit.DefaultTag;
    }

    public class HZIncentivizedShowOptions : HZShowOptions
    {
    }

    public class HZBannerShowOptions : HZShowOptions
    {
        public const string POSITION_TOP = "top";
        public const string POSITION_BOTTOM = "bottom";
        public enum AdMobSize { MEDIUM_RECTANGLE }
        public enum FacebookSize { BANNER_HEIGHT_50 }

        public string Position = POSITION_BOTTOM;
        public AdMobSize SelectedAdMobSize;
        public FacebookSize SelectedFacebookSize;
    }

    sealed class AdUnit
    {
        internal const string DefaultTag = "default";
        readonly string kind;
        readonly bool rewarded;
        readonly HashSet<string> fetched = new HashSet<string>();
        internal Action<string, string> listener;

        internal AdUnit(string kind, bool rewarded)
        {
            this.kind = kind;
            this.rewarded = rewarded;
        }

        /// <summary>
        /// In Heyzap a fetch finishes later and can report "fetch_failed"; here every fetch
        /// succeeds and reports "available" to the listener before Fetch returns.
        /// </summary>
        internal void Fetch(string tag)
        {
            fetched.Add(tag);
            HeyzapAds.Report(listener, kind, "available", tag);
        }

        internal bool IsAvailable(string tag) => fetched.Contains(tag);

        internal void Show(string tag)
        {
            if (!IsAvailable(tag))
            {
                HeyzapAds.Report(listener, kind, "failed", tag);
                return;
            }
            HeyzapAds.Report(listener, kind, "show", tag);
            // Heyzap reports "incentivized_result_incomplete" when a rewarded ad is not watched to
            // the end, but this stub always reports it complete.
            if (rewarded) HeyzapAds.Report(listener, kind, "incentivized_result_complete", tag);
            HeyzapAds.Report(listener, kind, "hide", tag);
        }
    }

    public static class HZInterstitialAd
    {
        static readonly AdUnit unit = new AdUnit("interstitial", false);

        public static void SetDisplayListener(Action<string, string> listener) => unit.listener = listener;
        public static void Fetch() => unit.Fetch(AdUnit.DefaultTag);
        public static void Fetch(string tag) => unit.Fetch(tag);
        public static bool IsAvailable() => unit.IsAvailable(AdUnit.DefaultTag);
        public static bool IsAvailable(string tag) => unit.IsAvailable(tag);
        public static void Show() => unit.Show(AdUnit.DefaultTag);
        public static void ShowWithOptions(HZShowOptions options) => unit.Show(options?.Tag ?? AdUnit.DefaultTag);
    }

    public static class HZIncentivizedAd
    {
        static readonly AdUnit unit = new AdUnit("incentivized", true);

        public static void SetDisplayListener(Action<string, string> listener) => unit.listener = listener;
        public static void Fetch() => unit.Fetch(AdUnit.DefaultTag);
        public static void Fetch(string tag) => unit.Fetch(tag);
        public static bool IsAvailable() => unit.IsAvailable(AdUnit.DefaultTag);
        public static bool IsAvailable(string tag) => unit.IsAvailable(tag);
        public static void Show() => unit.Show(AdUnit.DefaultTag);
        public static void ShowWithOptions(HZIncentivizedShowOptions options) => unit.Show(options?.Tag ?? AdUnit.DefaultTag);
    }

    public static class HZBannerAd
    {
        static Action<string, string> listener;
        static string shownTag;

        public static void SetDisplayListener(Action<string, string> displayListener) => listener = displayListener;

        public static void ShowWithOptions(HZBannerShowOptions options)
        {
            shownTag = options.Tag;
            HeyzapAds.Report(listener, "banner at " + options.Position, "loaded", shownTag);
        }

        public static void Hide()
        {
            if (shownTag != null) Debug.Log("[Heyzap] banner hidden (" + shownTag + ")");
            shownTag = null;
        }

        public static void Destroy()
        {
            Hide();
            Debug.Log("[Heyzap] banner destroyed");
        }
    }
}
