/*
 * Plays missions as the menu starts them and checks the battle view: camera following, tilt and
 * touch turning, pitch limits, zoom steps, firing shake, radar blips, the steering and shooting
 * tutorials and per-frame scene effects. Play starts the first scene on a fresh prefs path and
 * lets a test change the account before the mission scenes load. It then waits for loading and two
 * frames and hands back the Player. Input goes through GameRun.Type commands such as drag, tilt,
 * click, frames and wait, while Engine.Frame and Engine.Wait advance time directly. Objects are
 * found by name, tag or type.
 */
using System;
using System.Linq;
using Example;
using StandIn;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class BattleTests
    {
        /// <summary>
        /// A mission started as the menu starts it (campaign 1), two frames in.
        /// </summary>
        static Player Play(int mission, Action beforeStart = null)
        {
            GameRun.StartFirstScene(GameRun.NewPrefsPath());
            // beforeStart runs once the first scene is up, so Account.Instance exists. It runs
            // before the mission scenes load, so what it changes is what the mission reads as it
            // starts.
            if (beforeStart != null)
                beforeStart();
            EventManager.SetCampain(0);
            EventManager.SetMission(mission);
            LoadInScenes.Instance.StartScenes();
            Scenes.WaitForLoading();
            Engine.Frames(2);
            return GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
        }

        static T One<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
        {
            // Compares by distance, not per axis: the length of the difference must be below the
            // tolerance, and the failure message shows both vectors.
            Assert.True((expected - actual).magnitude < tolerance, expected + " != " + actual);
        }

        static string Page(UIPageSequence tutorial)
        {
            // Single throws unless exactly one page is active, so a tutorial showing no page or
            // two pages fails the test here.
            return tutorial.Pages.Single(p => p.activeSelf).name;
        }

        [Fact]
        public void TheCameraFollowsTheShipAndTiltTurnsItAtTheSavedSensitivityAndTheRadarTurnsWithIt()
        {
            var player = Play(1, () =>
            {
                Account.Instance.RotateSensitivity = 0.5f;
                Account.Instance.RotateControls = ControlType.Tilt;
                // The device tilt set before start. The later "tilt 0 -0.6" commands return to
                // this y, and with it the pitch stays at 0.
                Input.acceleration = new Vector3(0, -0.6f, -1);
            });
            var camera = One<GameCamera>();
            player.transform.position = new Vector3(100, 0, 50);
            Engine.Frame();
            // At yaw 0 the camera sits 12 above the ship and 40 behind it along z: a ship at (100,
            // 0, 50) gives (100, 12, 10).
            Near(new Vector3(100, 12, 10), camera.transform.position);

            GameRun.Type("tilt 0.5 -0.6", "frames 10", "tilt 0 -0.6", "frames 2");
            // Ten frames of sideways tilt at 0.5 are expected to give 10 × 1.5 × 0.65 = 9.75
            // degrees of yaw, checked to 3 decimals; the two frames at zero tilt add none.
            Assert.Equal(10 * 1.5f * 0.65f, camera.yaw, 3);
            Assert.Equal(0, camera.CurrentMovementRotation.x, 3);
            // The same 12 up and 40 back, now turned about the ship by the yaw; at yaw 0 this is
            // (100, 12, 10) again.
            Near(new Vector3(100, 12, 50) - Quaternion.Euler(0, camera.yaw, 0) * Vector3.forward * 40, camera.transform.position);
            // The player's radar blip is rolled about z by the camera's yaw, to 2 decimals.
            Assert.Equal(camera.yaw, One<GameRadar>().PlayerBlip.transform.localEulerAngles.z, 2);
        }

        [Fact]
        public void OnlyTheChosenControlTurnsTheCameraAndItsPitchStaysWithinItsLimits()
        {
            Play(1);
            var camera = One<GameCamera>();
            // Touch is the default control, so tilt leaves the yaw at 0 while a drag on
            // TouchScreen turns it.
            GameRun.Type("tilt 0.5 -0.6", "frames 5");
            Assert.Equal(0, camera.yaw);
            GameRun.Type("drag TouchScreen 360 0", "wait 6");
            Assert.InRange(camera.yaw, 20, 60);

            // After the switch to tilt a drag no longer turns the camera. Level tilt for 30 frames
            // drives the pitch to 20 and holds it there; a tilt of -1 for 60 frames drives it to
            // -40 and holds it there. These are the two limits.
            EventManager.SetCameraControl((int)ControlType.Tilt);
            float yaw = camera.yaw;
            GameRun.Type("tilt 0 0", "drag TouchScreen 360 0", "frames 30");
            Assert.Equal(yaw, camera.yaw);
            Assert.Equal(20, camera.CurrentMovementRotation.x);
            GameRun.Type("tilt 0 -1", "frames 60");
            Assert.Equal(-40, camera.CurrentMovementRotation.x);
        }

        [Fact]
        public void TheZoomButtonStepsToTheCrowsNestAndTheScopeAndBackAndTheMissionsEndResetsIt()
        {
            var player = Play(1);
            var camera = One<GameCamera>();
            var zoom = One<CameraZoom>();
            var nest = player.GetComponentInChildren<CrowsNest>();

            // Each zoom step is read half a second after the click. The first step is the crow's
            // nest: field of view 30, camera 5 back from the nest along its own view at height 0,
            // scope shown and sensitivity halved.
            GameRun.Type("click Zoom", "wait 0.5");
            Assert.Equal(new[] { 30f, 5, 0 }, new[] { camera.FieldOfView, camera.ZoomDistance, camera.height });
            Near(nest.transform.position - camera.transform.forward * 5, camera.transform.position);
            Assert.True(zoom.scope.activeSelf);
            Assert.Equal(0.5f, camera.CameraSensitivityModifier);

            // The second step is the scope: field of view 10, distance 1, and yaw held to between
            // -10 and 10 degrees.
            GameRun.Type("click Zoom", "wait 0.5");
            Assert.Equal(new[] { 10f, 1 }, new[] { camera.FieldOfView, camera.ZoomDistance });
            Assert.Equal(new[] { -10f, 10 }, new[] { camera.MinYawAngle, camera.MaxYawAngle });

            // The third click returns to the normal view: field of view 60, no zoom distance,
            // height 12, scope hidden, full sensitivity, camera again 12 up and 40 back from the
            // ship.
            GameRun.Type("click Zoom", "wait 0.5");
            Assert.Equal(new[] { 60f, 0, 12 }, new[] { camera.FieldOfView, camera.ZoomDistance, camera.height });
            Assert.False(zoom.scope.activeSelf);
            Assert.Equal(1, camera.CameraSensitivityModifier);
            Near(player.transform.position + new Vector3(0, 12, -40), camera.transform.position);

            // Zoomed in once more, then the mission's failure alone must undo the zoom, with no
            // further click.
            GameRun.Type("click Zoom", "wait 0.5");
            MissionEvents.MissionFail();
            GameRun.Type("wait 0.5");
            Assert.Equal(60, camera.FieldOfView);
            Assert.False(zoom.scope.activeSelf);
        }

        [Fact]
        public void FieldOfViewZoomGivesBackThePitchItTookAndAResetAtLevelZeroLeavesIt()
        {
            Play(1);
            var camera = One<GameCamera>();
            // Switched to field-of-view zoom after loading. A failure at zoom level zero must
            // leave the pitch as it is; one zoom lowers it by 12, and the next failure gives those
            // 12 back.
            One<CameraZoom>().zoomtype = CameraZoom.ZoomType.FieldOfView;
            float pitch = camera.CurrentMovementRotation.x;

            MissionEvents.MissionFail();
            Assert.Equal(pitch, camera.CurrentMovementRotation.x);
            GameRun.Type("click Zoom");
            Assert.Equal(pitch - 12, camera.CurrentMovementRotation.x);
            MissionEvents.MissionFail();
            Assert.Equal(pitch, camera.CurrentMovementRotation.x);
        }

        [Fact]
        public void FiringShakesTheCameraByTheGunsIntensityButNotWhileZoomed()
        {
            Play(1);
            foreach (var ship in GameObject.FindGameObjectsWithTag("Enemy"))
                ship.transform.position += new Vector3(0, 0, 5000);
            Engine.Wait(1);
            var view = Camera.main.transform;
            // The main camera's local offset is the shake, and it is zero at rest.
            Assert.Equal(Vector3.zero, view.localPosition);

            float shake = 0;
            GameRun.Type("click Fire");
            // Engine.Frame runs as the loop's step, so the largest offset over the ten frames
            // after the shot is kept.
            for (int i = 0; i < 10; i++, Engine.Frame())
                shake = Mathf.Max(shake, view.localPosition.magnitude);
            // 5 × √3 ≈ 8.66 is the length of an offset of 5 on each of the three axes; the peak
            // must lie between 1 and that.
            Assert.InRange(shake, 1f, 5f * Mathf.Sqrt(3));
            Engine.Wait(1);
            Assert.Equal(Vector3.zero, view.localPosition);

            // While zoomed, firing leaves the offset at zero.
            GameRun.Type("click Zoom", "wait 1", "click Fire", "frames 5");
            Assert.Equal(Vector3.zero, view.localPosition);
        }

        [Fact]
        public void TheRadarShowsThePlayerShipsTargetsAndDestinationUntilTheyGo()
        {
            var player = Play(1);
            var radar = One<GameRadar>();
            var ambush = GameObject.Find("enemy_ambush Destroyer");
            // Maps a target's name to the sprite name of its blip; Single throws if the target has
            // no blip or more than one.
            Func<string, string> sprite = name => radar.Blips.Single(b => b.target.name == name).image.sprite.name;
            Assert.True(radar.PlayerBlip.gameObject.activeSelf);
            Assert.Equal("TargetBlip", sprite(ambush.name));
            Assert.Equal("EnemyBlip", sprite("enemy_Wanderer Cruiser"));
            Assert.Equal("AllyBlip", sprite("ally_convoy Destroyer"));
            Assert.Equal(4, radar.Blips.Count);

            ambush.GetComponent<Health>().TakeDamage(10000);
            Engine.Frames(2);
            // Once the ambush is sunk its blip goes and a destination blip for ConvoyCourse
            // appears. The radar then holds exactly one child besides the blips.
            Assert.DoesNotContain(radar.Blips, b => b.target == ambush.transform);
            Assert.Equal("DestinationBlip", sprite("ConvoyCourse"));
            Assert.Equal(radar.Blips.Count, radar.transform.childCount - 1);

            // With the player moved to (0, 0, 600), the ConvoyCourse blip must be gone within
            // three frames.
            player.transform.position = new Vector3(0, 0, 600);
            Engine.Frames(3);
            Assert.DoesNotContain(radar.Blips, b => b.target.name == "ConvoyCourse");
        }

        [Fact]
        public void BlipsTurnWithTheCameraStayOnTheRimAndGoWithTheirShip()
        {
            Play(1);
            var radar = One<GameRadar>();
            // Near is registered twice below but must get exactly one blip. With yaw 90, Near (500
            // along +x) is expected 50 straight up. Far (5000 along -z) is expected on the right
            // at 100, held on the rim rather than beyond it.
            One<GameCamera>().yaw = 90;
            var near = new GameObject("Near").transform;
            near.position = new Vector3(500, 0, 0);
            var far = new GameObject("Far").transform;
            far.position = new Vector3(0, 0, -5000);
            EventManager.RegisterEnemy(near);
            EventManager.RegisterEnemy(near);
            EventManager.RegisterEnemy(far);
            Engine.Frames(2);

            Assert.Single(radar.Blips, b => b.target == near);
            Func<Transform, Vector2> at = t => radar.Blips.Single(b => b.target == t).image.GetComponent<RectTransform>().anchoredPosition;
            Assert.True((at(near) - new Vector2(0, 50)).magnitude < 0.1f, at(near).ToString());
            Assert.True((at(far) - new Vector2(100, 0)).magnitude < 0.1f, at(far).ToString());

            // Destroying a target's object removes its blip within two frames.
            UnityEngine.Object.Destroy(near.gameObject);
            Engine.Frames(2);
            Assert.DoesNotContain(radar.Blips, b => b.target == near);
        }

        [Fact]
        public void TheSteeringTutorialGoesFromDrivingToLookingToTheRadarAndEndsWithTheMission()
        {
            // Mission 0 opens the steering tutorial on Page1, with the harbour target and the
            // radar hidden.
            var player = Play(0);
            var tutorial = One<SteeringTutorial>();
            var harbour = tutorial.Target;
            Assert.Equal("Page1", Page(tutorial));
            Assert.False(harbour.activeSelf);
            Assert.False(GameObject.Find("GameGUI").transform.Find("Radar").gameObject.activeSelf);

            // With the throttle forward, Page1 still shows after 20 s and has given way to Page2
            // by 26 s.
            GameRun.Type("drag Throttle 100 0", "wait 20");
            Assert.Equal("Page1", Page(tutorial));
            GameRun.Type("wait 6");
            Assert.Equal("Page2", Page(tutorial));

            // With touch control a camera-turning drag goes past Page3 to Page4, which shows the
            // harbour and the radar.
            GameRun.Type("drag TouchScreen 700 0", "wait 4");
            Assert.Equal("Page4", Page(tutorial));
            Assert.True(harbour.activeSelf);
            Assert.True(One<GameRadar>().gameObject.activeInHierarchy);

            // Reaching the harbour's position moves the tutorial to Page5.
            player.transform.position = harbour.transform.position;
            Engine.Frames(3);
            Assert.Equal("Page5", Page(tutorial));
        }

        [Fact]
        public void WithTiltTheSteeringTutorialShowsTheTiltPageAndOnlyNonzeroTiltCounts()
        {
            Play(0, () => { Account.Instance.RotateControls = ControlType.Tilt; });
            var tutorial = One<SteeringTutorial>();

            // With tilt chosen, the same throttle and 26 s lead to Page3 instead of Page2.
            GameRun.Type("drag Throttle 100 0", "wait 26");
            Assert.Equal("Page3", Page(tutorial));
            // Tilt of 0.2 for 2 s, then none for 3 s, leaves Page3. Tilting again for 1.5 s
            // reaches Page4; the level tilt in between counts for nothing.
            GameRun.Type("tilt 0.2 -0.6", "wait 2", "tilt 0 0", "wait 3");
            Assert.Equal("Page3", Page(tutorial));
            GameRun.Type("tilt 0.2 -0.6", "wait 1.5");
            Assert.Equal("Page4", Page(tutorial));
        }

        [Fact]
        public void TheShootingTutorialStepsThroughFireTargetKillSpecialsAndRepairThenRestoresTheStock()
        {
            // Mission 24 is the shooting tutorial. The player owns 2 torpedoes before it starts,
            // and during it the stock reads 2, 1, 1 for torpedo, repair and airstrike.
            var player = Play(24, () => { Account.Instance.SpecialPowerAmounts[SpecialType.Torpedo] = 2; });
            var tutorial = One<ShootingTutorial>();
            var gui = GameObject.Find("GameGUI").transform;
            var stock = Account.Instance.SpecialPowerAmounts;
            Assert.Equal(new[] { 2, 1, 1 }, new[] { stock[SpecialType.Torpedo], stock[SpecialType.Repair], stock[SpecialType.Airstrike] });

            GameRun.Type("click Fire", "wait 0.5");
            Assert.Equal("Page2", Page(tutorial));
            // Fire, a camera-turning drag of -740, then a torpedo and the ambush's sinking step
            // the tutorial from Page2 to Page4, which hides the fire and repair buttons.
            GameRun.Type("drag TouchScreen -740 0", "wait 5");
            Assert.Equal("Page3", Page(tutorial));
            GameRun.Type("click Torpedo", "frames 2");
            GameObject.Find("enemy_ambush Destroyer").GetComponent<Health>().TakeDamage(10000);
            Engine.Frame();
            Assert.Equal("Page4", Page(tutorial));
            Assert.False(gui.Find("NewControls/Fire").gameObject.activeSelf);
            Assert.False(gui.Find("NewControls/Power-Ups/Repair").gameObject.activeSelf);

            // Torpedo, airstrike, torpedo lead to Page5 with the torpedo count still at 2, the
            // player at half health and no repair saved in SecurePlayerPrefs.
            GameRun.Type("click Torpedo", "click Airstrike", "click Torpedo");
            Assert.Equal("Page5", Page(tutorial));
            Assert.Equal(2, stock[SpecialType.Torpedo]);
            var health = player.GetComponent<Health>();
            Assert.Equal(health.StartHealth / 2, health.CurrentHealth, 0);
            Assert.Equal(0, SecurePlayerPrefs.GetInt("Repair", 0));

            // Repair moves the tutorial to Page6, and 1.5 s later the Victory screen shows.
            GameRun.Type("click Repair", "wait 3");
            Assert.Equal("Page6", Page(tutorial));
            GameRun.Type("wait 1.5");
            Assert.True(GameObject.Find("Victory").activeSelf);

            // Back in the menu the stock is the player's own again: 2 torpedoes and no repair or
            // airstrike, both in the account and in SecurePlayerPrefs. There a default of -1 would
            // reveal a key that was never written.
            EventManager.LoadMenu();
            Scenes.WaitForLoading();
            Assert.Equal(new[] { 2, 0, 0 }, new[] { stock[SpecialType.Torpedo], stock[SpecialType.Repair], stock[SpecialType.Airstrike] });
            Assert.Equal(new[] { 2, 0, 0 }, new[] { "Torpedo", "Repair", "Airstrike" }.Select(s => SecurePlayerPrefs.GetInt(s, -1)));
        }

        [Fact]
        public void SceneEffectsUpdateTheirObjectsEachFrame()
        {
            var player = Play(1);
            var view = Camera.main.transform;
            player.transform.position = new Vector3(100, 5, 200);
            var lamp = GameObject.Find("Lamp").transform;
            var mast = player.transform.Find("RadarMast");
            float lampTurn = lamp.localEulerAngles.y, mastTurn = mast.localEulerAngles.y;
            var pulse = lamp.GetComponent<ShaderPulse>().material;
            Color before = pulse.GetColor("_Color");
            var fire = GameObject.Find("Fire").transform;

            GameRun.Type("frames 4");
            // The water stays under the ship: its x and z, at height 0.
            Near(new Vector3(100, 0, 200), GameObject.Find("Water").transform.position);
            // Four frames turn the lamp by 4 × 3 = 12 and the mast by 4 × 6 = 24 degrees, wrapped
            // into 0–360 by Mathf.Repeat: a lamp at 355 would read 7.
            Assert.Equal(Mathf.Repeat(lampTurn + 4 * 3, 360), lamp.localEulerAngles.y, 1);
            Assert.Equal(Mathf.Repeat(mastTurn + 4 * 6, 360), mast.localEulerAngles.y, 1);
            Assert.NotEqual(before, pulse.GetColor("_Color"));
            // The label faces the same way as the camera, and the arrow points from itself toward
            // the camera.
            Near(view.forward, GameObject.Find("Label").transform.forward);
            var arrow = GameObject.Find("Arrow").transform;
            Near((view.position - arrow.position).normalized, arrow.forward);

            // Firing makes the fire grow above scale 1, and within 2 s it is back at 1.
            GameRun.Type("click Fire");
            Assert.True(fire.localScale.x > 1);
            GameRun.Type("wait 2");
            Assert.Equal(1, fire.localScale.x, 2);
        }
    }
}
