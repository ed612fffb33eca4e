/*
 * Tests the oil rig mission pack: buying it with gold, playing its five missions in order on their
 * own campaign scene, a pillar's wreck, and how difficulty is derived. Progress is checked in the
 * pack's own saved keys, which leave the main campaign's keys untouched. PlayFirst opens the first
 * pack mission from the main menu on fresh prefs, with an optional setup step run before the
 * mission loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using WelbeVel.Serialize;
using Xunit;

namespace Tests
{
    public class OilRigTests
    {
        static string Screen()
        {
            // Carriage returns are stripped so "[Button]\n" checks match on any line ending.
            return GameRun.Type("screen").Replace("\r", "");
        }

        static void PlayFirst(System.Action setUp = null)
        {
            GameRun.Start(GameRun.NewPrefsPath());
            GameRun.ShowMainMenu();
            PlayerPrefs.SetInt("OilRigMission_Unlocked", 1);
            // Runs after the pack is unlocked but before the mission is clicked, so saved stats or
            // difficulty set here take effect in the mission.
            if (setUp != null)
                setUp();
            EndlessTests.Click("Play", "OilrigMission1");
        }

        [Fact]
        public void UnlockedByGoldTheMissionsPlayInOrderAndSaveInThePacksKeys()
        {
            GameRun.Start(GameRun.NewPrefsPath());
            GameRun.ShowMainMenu();
            Account.Instance.HardCurrency = 30;
            EndlessTests.Click("Play");
            Assert.Contains("Canvas/Missions/OilRigMissions/OilrigMission1: [Button] (disabled)", Screen());
            // Buying the pack for gold spends all 30 and enables only the first mission.
            EndlessTests.Click("Canvas/Missions/OilRig", "OilRigPack/BuyGold");
            Assert.Equal(0, Account.Instance.HardCurrency);
            string screen = Screen();
            Assert.Contains("OilRigMissions/OilrigMission1: [Button]\n", screen);
            Assert.Contains("OilRigMissions/OilrigMission2: [Button] (disabled)", screen);

            EndlessTests.Click("OilrigMission1");
            // Each mission loads with the pack's campaign scene and is a DLCMission. Skipping
            // mission n saves n as the unlocked count, and Next after the fifth returns to the
            // menu.
            for (int mission = 1; mission <= 5; mission++)
            {
                Assert.True(SceneManager.GetSceneByName("Campaign6").isLoaded && SceneManager.GetSceneByName("OilrigMission" + mission).isLoaded);
                Assert.IsType<DLCMission>(Object.FindObjectOfType<Mission>());
                EndlessTests.Click("SkipMission");
                Assert.Equal(mission, SecurePlayerPrefs.GetInt("UnlockedLevelsDLC", 0));
                EndlessTests.Click("Victory/Next");
            }
            Assert.True(SceneManager.GetSceneByName("GUI").isLoaded);
            // The main campaign's completed level stays at its default and its completion key
            // stays 0. The pack keeps its own difficulties, stored as an XML list.
            Assert.Equal(1, SecurePlayerPrefs.GetInt("completedLevel", 1));
            Assert.Equal(0, PlayerPrefs.GetInt("Completed1Difficulty0"));
            Assert.Equal(new[] { 1, 1, 1, 1, 1 }, PlayerPrefs.GetString("DifficultyUnlockedDLC", "").XmlDeserializeFromString<System.Collections.Generic.List<int>>());
        }

        [Fact]
        public void APillarDestroyedShowsItsBurningWreck()
        {
            PlayFirst();
            Assert.False(EndlessTests.Shown("Pillar2Wreck"));
            GameObject.Find("Pillar2").GetComponent<Health>().TakeDamage(1000);
            Assert.False(EndlessTests.Shown("Pillar2"));
            GameObject wreck = GameObject.Find("Pillar2Wreck");
            Assert.True(wreck.activeInHierarchy && wreck.transform.Find("Fire").gameObject.activeSelf);
            // A 1000-point hit hides Pillar2 and shows its wreck with the fire active; the rig
            // then reports 600 damage taken.
            Assert.Equal(600, Object.FindObjectOfType<global::OilRig>().TookDamage());
        }

        [Fact]
        public void DifficultyIsTheMissionsTimesTheShipsAverageUpgradeLevel()
        {
            PlayFirst();
            // Default stats expect 1.3 / 4 = 0.325, checked to 3 decimals.
            Assert.Equal((0.3f + 0.2f + 0.3f + 0.5f) / 4, EventManager.RequestDifficulty(), 3);

            PlayFirst(() =>
            {
                EventManager.SetDifficulty(1);
                // Saves default stats with every upgrade at level 5 before the mission loads; with
                // difficulty 1 the test expects 1.5 × 2.5 / 4 = 0.9375.
                var stats = CharacterShip.CreateDefaultShipsStats(true);
                stats.Upgrades.ForEach(x => x.Level = 5);
                SecurePlayerPrefs.SetString("USSFletcher_Stats", stats.XmlSerializeToString());
            });
            Assert.Equal(1.5f * (0.6f + 0.5f + 0.6f + 0.8f) / 4, EventManager.RequestDifficulty(), 3);
        }

        [Fact]
        public void ReplayingAnEarlierMissionKeepsThePacksProgressAndMarksItsDifficultyDone()
        {
            string prefs = GameRun.NewPrefsPath();
            GameRun.Start(prefs);
            // Two unlocked pack levels enable missions 1 to 3 but not 4.
            SecurePlayerPrefs.SetInt("UnlockedLevelsDLC", 2);
            GameRun.Quit();
            GameRun.Start(prefs);
            GameRun.ShowMainMenu();
            PlayerPrefs.SetInt("OilRigMission_Unlocked", 1);
            EndlessTests.Click("Play");
            string screen = Screen();
            Assert.Contains("OilrigMission3: [Button]\n", screen);
            Assert.Contains("OilrigMission4: [Button] (disabled)", screen);

            // Replaying mission 1 keeps the unlocked count at 2 and marks only level 1 on
            // difficulty 0 as completed.
            EndlessTests.Click("OilrigMission1", "SkipMission");
            Assert.Equal(2, SecurePlayerPrefs.GetInt("UnlockedLevelsDLC", 0));
            Assert.True(LevelManager.IsLevelCompleted(1, 0));
            Assert.False(LevelManager.IsLevelCompleted(1, 1) || LevelManager.IsLevelCompleted(2, 0));
        }
    }
}
