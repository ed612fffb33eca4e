using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WelbeVel.Hud;
using WelbeVel.UI;

namespace Example
{
    /// <summary>
    /// The missions: the menu's campaign, difficulty and mission buttons, each mission scene's
    /// Mission with its objectives and target groups, the essentials' objective list, markers,
    /// convoy bar and skip button, and the victory and defeat screens.
    /// </summary>
    public static class Missions
    {
        public const int Count = 6;
        static readonly string[] Difficulties = { "Easy", "Normal", "Hard" };

        public static void Register()
        {
            Engine.RegisterPrefab("Hud/ObjectiveText", () => Ui.Text("Objective", null, "").gameObject);
            Engine.RegisterPrefab("Hud/ObjectiveIcon", () =>
            {
                var icon = Ui.Image("ObjectiveIcon", null);
                foreach (string side in new[] { "Left", "Right", "Top", "Bottom" })
                    Ui.Text(side, icon.transform, "");
                Ui.Image("Arrow", icon.transform);
                return icon.gameObject;
            });
            Engine.RegisterScene("Campaign2", () => { Ui.Panel("Sea", null); Battle.Sea(); });
            // The project's collision matrix: player triggers (destinations, gun ranges) sense ships,
            // not shells, pickups or each other.
            int triggers = LayerMask.NameToLayer("PlayerTriggers");
            Physics.IgnoreLayerCollision(triggers, triggers);
            Physics.IgnoreLayerCollision(triggers, 0);
            Scene(2, Mission2);
            Scene(3, Mission3);
            Scene(4, Mission4);
            Scene(5, Mission5);
            Scene(6, Mission6);
        }

        /// <summary>
        /// A mission's scene; from mission 4 on the second faction loads its "_Japan" copy.
        /// </summary>
        static void Scene(int number, System.Action build)
        {
            System.Action scene = () =>
            {
                new GameObject("PlayerSpawner").AddComponent<PlayerSpawner>().PlayerPrefab = Resources.Load<GameObject>("Player");
                build();
            };
            Engine.RegisterScene("Mission" + number, scene);
            if (number >= 4)
                Engine.RegisterScene("Mission" + number + "_Japan", scene);
        }

        /// <summary>
        /// The menu's missions page: campaign tabs, difficulty buttons and a button per mission
        /// that starts it, wired to the game's MissionSelect.
        /// </summary>
        public static void Menu(Transform page)
        {
            var select = page.gameObject.AddComponent<MissionSelect>();
            select.Campaigns = new[] { 1, 2 }.Select(c => Toggle("Campaign" + c, page, "Campaign " + c, () => { select.SelectCampaign(c); })).ToArray();
            select.Difficulties = Enumerable.Range(0, 3).Select(d => Toggle(Difficulties[d], page, Difficulties[d], () => { select.SelectDifficulty(d); })).ToArray();
            select.Missions = Enumerable.Range(1, Count).Select(m =>
            {
                var data = Resources.Load<MissionDataObject>("Missions/Mission" + m);
                return Toggle("Mission" + m, page, data.Title + ": " + data.SubTitle, () => { select.StartMission(m); });
            }).ToArray();
        }

        static UIButton Toggle(string name, Transform parent, string label, UnityAction onClick)
        {
            var button = Ui.Button<UIButton>(name, parent, label, onClick);
            button.SelectedObject = Ui.Text("Selected", button.transform, "(selected)").gameObject;
            button.SelectedObject.SetActive(false);
            return button;
        }

        /// <summary>
        /// The HUD of the essentials: objective rows (on the battle HUD's MissionObjectives), markers
        /// over targets, the convoy's health and the skip button.
        /// </summary>
        public static void Essentials(Transform hud)
        {
            var list = GameObject.Find("GameGUI/MissionObjectives");
            var objectives = list.AddComponent<MissionObjectiveUI>();
            objectives.ObjectiveText = Ui.Text("Title", list.transform, "");
            objectives.ObjectiveTextPrefab = Resources.Load<GameObject>("Hud/ObjectiveText");
            var markers = Ui.Panel("Markers", hud);
            markers.AddComponent<CanvasScaler>();
            markers.AddComponent<HudObjective>().Offset = new Vector2(20, 20);
            var convoy = Ui.Panel("Convoy", hud).AddComponent<ConvoyUI>();
            convoy.ConvoySliderObj = Ui.Panel("Health", convoy.transform);
            convoy.ConvoySlider = Ui.Image("Fill", convoy.ConvoySliderObj.transform);
            var skip = Ui.Button<UIButton>("SkipMission", hud, "Skip mission");
            skip.onClick.AddListener(skip.gameObject.AddComponent<MissionSkipper>().SkipMission);
        }

        /// <summary>
        /// The victory or defeat screen, shown when the mission ends so; "next" only while a
        /// further mission ships. The victory screen holds the new-unlock message.
        /// </summary>
        public static void EndScreen(bool victory)
        {
            var end = new GameObject(victory ? "VictoryEvents" : "DefeatEvents").AddComponent<MissionEndStatusEvent>();
            var panel = Ui.Panel(victory ? "Victory" : "Defeat", null, false).transform;
            Ui.Text("Title", panel, victory ? "Mission complete" : "Mission failed");
            UnityEvent shown = new UnityEvent();
            if (victory)
            {
                var next = Ui.Button<UIButton>("Next", panel, "Next mission", EventManager.LoadNextMission);
                shown.AddListener(() => { next.Interactable = LoadInScenes.Instance.CurrentMission < Count; });
                end.OnVictory = shown;
                Garage.UnlockMessage(panel.gameObject, panel, null);
            }
            else
                end.OnDefeat = shown;
            Ui.Button<UIButton>("Restart", panel, "Restart", EventManager.RestartMission);
            Ui.Button<UIButton>("Menu", panel, "Menu", EventManager.LoadMenu);
            shown.AddListener(() => { panel.gameObject.SetActive(true); });
        }

        /// <summary>
        /// Ambush: sink the destroyer lying in wait, then sail north to the convoy's course.
        /// </summary>
        public static void Mission1()
        {
            var ambush = Group<MissionDestructibles>("Ambushers", new[] { GameObject.Find("enemy_ambush Destroyer") });
            Make(1, new ObjectiveConditionData[0],
                Objective("Sink the ambush", Destroy(1, ambush)),
                Objective("Rejoin the convoy", Reach(Point("ConvoyCourse", new Vector3(0, 0, 600)))));
        }

        /// <summary>
        /// Escort: keep the supply ship afloat until the time runs out.
        /// </summary>
        static void Mission2()
        {
            var supply = Group<ConvoyObjective>("SupplyShip", new[] { Combat.AiShip(SetAI.AItype.ally_convoy, ShipType.Destroyer, new Vector3(-60, 0, 0), 0, 400) });
            supply.Description = "Supply ship:";
            var harbour = new GameObject("Harbour").AddComponent<SphereCollider>();
            harbour.radius = 100;
            harbour.transform.SetParent(supply.transform, false);
            harbour.transform.position = new Vector3(-60, 0, 2000);
            harbour.gameObject.AddComponent<TriggerObject>();
            Enemy(SetAI.AItype.enemy_ambush, ShipType.Destroyer, new Vector3(80, 0, 350));
            Enemy(SetAI.AItype.enemy_ambush, ShipType.Cruiser, new Vector3(-200, 0, 450));
            Make(2, new ObjectiveConditionData[0], Objective("Escort the supply ship", Protect(1, supply), TimeLimit(60, true)));
        }

        /// <summary>
        /// Rendezvous: reach the meeting point before the time runs out.
        /// </summary>
        static void Mission3()
        {
            Enemy(SetAI.AItype.enemy_Patrol, ShipType.Destroyer, new Vector3(300, 0, 600));
            Make(3, new ObjectiveConditionData[0], Objective("Make the rendezvous", Reach(Point("Rendezvous", new Vector3(0, 0, 500))), TimeLimit(60, false)));
        }

        /// <summary>
        /// Signal: sail to the beacon, then fire the flare its button shows.
        /// </summary>
        static void Mission4()
        {
            Enemy(SetAI.AItype.enemy_ambush, ShipType.Destroyer, new Vector3(300, 0, 300));
            var flare = Ui.Button<UIButton>("Flare", Ui.Panel("MissionHud", null).transform, "Fire flare", MissionEvents.ClearEnableGameObjectsCondition);
            flare.gameObject.SetActive(false);
            Make(4, new ObjectiveConditionData[0],
                Objective("Reach the beacon", Reach(Point("Beacon", new Vector3(0, 0, 400)))),
                Objective("Signal the fleet", new ObjectiveConditionData { ConditionType = ConditionType.EnableGameObjects, EnableGameObjects = new[] { flare.gameObject }, ObjectiveDescriptionKey = "Fire the signal flare" }));
        }

        /// <summary>
        /// Raiders: the objective follows the mission's global condition, sinking two raiders.
        /// </summary>
        static void Mission5()
        {
            var raiders = Group<MissionDestructibles>("Raiders", new[] { Enemy(SetAI.AItype.enemy_ambush, ShipType.Destroyer, new Vector3(100, 0, 300)), Enemy(SetAI.AItype.enemy_ambush, ShipType.Destroyer, new Vector3(-100, 0, 350)) },
                new[] { Enemy(SetAI.AItype.enemy_Wanderer, ShipType.Cruiser, new Vector3(0, 0, 700)) });
            raiders.Description = "Raiders:";
            Make(5, new[] { Destroy(2, raiders) }, Objective("Hunt the raiders", new ObjectiveConditionData { ConditionType = ConditionType.SubscribeToGlobal, GlobalIndex = 0 }));
        }

        /// <summary>
        /// Blockade: sink a ship of each picket line, counted per line.
        /// </summary>
        static void Mission6()
        {
            var north = Group<MissionDestructibles>("NorthPicket", new[] { Enemy(SetAI.AItype.enemy_ambush, ShipType.Destroyer, new Vector3(-150, 0, 500)) },
                new[] { Enemy(SetAI.AItype.enemy_ambush, ShipType.Cruiser, new Vector3(-300, 0, 600)) });
            north.Description = "North picket:";
            var east = Group<MissionDestructibles>("EastPicket", new[] { Enemy(SetAI.AItype.enemy_ambush, ShipType.Destroyer, new Vector3(500, 0, 150)) });
            east.Description = "East picket:";
            var pickets = Destroy(2, north, east);
            pickets.UseSeperateRequiredTargets = true;
            pickets.GroupRequiredTargets = new uint[] { 1, 1 };
            Make(6, new ObjectiveConditionData[0], Objective("Break the blockade", pickets));
        }

        static GameObject Enemy(SetAI.AItype ai, ShipType type, Vector3 position)
        {
            return Combat.AiShip(ai, type, position, 180, 300);
        }

        public static Mission Make(int number, ObjectiveConditionData[] globals, params MissionObjective[] objectives)
        {
            return Make<Mission>("Mission", number, globals, objectives);
        }

        public static T Make<T>(string data, int number, ObjectiveConditionData[] globals, params MissionObjective[] objectives) where T : Mission
        {
            var mission = new GameObject("Mission").AddComponent<T>();
            Set(mission, "Data", Resources.Load<MissionDataObject>("Missions/" + data + number));
            Set(mission, "MissionNumber", (uint)number);
            Set(mission, "Objectives", objectives.ToList());
            Set(mission, "GlobalConditions", globals.ToList());
            return mission;
        }

        static void Set(object target, string field, object value)
        {
            typeof(Mission).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        public static MissionObjective Objective(string description, params ObjectiveConditionData[] conditions)
        {
            return new MissionObjective { ObjectiveDescription = description, ObjectiveConditionData = conditions.ToList() };
        }

        public static ObjectiveConditionData Destroy(uint required, params MissionDestructibles[] groups)
        {
            return new ObjectiveConditionData { ConditionType = ConditionType.DestroyTargets, Destructibles = groups, RequiredTargets = required };
        }

        static ObjectiveConditionData Protect(uint alive, params MissionDestructibles[] groups)
        {
            return new ObjectiveConditionData { ConditionType = ConditionType.ProtectTargets, Destructibles = groups, RequiredTargets = alive };
        }

        public static ObjectiveConditionData Reach(Transform destination)
        {
            return new ObjectiveConditionData { ConditionType = ConditionType.ReachDestination, Destination = destination };
        }

        static ObjectiveConditionData TimeLimit(float seconds, bool successOnZero)
        {
            return new ObjectiveConditionData { ConditionType = ConditionType.TimeLimit, TimeLimit = seconds, SuccessOnZero = successOnZero };
        }

        /// <summary>
        /// A group of targets: the ships of each difficulty under its Easy, Normal and Hard
        /// children, each with a marker. The ships come first so that they have their health when
        /// the group gathers them.
        /// </summary>
        public static T Group<T>(string name, GameObject[] easy, GameObject[] normal = null, GameObject[] hard = null) where T : MissionDestructibles
        {
            var group = new GameObject(name);
            GameObject[][] tiers = { easy, normal ?? new GameObject[0], hard ?? new GameObject[0] };
            for (int i = 0; i < tiers.Length; i++)
            {
                var tier = new GameObject(Difficulties[i]).transform;
                tier.SetParent(group.transform, false);
                foreach (GameObject ship in tiers[i])
                {
                    ship.transform.SetParent(tier, true);
                    Marker(ship);
                }
            }
            return group.AddComponent<T>();
        }

        public static Transform Point(string name, Vector3 position)
        {
            var point = new GameObject(name);
            point.transform.position = position;
            Marker(point);
            return point.transform;
        }

        /// <summary>
        /// The marker's icon, made at once so that its labels and arrow can be wired.
        /// </summary>
        static void Marker(GameObject target)
        {
            var marker = target.AddComponent<ObjectiveIcon>();
            marker.UIIconPrefab = Resources.Load<GameObject>("Hud/ObjectiveIcon").GetComponent<Image>();
            Transform icon = marker.UIIcon.transform;
            icon.name = target.name;
            marker.TextLeft = icon.Find("Left").GetComponent<Text>();
            marker.TextRight = icon.Find("Right").GetComponent<Text>();
            marker.TextTop = icon.Find("Top").GetComponent<Text>();
            marker.TextBottem = icon.Find("Bottom").GetComponent<Text>();
            marker.Arrow = icon.Find("Arrow").GetComponent<Image>();
        }
    }
}
