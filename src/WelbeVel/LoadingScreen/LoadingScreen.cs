using UnityEngine;

namespace WelbeVel.LoadingScreen
{
    /// <summary>
    /// The screen shown over scene loads. While it shows, Progress (0..1) climbs towards 0.9;
    /// LoadFake fills it up over FakeLoadTime, with an interstitial ad if asked, and then hides the
    /// screen.
    /// </summary>
    public class LoadingScreen : Singleton<LoadingScreen>
    {
        public GameObject Panel;
        public float FakeLoadTime = 1f;

        public float Progress { get; protected set; }

        protected bool _fakeLoading;

        public void ShowLoadingScreen()
        {
            _fakeLoading = false;
            Progress = 0f;
            Panel.SetActive(true);
        }

        public void HideLoadingScreen()
        {
            _fakeLoading = false;
            Progress = 1f;
            Panel.SetActive(false);
        }

        public void LoadFake(bool showAd)
        {
            Panel.SetActive(true);
            _fakeLoading = true;

            if (showAd && HeyzapHandler.Instance != null)
                HeyzapHandler.Instance.ShowInterstitialAd();
        }

        void Update()
        {
            if (!Panel.activeSelf)
                return;

            // Unscaled, so a paused game still finishes loading.
            Progress = Mathf.MoveTowards(Progress, _fakeLoading ? 1f : 0.9f, Time.unscaledDeltaTime / FakeLoadTime);
            if (_fakeLoading && Progress >= 1f)
                HideLoadingScreen();
        }
    }
}
