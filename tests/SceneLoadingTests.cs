/*
 * Checks scene loading: starting a mission replaces the menu with the campaign, shared and mission
 * scenes, and loading the menu returns to the menu scene alone. The account and level manager
 * objects outlive these loads and stay single instances. An interstitial ad is shown on a load
 * only while the account allows ads. Tests count events through handlers, removing a static one in
 * finally.
 */
using System;
using Example;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using WelbeVel.UI;
using Xunit;

namespace Tests
{
    public class SceneLoadingTests
    {
        static bool Loaded(string scene)
        {
            return SceneManager.GetSceneByName(scene).isLoaded;
        }

        [Fact]
        public void MissionLoadReplacesTheMenuAndLoadMenuBringsItBack()
        {
            GameRun.Start(GameRun.NewPrefsPath());
            Account account = Account.Instance;
            int done = 0;
            Action onDone = () => { done++; };
            // The done handler is static, so it is removed in finally to keep the count from
            // leaking into other tests.
            LoadInScenes.OnDoneHandler += onDone;
            try
            {
                LoadInScenes.Instance.StartScenes();
                Scenes.WaitForLoading();

                Assert.Equal(1, done);
                Assert.False(Loaded("GUI"));
                foreach (string scene in new[] { "Campaign1", "Essentials", "VictoryAnimation", "DefeatAnimation", "Mission1" })
                    Assert.True(Loaded(scene), scene);
                // The same account instance survives the scene swap.
                Assert.Same(account, Account.Instance);

                EventManager.LoadMenu();
                Scenes.WaitForLoading();

                Assert.Equal(2, done);
                Assert.Equal(1, SceneManager.sceneCount);
                Assert.True(Loaded("GUI"));
                // Unity's bool conversion is false for a destroyed object, so this checks the
                // account still exists after the menu load.
                Assert.True(account);
                Assert.Same(account, Account.Instance);
            }
            finally
            {
                LoadInScenes.OnDoneHandler -= onDone;
            }
        }

        [Fact]
        public void ALoadShowsTheInterstitialAdWhileAdsAreAllowed()
        {
            GameRun.Start(GameRun.NewPrefsPath());
            int shown = 0;
            HeyzapHandler.Instance.OnInterstitialAdShow += tag => { shown++; };
            // An ad is preloaded so the next load has one to show; after ads are turned off, a
            // menu load shows none.
            HeyzapHandler.Instance.PreloadInterstitialAd();
            LoadInScenes.Instance.StartScenes();
            Scenes.WaitForLoading();
            Assert.Equal(1, shown);

            Account.Instance.CanShowAd = false;
            EventManager.LoadMenu();
            Scenes.WaitForLoading();
            Assert.Equal(1, shown);
        }

        [Fact]
        public void SingleReplacesAdditiveAddsAndCrossSceneObjectsStayAlone()
        {
            GameRun.Start(GameRun.NewPrefsPath());
            Account account = Account.Instance;
            LevelManager levelManager = LevelManager.Instance;

            // Without the additive flag the load replaces the menu, so the menu manager is gone.
            SceneLoader.Instance.LoadScenes(new[] { "Campaign1", "Mission1" });
            Engine.Frame();
            Assert.False(Loaded("GUI"));
            Assert.False(MenuManager.Instance);
            Assert.True(Loaded("Campaign1") && Loaded("Mission1"));

            // With the flag the Start scene is added beside Campaign1, and the account and level
            // manager remain the same single objects.
            SceneLoader.Instance.LoadScenes(new[] { "Start" }, true);
            Engine.Frame();
            Assert.True(Loaded("Campaign1") && Loaded("Start"));
            Assert.Same(account, Account.Instance);
            Assert.Same(levelManager, LevelManager.Instance);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<Account>());
            Assert.Single(UnityEngine.Object.FindObjectsOfType<LevelManager>());
            Assert.True(levelManager);
        }
    }
}
