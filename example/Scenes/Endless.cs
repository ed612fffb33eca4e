/*
 * Registers and builds endless mode: the enemy prefab factory, four scene builders, and a menu
 * button that passes control to LoadInScenes. The "Endless" builder sets up an EndlessManager
 * through its public fields, adds eight spawn transforms and a PlayerSpawner, and builds a canvas
 * whose buttons call MenuManager, EndlessManager and EventManager. Report reads the manager's
 * stats each time its menu is enabled. Bearings rescans the enemies every frame. The animation
 * scenes link an EndlessEventsHandler to a banner whose Clip calls back two seconds after the
 * banner is enabled.
 */
using System.Globalization;
using System.Linq;
using BehaviorDesigner.Runtime;
using StandIn;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using WelbeVel.UI;

namespace Example
{
    /// <summary>
    /// Endless mode: the menu's button, the sea ("Campaign4"), the "Endless" scene (the manager
    /// with its enemy list and spawn points around the player's spawner, and the wave menus) and
    /// the wave clear and fail animations.
    /// </summary>
    public static class Endless
    {
        public static void Register()
        {
            // This key must match the Resources.Load path in Build, where the loaded prefab
            // becomes the manager's EnemyPrefab.
            Engine.RegisterPrefab("Endless/Enemy", Enemy);
            Engine.RegisterScene("Campaign4", () => { Ui.Panel("Sea", null); Battle.Sea(); });
            Engine.RegisterScene("Endless", Build);
            // Both animation scenes use one builder, and the flag decides which handler callback
            // and which handler lists get the banner.
            Engine.RegisterScene("EndlessClearAnimation", () => Animation(true));
            Engine.RegisterScene("EndlessFailAnimation", () => Animation(false));
        }

        public static void Menu(Transform missions)
        {
            Ui.Button<UIButton>("Endless", missions, "Endless mode", () => { LoadInScenes.Instance.LoadEndless(); });
        }

        /// <summary>
        /// Waves start at 3 weight, growing by 1, 2, 3...; stats grow 10% a wave; a boss every third
        /// wave. Eight spawn points 1050 from the spawner.
        /// </summary>
        static void Build()
        {
            var manager = new GameObject("EndlessManager").AddComponent<EndlessManager>();
            manager.StartWeight = 3;
            manager.WeightIncreasePerLevel = 1;
            manager.ExponentialWeightIncrease = 1;
            manager.StatsIncreasePerLevel = 10;
            manager.BossSpawnInterval = 3;
            manager.EnemyPrefab = Resources.Load<GameObject>("Endless/Enemy");
            // Each entry pairs a ship type with its first level and its weight: destroyers from
            // level 1 at weight 1, cruisers from level 2 at weight 2, battleships from level 4 at
            // weight 3.
            manager.Enemies.Add(new EndlessManager.EndlessEnemy { Type = ShipType.Destroyer, StartLevel = 1, Weight = 1 });
            manager.Enemies.Add(new EndlessManager.EndlessEnemy { Type = ShipType.Cruiser, StartLevel = 2, Weight = 2 });
            manager.Enemies.Add(new EndlessManager.EndlessEnemy { Type = ShipType.Battleship, StartLevel = 4, Weight = 3 });
            for (int i = 0; i < 8; i++)
            {
                var spawn = new GameObject("Spawn" + i).transform;
                // The yaw steps 45 degrees per spawn, offset by 180. For i = 0 the rotation is 180
                // degrees, so back (0,0,-1) turns into (0,0,1), and Spawn0 sits at (0,0,1050) with
                // its forward vector pointing at the origin. For i = 2 the spawn lands at
                // (1050,0,0).
                spawn.rotation = Quaternion.Euler(0, i * 45 + 180, 0);
                spawn.position = spawn.rotation * Vector3.back * 1050;
                manager.Spawns.Add(spawn);
            }
            // The PlayerSpawner object is created at the world origin, which is the centre of the
            // spawn ring.
            new GameObject("PlayerSpawner").AddComponent<PlayerSpawner>().PlayerPrefab = Resources.Load<GameObject>("Player");

            var canvas = Ui.Panel("EndlessCanvas", null);
            canvas.AddComponent<MenuManager>();
            var bearings = Ui.Text("Enemies", canvas.transform, "");
            bearings.gameObject.AddComponent<Bearings>().Text = bearings;
            // Passing false makes this report show the current wave's stats. The end-of-run menu
            // below passes true to show the run totals.
            var complete = Menu(canvas, "WaveComplete", "Wave complete", false);
            Ui.Button<UIButton>("NextWave", complete, "Next wave", () =>
            {
                MenuManager.Instance.CloseMenu("WaveComplete");
                EndlessManager.Instance.LoadNextWave();
            });
            Ui.Button<UIButton>("Menu", complete, "Menu", EventManager.LoadMenu);
            var repair = Ui.Panel("EmergencyRepair", canvas.transform, false).transform;
            Ui.Text("Title", repair, "Your ship is sinking! Use a repair and restart the wave?");
            Ui.Button<UIButton>("Repair", repair, "Repair", () =>
            {
                MenuManager.Instance.CloseMenu("EmergencyRepair");
                // The panel is closed through MenuManager before the repair event is raised.
                EventManager.EmergencyRepairShip();
            });
            Ui.Button<UIButton>("Menu", repair, "Give up", EventManager.LoadMenu);
            var end = Menu(canvas, "EndofEndless", "Your fleet is lost", true);
            Ui.Button<UIButton>("Restart", end, "Restart", EventManager.RestartEndless);
            Ui.Button<UIButton>("Menu", end, "Menu", EventManager.LoadMenu);
        }

        /// <summary>
        /// Builds a result panel with a title and a Report that writes into the "Stats" text. It
        /// returns the panel so callers can add their buttons after the stats.
        /// </summary>
        static Transform Menu(GameObject canvas, string name, string title, bool total)
        {
            var menu = Ui.Panel(name, canvas.transform, false).transform;
            Ui.Text("Title", menu, title);
            var report = menu.gameObject.AddComponent<Report>();
            report.Total = total;
            report.Text = Ui.Text("Stats", menu, "");
            return menu;
        }

        /// <summary>
        /// The endless enemy: an AI ship (hull, navigator, tree) that EndlessAI makes the type it
        /// is given.
        /// </summary>
        static GameObject Enemy()
        {
            var go = new GameObject("EndlessEnemy") { tag = "Enemy" };
            go.AddComponent<Rigidbody>();
            Combat.Hull(go);
            var brain = new GameObject("AI");
            brain.transform.SetParent(go.transform, false);
            brain.AddComponent<BehaviorTree>().ExternalBehavior = ScriptableObject.CreateInstance<ExternalBehaviorTree>();
            // The NavMeshAgent sits on the child "AI" object, not on the root, and is handed to
            // EndlessAI as its Navigator.
            go.AddComponent<EndlessAI>().Navigator = brain.AddComponent<NavMeshAgent>();
            go.AddComponent<EnemyHealth>();
            go.AddComponent<IsShipVisibleListener>();
            go.AddComponent<ShipDeath>();
            return go;
        }

        /// <summary>
        /// A banner shown when the wave ends, for two seconds, as the animation it stands for.
        /// </summary>
        static void Animation(bool clear)
        {
            var handler = new GameObject(clear ? "WaveClearEvents" : "WaveFailEvents").AddComponent<EndlessEventsHandler>();
            var banner = Ui.Panel(clear ? "WaveCleared" : "WaveFailed", null, false);
            Ui.Text("Text", banner.transform, clear ? "Wave cleared!" : "Wave failed!");
            var clip = banner.AddComponent<Clip>();
            // The cast gives the conditional operator a delegate type, because two bare method
            // groups have no common type.
            clip.Finished = clear ? (System.Action)handler.WaveClearedAnimationFinished : handler.WaveFailedAnimationFinished;
            GameObject[] shown = { banner }, none = { };
            // One array instance fills both fields of each pair. On a clear, the banner is enabled
            // at wave end and disabled when the clear animation finishes, while the fail lists get
            // the empty array. A fail swaps the two.
            handler.EnableOnWaveEnd = handler.DisableOnWaveClearAnimationFinished = clear ? shown : none;
            handler.EnableOnWaveFailed = handler.DisableOnWaveFailedAnimationFinished = clear ? none : shown;
        }

        sealed class Clip : MonoBehaviour
        {
            public System.Action Finished;

            /// <summary>
            /// Invoke finds the method by its string name, so renaming Finish stops the callback
            /// without an error. Each enable schedules a new call two seconds later.
            /// </summary>
            void OnEnable() { Invoke("Finish", 2); }
            void Finish() { Finished(); }
        }

        /// <summary>
        /// Where the wave's ships are from the player: bearing (degrees from north) and distance.
        /// </summary>
        sealed class Bearings : MonoBehaviour
        {
            public Text Text;

            void Update()
            {
                GameObject player = GameObject.FindGameObjectWithTag("Player");
                // When there are no EndlessAI objects, the text reads just "Enemies: ".
                Text.text = "Enemies: " + string.Join(", ", Object.FindObjectsOfType<EndlessAI>().Select(x =>
                {
                    Vector3 d = x.transform.position - player.transform.position;
                    // Atan2(d.x, d.z) measures the angle from +z toward +x. An enemy at d =
                    // (100,0,0) shows 90 at 100 away, and one at (-100,0,0) shows -90, so bearings
                    // run from -180 to 180. Health, bearing and distance are rounded to whole
                    // numbers.
                    return string.Format(CultureInfo.InvariantCulture, "{0} {1:0} at {2:0}, {3:0} away", x.name, x.GetComponent<Health>().CurrentHealth, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg, d.magnitude);
                }));
            }
        }

        /// <summary>
        /// The wave's (or the run's) kills and rewards, as the menu shows.
        /// </summary>
        sealed class Report : MonoBehaviour
        {
            public Text Text;
            public bool Total;

            void OnEnable()
            {
                EndlessManager manager = EndlessManager.Instance;
                EndlessManager.WaveStats s = Total ? manager.TotalWaveStats : manager.CurrentWaveStats;
                // The text is written in OnEnable, so it reflects the stats at the moment the menu
                // appears. The wave number always comes from CurrentWave, even for totals, and
                // only the two drop values are rounded.
                Text.text = string.Format(CultureInfo.InvariantCulture, "Wave {0}: {1} kills; rewards {2} cash, {3} gold; kills {4} cash; drops {5:0} cash, {6:0} gold",
                    manager.CurrentWave, s.Kills, s.WaveRewardsSoft, s.WaveRewardsHard, s.KillRewards, s.ItemDropsSoft, s.ItemDropsHard);
            }
        }
    }
}
