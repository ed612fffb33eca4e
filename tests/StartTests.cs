/*
 * Start-up tests that boot the whole game through GameRun with a fresh prefs file. The first test
 * checks that the loading panel is still visible when scene loading reports done and is hidden
 * afterwards. It also checks that the shared managers sit in the DontDestroyOnLoad scene, that the
 * GUI scene is loaded with the menu canvas on screen, and that quitting writes the prefs file. The
 * second test checks two ships and their factions in the database's list.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using WelbeVel.LoadingScreen;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void GameStartsIntoTheMenuBehindTheLoadingScreenAndQuitWritesThePrefs()
        {
            string prefs = GameRun.NewPrefsPath();
            bool shownWhenDone = false;
            // Records whether the loading panel was visible at the moment loading reported done.
            Action done = () => { shownWhenDone = LoadingScreen.Instance.Panel.activeSelf; };
            LoadInScenes.OnDoneHandler += done;
            // OnDoneHandler is static, so the handler is removed in finally even if start-up
            // throws, which keeps it out of later tests.
            try { GameRun.Start(prefs); }
            finally { LoadInScenes.OnDoneHandler -= done; }

            Assert.True(shownWhenDone);
            Assert.False(LoadingScreen.Instance.Panel.activeSelf);
            foreach (MonoBehaviour crossScene in new MonoBehaviour[] { Account.Instance, Database.Instance, LevelManager.Instance, LoadInScenes.Instance, LoadingScreen.Instance })
                Assert.Equal("DontDestroyOnLoad", crossScene.gameObject.scene.name);
            Assert.True(SceneManager.GetSceneByName("GUI").isLoaded);
            string screen = GameRun.Type("screen");
            Assert.Contains("Canvas/", screen);
            Assert.DoesNotContain("LoadingScreen/", screen);

            GameRun.Quit();
            Assert.True(File.Exists(prefs));
        }

        [Fact]
        public void DatabaseReadsTheShipList()
        {
            GameRun.Start(GameRun.NewPrefsPath());

            Assert.Contains(Database.Instance.Ships, x => x.ID == "USSGato" && x.FactionType == FactionType.Allies);
            Assert.Contains(Database.Instance.Ships, x => x.ID == "Hiryu" && x.FactionType == FactionType.Axis);
        }
    }
}
