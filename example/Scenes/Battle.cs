using System.Collections.Generic;
using System.Globalization;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.UI;

namespace Example
{
    /// <summary>
    /// What the battle scenes held around the fighting: the camera rig (follow camera, zoom, shake,
    /// aim), the HUD's radar, aim, touch area, zoom button and scope, the ship's crow's nest and
    /// radar mast, the sea's water, sun and buoy.
    /// </summary>
    public static class Battle
    {
        public static void Register()
        {
            Engine.RegisterScene("Mission0", SteeringTutorial);
            Engine.RegisterScene("Mission24", ShootingTutorial);
            foreach (string blip in new[] { "Enemy", "Ally", "Destination", "Target" })
                Engine.RegisterPrefab("Radar/" + blip, () =>
                {
                    var image = Ui.Image(blip + "Blip", null);
                    image.sprite = Resources.Load<Sprite>("Radar/" + blip + "Blip");
                    image.GetComponent<RectTransform>().sizeDelta = blip == "Target" ? new Vector2(24, 24) : new Vector2(12, 12);
                    return image.gameObject;
                });
        }

        /// <summary>
        /// The essentials' camera rig, 40 behind and 12 above the ship, and the HUD parts the
        /// controls held. The zoom goes to the crow's nest, then to the scope.
        /// </summary>
        public static void Essentials(Transform gui)
        {
            var rig = new GameObject("GameCamera") { tag = "GameCamera" };
            rig.transform.position = new Vector3(0, 12, -40);
            var camera = rig.AddComponent<GameCamera>();
            camera.distance = 40;
            camera.height = 12;
            camera.YawCurve = new AnimationCurve(new Keyframe(0, 0, 3, 3), new Keyframe(1, 3, 3, 3));
            camera.targetting = rig.AddComponent<Targetting>();
            var view = new GameObject("Main Camera") { tag = "MainCamera" };
            view.transform.SetParent(rig.transform, false);
            view.AddComponent<Camera>();
            view.AddComponent<CameraShake>();
            var cull = view.AddComponent<LayerDistance>();
            cull.Layer = "Pickups";
            cull.Layer2 = "PlayerTriggers";
            cull.Range = 600;

            var controls = gui.Find("NewControls");
            var zoom = rig.AddComponent<CameraZoom>();
            zoom.targetSystem = camera.targetting;
            zoom.useZoomPivot = true;
            zoom.useScope = true;
            zoom.scope = Ui.Image("Scope", gui).gameObject;
            zoom.VisionBlock = Ui.Image("VisionBlock", gui).gameObject;
            zoom.FOVValue = new List<float> { 30, 10 };
            zoom.YawValue = new List<Vector2> { new Vector2(-20, 20), new Vector2(-10, 10) };
            zoom.ZoomValue = new List<float> { -35, 1 };
            zoom.HeightValue = new List<float> { 0, 0 };
            Ui.Button<Button>("Zoom", controls, "Zoom", EventManager.ZoomInput);
            Ui.Panel("TouchScreen", controls).AddComponent<TouchPanel>();

            var fire = controls.Find("Fire").GetComponent<Button>();
            var bounce = fire.gameObject.AddComponent<Bouncing>();
            JsonUtility.FromJsonOverwrite("{\"maxBounce\":0.05,\"rescaleSpeed\":6}", bounce);
            fire.onClick.AddListener(bounce.Bounce);

            var radar = Ui.Panel("Radar", gui).AddComponent<GameRadar>();
            radar.EnemyPrefab = Resources.Load<GameObject>("Radar/Enemy").GetComponent<Image>();
            radar.AllyPrefab = Resources.Load<GameObject>("Radar/Ally").GetComponent<Image>();
            radar.DestinationPrefab = Resources.Load<GameObject>("Radar/Destination").GetComponent<Image>();
            radar.TargetSprite = Resources.Load<GameObject>("Radar/Target").GetComponent<Image>();
            radar.PlayerBlip = Ui.Image("You", radar.transform);
            radar.PlayerBlip.gameObject.SetActive(false);

            Ui.Panel("MissionObjectives", gui);
            Ui.Image("MissionTimeBG", Ui.Panel("Targetting", controls).transform);
            Ui.Panel("Pauze", controls);

            var aim = Ui.Panel("Targetting", gui);
            var readout = aim.AddComponent<CameraReadout>();
            readout.Camera = camera;
            readout.Text = Ui.Text("Camera", aim.transform, "");
            readout.Sea = Ui.Text("Sea", aim.transform, "");
        }

        /// <summary>
        /// The crow's nest 30 up the player's mast, where the first zoom looks from, and the radar
        /// mast turning above the bridge.
        /// </summary>
        public static void ShipParts(Transform ship)
        {
            var nest = new GameObject("CrowsNest").AddComponent<CrowsNest>();
            nest.transform.SetParent(ship, false);
            nest.transform.localPosition = new Vector3(0, 30, 5);
            nest.FOV = 30;
            nest.ZoomValue = -35;
            var mast = new GameObject("RadarMast").AddComponent<ObjectRotator>();
            mast.transform.SetParent(ship, false);
            mast.transform.localPosition = new Vector3(0, 22, 0);
            mast.target = ship;
            mast.speed = new Vector3(0, 6, 0);
        }

        /// <summary>
        /// The campaign's sea: water that keeps under the player, lit by the sun; a buoy ahead
        /// whose lamp turns and pulses and whose label faces the camera.
        /// </summary>
        public static void Sea()
        {
            var sun = new GameObject("Sun");
            sun.transform.rotation = Quaternion.Euler(50, 30, 0);
            var water = new GameObject("Water");
            water.AddComponent<Renderer>().material = Resources.Load<Material>("Materials/Water");
            water.AddComponent<WaterFallowSmooth>();
            water.AddComponent<Tiling>();
            var light = sun.AddComponent<WaterLichtSource>();
            light.LichtSource = sun.transform;
            light.WaterMaterial = water.GetComponent<Renderer>().material;

            var buoy = new GameObject("Buoy");
            buoy.transform.position = new Vector3(30, 0, 150);
            var lamp = new GameObject("Lamp");
            lamp.transform.SetParent(buoy.transform, false);
            lamp.transform.localPosition = new Vector3(0, 4, 0);
            lamp.AddComponent<Rotate>().Direction = new Vector3(0, 90, 0);
            var pulse = lamp.AddComponent<ShaderPulse>();
            pulse.material = Resources.Load<Material>("Materials/BuoyLamp");
            pulse.Speed = 3;
            pulse.Color1 = Color.red;
            pulse.Color2 = Color.white;
            var label = new GameObject("Label");
            label.transform.SetParent(buoy.transform, false);
            label.transform.localPosition = new Vector3(0, 8, 0);
            label.AddComponent<CameraFacingBillboard>();
            var arrow = new GameObject("Arrow");
            arrow.transform.SetParent(buoy.transform, false);
            arrow.AddComponent<LookRotation>();
        }

        /// <summary>
        /// The menu's tutorial missions: steering is mission 0 (its "next mission" is mission 1),
        /// shooting is mission 24, past the campaigns' 23; both sail campaign 1's sea.
        /// </summary>
        public static void TutorialButtons(Transform missions)
        {
            foreach (int mission in new[] { 0, 24 })
                Ui.Button<UIButton>("Mission" + mission, missions, mission == 0 ? "Steering tutorial" : "Shooting tutorial", () =>
                {
                    EventManager.SetCampain(0);
                    EventManager.SetMission(mission);
                    WelbeVel.Singleton<LoadInScenes>.Instance.StartScenes();
                });
        }

        /// <summary>
        /// Sail 300, look around, then make for the harbour that the radar shows.
        /// </summary>
        static void SteeringTutorial()
        {
            Spawn();
            Transform harbour = Missions.Point("Harbour", new Vector3(0, 0, 900));
            Missions.Make(0, new ObjectiveConditionData[0], Missions.Objective("Sail to the harbour", Missions.Reach(harbour)));
            Pages<global::SteeringTutorial>("Push the throttle up to sail ahead.", "Drag the screen to look around.", "Tilt the phone to look around.",
                "The radar shows the harbour: sail there.", "Well done: you can sail.").Target = harbour.gameObject;
        }

        /// <summary>
        /// Fire, aim at the destroyer off the starboard bow (the camera starts looking astern), sink
        /// it, use three specials on the cruiser beyond, then repair.
        /// </summary>
        static void ShootingTutorial()
        {
            Spawn();
            Combat.AiShip(SetAI.AItype.enemy_ambush, ShipType.Destroyer, new Vector3(250, 0, 100), 270, 100);
            Combat.AiShip(SetAI.AItype.enemy_ambush, ShipType.Cruiser, new Vector3(500, 0, 300), 270, 600);
            Missions.Make(24, new ObjectiveConditionData[0], Missions.Objective("Follow the instructions"));
            Pages<global::ShootingTutorial>("Press Fire to shoot.", "Turn the camera onto an enemy to target it.", "Sink the target.",
                "Use three special powers.", "You are hit: repair your ship.", "Well done: the tutorial is complete.");
        }

        static void Spawn()
        {
            new GameObject("PlayerSpawner").AddComponent<PlayerSpawner>().PlayerPrefab = Resources.Load<GameObject>("Player");
        }

        static T Pages<T>(params string[] pages) where T : UIPageSequence
        {
            var tutorial = Ui.Panel("Tutorial", null).AddComponent<T>();
            tutorial.Pages = new GameObject[pages.Length];
            for (int i = 0; i < pages.Length; i++)
                tutorial.Pages[i] = Ui.Text("Page" + (i + 1), tutorial.transform, pages[i]).gameObject;
            return tutorial;
        }

        /// <summary>
        /// The aim lines of the HUD: the camera's yaw, pitch, field of view, distance and shake, and
        /// the target; where the water is, how far the buoy's lamp has turned and its colour.
        /// </summary>
        sealed class CameraReadout : MonoBehaviour
        {
            public Text Text, Sea;
            public GameCamera Camera;
            Transform target, water, lamp;

            void Start()
            {
                water = GameObject.Find("Water").transform;
                lamp = GameObject.Find("Lamp").transform;
            }

            void OnEnable() { EventManager.OnTargetChanged += OnTargetChanged; }
            void OnDisable() { EventManager.OnTargetChanged -= OnTargetChanged; }
            void OnTargetChanged(Transform item) { target = item; }

            void LateUpdate()
            {
                Transform view = Camera.transform.GetChild(0);
                float pitch = Mathf.DeltaAngle(0, Camera.transform.eulerAngles.x);
                Text.text = string.Format(CultureInfo.InvariantCulture, "Camera: yaw {0:0}, pitch {1:0}, fov {2:0}, {3:0} back, {4:0} up, shake {5:0.0}; target {6}",
                    Camera.transform.eulerAngles.y, pitch, Camera.FieldOfView, Camera.ZoomDistance > 0 ? Camera.ZoomDistance : Camera.distance,
                    Camera.height, view.localPosition.magnitude, target != null ? target.name : "none");
                Color light = lamp.GetComponent<ShaderPulse>().material.GetColor("_Color");
                Sea.text = string.Format(CultureInfo.InvariantCulture, "Sea: water at ({0:0}, {1:0}), buoy lamp turned {2:0}, colour {3:0.00} {4:0.00} {5:0.00}",
                    water.position.x, water.position.z, lamp.localEulerAngles.y, light.r, light.g, light.b);
            }
        }
    }
}
