/*
 * Exercises mission flow end to end through GameRun, which starts the game on a prefs file, steps
 * frames and runs typed commands such as "click" and "screen". Play mirrors the menu by setting
 * difficulty, campaign and mission on EventManager before loading the scenes. The helpers then
 * move, damage or click objects and step frames so the game reacts before assertions read the
 * screen dump, the panels or saved progress. Tests that share a prefs path quit and start again to
 * carry progress between runs, and tests that hook static events remove their handler in finally.
 * Some tests build conditions by hand over scene objects to check them outside a running
 * objective.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class MissionsTests
    {
        /// <summary>
        /// Starts the game and loads a mission as the menu's buttons do.
        /// </summary>
        static Mission Play(int mission, int difficulty = 0, string prefs = null)
        {
            // A fresh prefs file is used unless the caller passes one, which lets a test seed
            // progress, quit, and then play on top of it.
            GameRun.Start(prefs ?? GameRun.NewPrefsPath());
            EventManager.SetDifficulty(difficulty);
            // Missions below 4 go to campaign index 0 and later ones to 1: mission 3 gives 0 and
            // mission 4 gives 1.
            EventManager.SetCampain(mission < 4 ? 0 : 1);
            EventManager.SetMission(mission);
            LoadInScenes.Instance.StartScenes();
            // Loading must finish before the frame step, or the Mission lookup below could find
            // nothing.
            Scenes.WaitForLoading();
            Engine.Frame();
            // Returns the Mission component of the freshly loaded mission scene, or null if none
            // was found.
            return Object.FindObjectOfType<Mission>();
        }

        static void Sink(string ship)
        {
            Sink(GameObject.Find(ship));
        }

        static void Sink(GameObject ship)
        {
            // One very large hit, then one frame so health, objectives and panels react before the
            // caller asserts.
            ship.GetComponent<Health>().TakeDamage(100000);
            Engine.Frame();
        }

        static void SailTo(string point)
        {
            // Teleports the player onto the named point instead of sailing, then steps two frames
            // before callers check the outcome.
            GameObject.FindGameObjectWithTag("Player").transform.position = GameObject.Find(point).transform.position;
            Engine.Frames(2);
        }

        /// <summary>
        /// Mission 2's other ships as a further group of targets, as the mission's groups gather them.
        /// </summary>
        static MissionDestructibles Escorts(int count)
        {
            // Take(count) picks the destroyer alone for 1 or both ships for 2, each looked up by
            // name, and gathers them into a group named "Escorts".
            return Missions.Group<MissionDestructibles>("Escorts", new[] { "enemy_ambush Destroyer", "enemy_ambush Cruiser" }.Take(count).Select(GameObject.Find).ToArray());
        }

        static void Arrive(Transform ship)
        {
            // Moves a ship onto the "Harbour" object and steps two frames, which the convoy tests
            // treat as arriving at the destination.
            ship.position = GameObject.Find("Harbour").transform.position;
            Engine.Frames(2);
        }

        static bool Shown(string panel)
        {
            var go = GameObject.Find(panel);
            // Find returns null for a missing or inactive object, so a hidden panel reads as not
            // shown.
            return go != null && go.activeInHierarchy;
        }

        static void Click(string path)
        {
            // A click can start a scene load (Next, Restart, Menu), so loading is awaited and one
            // frame stepped before returning.
            GameRun.Type("click " + path);
            Scenes.WaitForLoading();
            Engine.Frame();
        }

        /// <summary>
        /// The missions page (as Play opens it), over any popups of the start.
        /// </summary>
        static string OpenMissions(params string[] then)
        {
            // Opens the missions page directly, then runs the given commands and returns their
            // output, such as a "screen" dump.
            WelbeVel.UI.MenuManager.Instance.OpenMenu("Missions");
            return GameRun.Type(then);
        }

        [Fact]
        public void MenuLetsOnlyUnlockedChoicesBeMadeAndStartsTheChosenMission()
        {
            // With fresh prefs only the first mission, Easy and the first campaign are available,
            // and mission 4 is not listed at all.
            GameRun.Start(GameRun.NewPrefsPath());
            string screen = OpenMissions("screen");
            Assert.Contains("Canvas/Missions/Mission3: [Button] (disabled)", screen);
            Assert.Contains("Canvas/Missions/Normal: [Button] (disabled)", screen);
            Assert.Contains("Canvas/Missions/Campaign2: [Button] (disabled)", screen);
            Assert.DoesNotContain("Canvas/Missions/Mission4", screen);

            // Clicking the disabled Mission3 button must leave the menu loaded, while Mission1
            // loads its mission scene together with its campaign scene.
            Click("Mission3");
            Assert.True(SceneManager.GetSceneByName("GUI").isLoaded);
            Click("Mission1");
            Assert.True(SceneManager.GetSceneByName("Mission1").isLoaded && SceneManager.GetSceneByName("Campaign1").isLoaded);
            Assert.Equal(1, Object.FindObjectOfType<Mission>().GetMissionNumber);
        }

        [Fact]
        public void ObjectivesRunInOrderShowTheirProgressAndTheLastOneWinsTheMission()
        {
            // Mission 1 has two objectives: destroy one target, then reach the destination. The
            // first objective's target also gets a HUD marker.
            Mission mission = Play(1);
            string screen = GameRun.Type("screen");
            Assert.Contains("GameGUI/MissionObjectives/Title: Text \"Objectives 1/2\"", screen);
            Assert.Contains("Text \"Destroy targets: <color=orange>0/1</color>\"", screen);
            Assert.Contains("Hud/Markers/enemy_ambush Destroyer", screen);

            // Sinking the one target moves the objective index from 0 to 1 and the title to 2/2,
            // but does not win yet.
            Sink("enemy_ambush Destroyer");
            Assert.Equal(1, mission.CurrentObjectiveIndex);
            screen = GameRun.Type("screen");
            Assert.Contains("Objectives 2/2", screen);
            Assert.Contains("Text \"Reach the destination\"", screen);
            Assert.False(Shown("Victory"));

            SailTo("ConvoyCourse");
            Assert.True(Shown("Victory"));
            // Winning mission 1 unlocks a second level and records completion on difficulty 0,
            // while its unlocked difficulty stays 0 because it does not end a campaign.
            Assert.Equal(2, LevelManager.Instance.UnlockedLevels);
            Assert.Equal(1, PlayerPrefs.GetInt("Completed1Difficulty0"));
            Assert.Equal(0, LevelManager.Instance.GetDifficultyUnlocked(1));

            // Next must load mission 2 and unload mission 1's scene.
            Click("Victory/Next");
            Assert.Equal(2, Object.FindObjectOfType<Mission>().GetMissionNumber);
            Assert.False(SceneManager.GetSceneByName("Mission1").isLoaded);
        }

        [Fact]
        public void LastMissionOfACampaignUnlocksTheNextDifficultyAndNextGoesToTheNextCampaign()
        {
            string prefs = GameRun.NewPrefsPath();
            GameRun.Start(prefs);
            // Marks three levels as completed, then quits so the value is saved before Play
            // reopens the same prefs.
            SecurePlayerPrefs.SetInt("completedLevel", 3);
            GameRun.Quit();
            Play(3, 0, prefs);

            SailTo("Rendezvous");
            Assert.True(Shown("Victory"));
            // Winning mission 3 raises the unlocked levels to 4, and Next switches to campaign 2
            // with its first mission.
            Assert.Equal(4, LevelManager.Instance.UnlockedLevels);
            Click("Victory/Next");
            Assert.Equal(2, LoadInScenes.Instance.CurrentCampaign);
            Assert.True(SceneManager.GetSceneByName("Campaign2").isLoaded && SceneManager.GetSceneByName("Mission4").isLoaded);

            GameRun.Quit();
            GameRun.Start(prefs);
            // After a restart, missions 1 to 3 report difficulty 1 unlocked and mission 4 still
            // reports 0.
            Assert.Equal(new[] { 1, 1, 1, 0 }, new[] { 1, 2, 3, 4 }.Select(LevelManager.Instance.GetDifficultyUnlocked));
            string screen = OpenMissions("click Normal", "screen");
            // Carriage returns are removed so the match also works with Windows line endings, and
            // the "\n" right after [Button] shows there is no "(disabled)" suffix.
            Assert.Contains("Canvas/Missions/Mission3: [Button]\n", screen.Replace("\r", ""));
            Assert.Contains("Canvas/Missions/Normal/Selected", screen);

            // campaign 2 is not won on Easy yet: its highest unlocked difficulty is chosen
            screen = GameRun.Type("click Campaign2", "screen");
            Assert.Contains("Canvas/Missions/Easy/Selected", screen);
            Assert.Contains("Canvas/Missions/Mission4: [Button]\n", screen.Replace("\r", ""));
        }

        [Fact]
        public void ReplayingTheLastMissionOnALowerDifficultyKeepsTheUnlockedDifficulty()
        {
            string prefs = GameRun.NewPrefsPath();
            GameRun.Start(prefs);
            SecurePlayerPrefs.SetInt("completedLevel", 3);
            GameRun.Quit();
            // Wins mission 3 on difficulty 1 first, then again on 0, on the same prefs.
            Play(3, 1, prefs);
            SailTo("Rendezvous");
            GameRun.Quit();

            Play(3, 0, prefs);
            SailTo("Rendezvous");
            Assert.True(Shown("Victory"));
            // The lower replay leaves missions 1 to 3 at difficulty 2, so winning an easier run
            // never lowers the unlocked difficulty.
            Assert.Equal(new[] { 2, 2, 2 }, new[] { 1, 2, 3 }.Select(LevelManager.Instance.GetDifficultyUnlocked));
        }

        [Fact]
        public void AnEndedMissionIgnoresLaterFails()
        {
            int fails = 0;
            // Counts every raised mission fail; the handler is removed in finally so it does not
            // stay on the static event for later tests.
            MissionEvents.Event onFail = () => { fails++; };
            MissionEvents.OnMissionFail += onFail;
            try
            {
                Play(1);
                Sink("enemy_ambush Destroyer");
                SailTo("ConvoyCourse");
                Assert.True(Shown("Victory"));
                // After the victory, losing the player must neither show Defeat nor raise a fail.
                Sink(GameObject.FindGameObjectWithTag("Player"));
                Assert.False(Shown("Defeat"));
                Assert.Equal(0, fails);

                Play(1);
                // The player's loss fails the mission once, and the external fail that follows is
                // ignored, so the count reaches only 1.
                Sink(GameObject.FindGameObjectWithTag("Player"));
                MissionEvents.ExternalFailMission();
                Assert.Equal(1, fails);
            }
            finally
            {
                MissionEvents.OnMissionFail -= onFail;
            }
        }

        [Fact]
        public void LosingShowsTheDefeatScreenFromWhichRestartAndMenuWork()
        {
            Play(1);
            GameObject.FindGameObjectWithTag("Player").GetComponent<Health>().TakeDamage(100000);
            Engine.Frame();
            Assert.True(Shown("Defeat"));
            Assert.Equal(0, PlayerPrefs.GetInt("Completed1Difficulty0"));

            // Restart reloads mission 1 with a living player and hides the Defeat panel.
            Click("Defeat/Restart");
            Assert.False(Shown("Defeat"));
            Assert.Equal(1, Object.FindObjectOfType<Mission>().GetMissionNumber);
            Assert.True(GameObject.FindGameObjectWithTag("Player").GetComponent<Health>().IsAlive());

            Play(3);
            // Mission 3 is lost by waiting out its time, and Menu must leave the menu scene as the
            // only loaded scene.
            Engine.Wait(61);
            Assert.True(Shown("Defeat"));
            Click("Defeat/Menu");
            Assert.True(SceneManager.GetSceneByName("GUI").isLoaded);
            Assert.Equal(1, SceneManager.sceneCount);
        }

        [Fact]
        public void SkipCompletesTheMission()
        {
            Play(1);
            // Skipping wins at once and unlocks the next level, as a real victory does.
            GameRun.Type("click SkipMission");
            Assert.True(Shown("Victory"));
            Assert.Equal(2, LevelManager.Instance.UnlockedLevels);
        }

        [Fact]
        public void VictoryPaysThePlayedDifficultysRewardOnceAndDefeatPaysNothing()
        {
            string prefs = GameRun.NewPrefsPath();
            Play(1, 1, prefs);
            GameRun.Type("click SkipMission");
            // Calling completion again after the skip must not pay a second time: difficulty 1
            // pays 200 cash and 1 gold once.
            MissionEvents.MissionComplete();
            Assert.Equal(new[] { 200, 1 }, new[] { Account.Instance.SoftCurrency, Account.Instance.HardCurrency });
            Assert.Contains("MissionInfo/Reward: Text \"Reward: 200 cash, 1 gold\"", GameRun.Type("screen"));
            GameRun.Quit();

            Play(1, 0, prefs);
            // A defeat on the same prefs keeps the cash at 200.
            GameObject.FindGameObjectWithTag("Player").GetComponent<Health>().TakeDamage(100000);
            Engine.Frame();
            Assert.True(Shown("Defeat"));
            Assert.Equal(200, Account.Instance.SoftCurrency);
        }

        [Fact]
        public void ProtectFailsWhenTheConvoySinksAndSucceedsWhenItArrives()
        {
            Play(2);
            // The supply ship starts counted as 1/1 alive. Sinking it fails the mission, and
            // moving it onto the harbour wins a new run.
            Assert.Contains("Text \"Supply ship: <color=green>1/1</color>\"", GameRun.Type("screen"));
            Sink("ally_convoy Destroyer");
            Assert.True(Shown("Defeat"));

            Play(2);
            GameObject.Find("ally_convoy Destroyer").transform.position = GameObject.Find("Harbour").transform.position;
            Engine.Frames(2);
            Assert.True(Shown("Victory"));
        }

        [Fact]
        public void ProtectSucceedsOnceAndNoLongerCountsArrivalsOnceStopped()
        {
            Play(2);
            var supply = Object.FindObjectOfType<ConvoyObjective>();
            MissionDestructibles escorts = Escorts(1);
            // A hand-built protect condition over the supply ship and one escort needing one
            // arrival; two arrivals must still succeed only once.
            var protect = new ProtectTargetsCondition(new[] { supply, escorts }, 1);
            int successes = 0;
            protect.ConditionSuccess += () => { successes++; };
            protect.Begin();
            Arrive(supply.DestructibleItems[0]);
            Arrive(escorts.DestructibleItems[0]);
            Assert.Equal(1, successes);

            Mission mission = Play(2);
            // Holds the mission's own first protect condition so its count can be read after the
            // mission has ended.
            var stopped = (ProtectTargetsCondition)mission.CurrentMissionObjective.objectiveConditions[0];
            // The time-limit win ends the mission; a later convoy arrival must then leave the
            // stopped condition's arrival count at 0.
            Engine.Wait(61);
            Assert.True(Shown("Victory"));
            Arrive(GameObject.Find("ally_convoy Destroyer").transform);
            Assert.Equal(0u, stopped.DestinationReachedTargets);
        }

        [Fact]
        public void ConvoyArrivalsFailADestroyConditionOnceAndOnlyWhileActive()
        {
            Play(2);
            var supply = Object.FindObjectOfType<ConvoyObjective>();
            MissionDestructibles escorts = Escorts(2);
            // A hand-built destroy condition over the supply ship and two escorts with one
            // required target. An arrival before Begin does not fail it.
            var destroy = new DestroyTargetsCondition(new[] { supply, escorts }, 1, false, null);
            int fails = 0;
            destroy.ConditionFail += () => { fails++; };
            Arrive(supply.DestructibleItems[0]);
            Assert.Equal(0, fails);

            destroy.Begin();
            // Once begun, two escort arrivals fail it just once.
            Arrive(escorts.DestructibleItems[0]);
            Arrive(escorts.DestructibleItems[1]);
            Assert.Equal(1, fails);
        }

        [Fact]
        public void AShipSunkInsideATriggerIsReportedAsLeavingIt()
        {
            Play(2);
            var exits = new List<Transform>();
            // Records each transform the harbour trigger reports as leaving.
            GameObject.Find("Harbour").GetComponent<TriggerObject>().OnTransformExitEvent += exits.Add;
            GameObject enemy = GameObject.Find("enemy_ambush Destroyer");
            Arrive(enemy.transform);
            // The destroyer is sunk while inside the trigger, and two more frames let the exit be
            // reported, exactly once.
            Sink(enemy);
            Engine.Frames(2);
            Assert.Equal(new[] { enemy.transform }, exits);
        }

        [Fact]
        public void TimeLimitWithSuccessOnZeroDoesNotFailWithoutASuccessHandler()
        {
            // A zero time limit with success-on-zero, run outside any mission with no success
            // handler attached: updating it must not raise a fail.
            var limit = new TimeLimitCondition(0, true);
            int fails = 0;
            limit.ConditionFail += () => { fails++; };
            limit.Begin();
            limit.UpdateCondition();
            Assert.Equal(0, fails);
        }

        [Fact]
        public void TimeLimitWithSuccessOnZeroWinsWhenTheTimeRunsOut()
        {
            Play(2);
            Engine.Wait(50);
            // After 50 seconds the red countdown reads 00:0 followed by a digit and nothing is won
            // yet. The next 11 seconds must print no exception and end in victory.
            Assert.Contains("Time left <color=red>00:0", GameRun.Type("screen"));
            Assert.False(Shown("Victory"));
            Assert.DoesNotContain("Exception", GameRun.Printed(() => Engine.Wait(11)));
            Assert.True(Shown("Victory"));
        }

        [Fact]
        public void EnableGameObjectsShowsItsObjectsAndSucceedsOnTheirSignal()
        {
            Play(4);
            // The flare stays hidden until the player reaches the beacon, which shows it with its
            // objective text, and clicking it wins.
            Assert.False(Shown("Flare"));
            SailTo("Beacon");
            Assert.Contains("Text \"Fire the signal flare\"", GameRun.Type("screen"));
            GameRun.Type("click Flare");
            Assert.True(Shown("Victory"));
        }

        [Fact]
        public void GlobalConditionDrivesTheObjectiveThatSubscribesToIt()
        {
            Play(5);
            // Mission 5 has two enemy-tagged raiders. The shared condition counts 1/2 after the
            // first sinks and wins after the second.
            GameObject[] raiders = GameObject.FindGameObjectsWithTag("Enemy");
            Assert.Equal(2, raiders.Length);
            Sink(raiders[0]);
            Assert.Contains("Text \"Raiders: <color=orange>1/2</color>\"", GameRun.Type("screen"));
            Assert.False(Shown("Victory"));
            Sink(raiders[1]);
            Assert.True(Shown("Victory"));
        }

        [Fact]
        public void GroupsCountTheirOwnKillsAndHigherDifficultiesAddTargets()
        {
            Play(6, 1);
            // On difficulty 1 the extra cruiser is active, and sinking it completes the north
            // picket without touching the east picket's count.
            Assert.True(GameObject.Find("enemy_ambush Cruiser").activeInHierarchy);
            Sink("enemy_ambush Cruiser");
            string screen = GameRun.Type("screen");
            Assert.Contains("Text \"North picket: <color=green>1/1</color>\"", screen);
            Assert.Contains("Text \"East picket: <color=orange>0/1</color>\"", screen);
            Assert.False(Shown("Victory"));

            // Builds an objective over all destructible groups in the scene with 5 required
            // targets and begins it directly, with an empty global objective.
            var objective = new MissionObjective { ObjectiveConditionData = new List<ObjectiveConditionData> { new ObjectiveConditionData { Destructibles = Object.FindObjectsOfType<MissionDestructibles>(), RequiredTargets = 5 } } };
            var global = new GlobalMissionObjective(new List<ObjectiveConditionData>());
            LoadInScenes.Instance.Difficulty = 2;
            objective.Begin(ref global);
            // At difficulty 2 the test expects the 5 required targets to become 7.
            Assert.Equal(7u, ((DestroyTargetsCondition)objective.objectiveConditions[0]).requiredTargets);

            Play(6);
            // At difficulty 0 the cruiser is not present as an active object.
            Assert.Null(GameObject.Find("enemy_ambush Cruiser"));
        }
    }
}
