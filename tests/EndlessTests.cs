using System.Linq;
using Example;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using WelbeVel.Serialize;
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

        static void Click(params string[] paths)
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

        static bool Shown(string name)
        {
            var go = GameObject.Find(name);
            return go != null && go.activeInHierarchy;
        }

        [Fact]
        public void AWaveFillsFiveAtATimeAroundThePlayerAndClearingItPaysAndLeadsToAHarderOne()
        {
            EndlessManager endless = StartEndless();
            Assert.All(new[] { "Campaign4", "Essentials", "EndlessClearAnimation", "EndlessFailAnimation", "Endless" }, s => Assert.True(SceneManager.GetSceneByName(s).isLoaded));
            Vector3 player = GameObject.FindGameObjectWithTag("Player").transform.position;
            EndlessAI[] wave = Alive();
            Assert.Equal(5, wave.Length);
            Assert.All(wave, x => Assert.InRange((x.transform.position - player).magnitude, 1000, 2236));
            Assert.All(wave, x => Assert.Equal("Destroyer", x.name));

            Sink(wave[0]);
            Engine.Wait(5);
            Assert.Equal(5, Alive().Length);
            foreach (EndlessAI ship in Alive())
                Sink(ship);
            Assert.True(Shown("WaveCleared"));
            Engine.Wait(2.1f);
            Assert.False(Shown("WaveCleared"));
            Assert.Contains("Wave 1: 6 kills; rewards 100 cash, 1 gold; kills 6 cash", GameRun.Type("screen"));
            Assert.Equal(106, Account.Instance.SoftCurrency);
            Assert.Equal(1, Account.Instance.HardCurrency);

            Click("NextWave");
            Assert.False(Shown("WaveComplete"));
            Assert.Equal(2, endless.CurrentWave);
            Assert.Contains(Alive(), x => x.name == "Cruiser");
            Assert.Equal(330, Alive().First(x => x.name == "Destroyer").GetComponent<Health>().StartHealth, 3);
        }

        [Fact]
        public void TheFirstDeathOffersARepairThatRestartsTheWaveTheSecondEndsTheRun()
        {
            EndlessManager endless = StartEndless();
            Health player = GameObject.FindGameObjectWithTag("Player").GetComponent<Health>();
            EndlessAI first = Alive()[0];
            Sink(first);
            Sink(player);
            Assert.True(Shown("EmergencyRepair"));

            Click("EmergencyRepair/Repair");
            Assert.False(Shown("EmergencyRepair"));
            Assert.Equal(player.StartHealth, player.CurrentHealth);
            Assert.Equal(1, endless.CurrentWave);
            Assert.Equal(5, Alive().Length);

            Sink(Alive()[0]);
            Sink(player);
            Assert.True(Shown("WaveFailed"));
            Engine.Wait(2.1f);
            Assert.Contains("Wave 1: 1 kills; rewards 100 cash, 1 gold; kills 2 cash", GameRun.Type("screen"));
            Assert.True(Shown("EndofEndless"));

            Click("EndofEndless/Restart");
            Assert.False(Shown("EndofEndless"));
            Assert.NotSame(endless, EndlessManager.Instance);
            Assert.Equal(5, Alive().Length);
        }

        [Fact]
        public void WavesGrowByWeightWithABossEveryThirdWaveAndStatsGrowPerWave()
        {
            EndlessManager endless = StartEndless();
            endless.LoadNextWave();
            endless.LoadNextWave();
            Engine.Frame();
            Assert.Equal(new[] { "Cruiser", "Cruiser", "Cruiser", "Destroyer", "Destroyer" }, Alive().Select(x => x.name));
            Assert.Equal(720, Alive()[0].GetComponent<Health>().StartHealth, 3);
            foreach (EndlessAI ship in Alive())
                Sink(ship);
            Engine.Wait(5);
            Assert.Equal(new[] { "Battleship", "Cruiser", "Destroyer" }, Alive().Select(x => x.name));

            for (int wave = 4; wave <= 6; wave++)
                endless.LoadNextWave();
            Engine.Frame();
            Assert.Equal(6, endless.CurrentWave);
            Assert.Equal(300 * 1.5f * 1.5f, Alive().First(x => x.name == "Elite Destroyer").GetComponent<Health>().StartHealth, 3);
            Assert.Equal(1200 * 1.5f, Object.FindObjectsOfType<EndlessAI>().Select(x => x.GetComponent<Health>().StartHealth).Max(), 3);
        }
    }
}
