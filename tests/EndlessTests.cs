/*
 * Plays endless mode from the main menu through typed clicks and checks the waves it spawns, the
 * screens that follow a clear or a death, and how wave makeup and health grow. Click waits for any
 * scene load and one frame after each path, so the next path exists before it is clicked. Alive
 * keeps only living EndlessAI ships, sorted by name, so the wave comparisons do not depend on
 * spawn order. Sink deals damage far above any start health used here and gives one frame for the
 * death to be handled.
 */
using System.Linq;
using Example;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class EndlessTests
    {
        static EndlessManager StartEndless()
        {
            GameRun.Start(GameRun.NewPrefsPath());
            GameRun.ShowMainMenu();
            Click("Play", "Endless");
            return EndlessManager.Instance;
        }

        internal static void Click(params string[] paths)
        {
            foreach (string path in paths)
            {
                GameRun.Type("click " + path);
                Scenes.WaitForLoading();
                Engine.Frame();
            }
        }

        static EndlessAI[] Alive()
        {
            return Object.FindObjectsOfType<EndlessAI>().Where(x => x.GetComponent<Health>().IsAlive()).OrderBy(x => x.name).ToArray();
        }

        static void Sink(Component ship)
        {
            ship.GetComponent<Health>().TakeDamage(1e6f);
            Engine.Frame();
        }

        internal static bool Shown(string name)
        {
            var go = GameObject.Find(name);
            return go != null && go.activeInHierarchy;
        }

        [Fact]
        public void AWaveSpawnsAroundThePlayerAndClearingItShowsItsStatsAndLeadsToAHarderOne()
        {
            EndlessManager endless = StartEndless();
            // Endless loads these five scenes side by side.
            Assert.All(new[] { "Campaign4", "Essentials", "EndlessClearAnimation", "EndlessFailAnimation", "Endless" }, s => Assert.True(SceneManager.GetSceneByName(s).isLoaded));
            Vector3 player = GameObject.FindGameObjectWithTag("Player").transform.position;
            EndlessAI[] wave = Alive();
            Assert.Equal(new[] { "Destroyer", "Destroyer", "Destroyer" }, wave.Select(x => x.name));
            // Every ship spawns between 1000 and 2236 units from the player.
            Assert.All(wave, x => Assert.InRange((x.transform.position - player).magnitude, 1000, 2236));

            foreach (EndlessAI ship in wave)
                Sink(ship);
            Assert.True(Shown("WaveCleared"));
            Engine.Wait(2.1f);
            Assert.False(Shown("WaveCleared"));
            // The stats line is printed once the clear screen has gone. At that point neither
            // currency has been credited to the account.
            Assert.Contains("Wave 1: 3 kills; rewards 100 cash, 1 gold; kills 3 cash", GameRun.Type("screen"));
            Assert.Equal(0, Account.Instance.SoftCurrency);
            Assert.Equal(0, Account.Instance.HardCurrency);

            Click("NextWave");
            Assert.False(Shown("WaveComplete"));
            Assert.Equal(2, endless.CurrentWave);
            Assert.Equal(new[] { "Cruiser", "Destroyer", "Destroyer" }, Alive().Select(x => x.name));
            // Alive sorts by name, so index 1 is a Destroyer. Its start health must be 330 to
            // three decimal places.
            Assert.Equal(330, Alive()[1].GetComponent<Health>().StartHealth, 3);
        }

        [Fact]
        public void TheFirstDeathOffersARepairThatRevivesWithNoneInStockAndRestartsTheWaveTheSecondEndsTheRun()
        {
            EndlessManager endless = StartEndless();
            Health player = GameObject.FindGameObjectWithTag("Player").GetComponent<Health>();
            Sink(Alive()[0]);
            Sink(player);
            // The first death opens the repair offer rather than the fail screen.
            Assert.True(Shown("EmergencyRepair"));

            // No repairs are in stock, yet the repair still restores full health and restarts wave
            // 1 with three ships.
            Assert.Equal(0, Account.Instance.SpecialPowerAmounts[SpecialType.Repair]);
            Click("EmergencyRepair/Repair");
            Assert.False(Shown("EmergencyRepair"));
            Assert.Equal(player.StartHealth, player.CurrentHealth);
            Assert.Equal(1, endless.CurrentWave);
            Assert.Equal(3, Alive().Length);

            Sink(Alive()[0]);
            Sink(player);
            Assert.True(Shown("WaveFailed"));
            Engine.Wait(2.1f);
            // Only the kill made after the restart is counted in the line.
            Assert.Contains("Wave 1: 1 kills; rewards 100 cash, 1 gold; kills 2 cash", GameRun.Type("screen"));
            Assert.True(Shown("EndofEndless"));

            Click("EndofEndless/Restart");
            Assert.False(Shown("EndofEndless"));
            // Restarting builds a new EndlessManager instance rather than reusing the old one.
            Assert.NotSame(endless, EndlessManager.Instance);
            Assert.Equal(3, Alive().Length);
        }

        [Fact]
        public void WavesGrowByWeightFiveAtATimeWithABossEveryThirdWaveAndStatsGrowPerWave()
        {
            EndlessManager endless = StartEndless();
            // Two loads take the run to wave 3, and the Frame lets the new ships spawn.
            endless.LoadNextWave();
            endless.LoadNextWave();
            Engine.Frame();
            Assert.Equal(new[] { "Battleship", "Cruiser", "Cruiser", "Destroyer", "Destroyer" }, Alive().Select(x => x.name));
            // Index 1 is a Cruiser after sorting, and its start health must be 720.
            Assert.Equal(720, Alive()[1].GetComponent<Health>().StartHealth, 3);

            endless.LoadNextWave();
            endless.LoadNextWave();
            Engine.Frame();
            Assert.Equal(new[] { "Battleship", "Battleship", "Cruiser", "Cruiser", "Destroyer" }, Alive().Select(x => x.name));
            Sink(Alive()[0]);
            // Five seconds after a Battleship sinks, the living set is one Battleship, two
            // Cruisers and two Destroyers.
            Engine.Wait(5);
            Assert.Equal(new[] { "Battleship", "Cruiser", "Cruiser", "Destroyer", "Destroyer" }, Alive().Select(x => x.name));

            endless.LoadNextWave();
            Engine.Frame();
            // In wave 6, the Elite Destroyer's start health must be 300 × 1.5 × 1.5.
            Assert.Equal(300 * 1.5f * 1.5f, Alive().First(x => x.name == "Elite Destroyer").GetComponent<Health>().StartHealth, 3);
        }
    }
}
