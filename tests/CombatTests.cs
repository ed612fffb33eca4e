/*
 * Plays Mission 1, or small hand-built scenes, to check combat. The checks cover the chosen ship's
 * stats and guns, driving, firing and damage, specials and their stock, pickups, AI ship setup,
 * sinking and pooling, gun arcs and fire rate, and pickup drops. StartMission starts a run on a
 * fresh prefs path, lets a test change the account or prefs before the mission scenes load, waits
 * for them and two frames, then returns the Player. Tests that skip the mission build their
 * objects after Engine.Reset or GameRun.Start. Handlers added to EventManager's static events are
 * removed before asserting, so they don't outlive the test.
 */
using System;
using System.Linq;
using Example;
using PathologicalGames;
using StandIn;
using UnityEngine;
using WelbeVel.Serialize;
using Xunit;

namespace Tests
{
    public class CombatTests
    {
        /// <summary>
        /// From the menu into Mission 1, as the menu's mission button starts it.
        /// </summary>
        static Player StartMission(Action beforeStart = null)
        {
            GameRun.Start(GameRun.NewPrefsPath());
            if (beforeStart != null)
                beforeStart();
            EventManager.SetCampain(0);
            EventManager.SetMission(1);
            LoadInScenes.Instance.StartScenes();
            Scenes.WaitForLoading();
            Engine.Frames(2);
            return GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
        }

        static Health Ship(string name)
        {
            return GameObject.Find(name).GetComponent<Health>();
        }

        static int Count<T>(string name) where T : Component
        {
            // Counts only active objects whose name starts with the prefix, so inactive copies are
            // left out.
            return UnityEngine.Object.FindObjectsOfType<T>().Count(x => x.name.StartsWith(name) && x.gameObject.activeInHierarchy);
        }

        [Fact]
        public void TheSelectedShipComesWithItsUpgradesAndCommander()
        {
            var player = StartMission(() =>
            {
                Account.Instance.CurrentShipIndex = 1;
                // Upgrade levels are saved under the ship's stats key before the mission loads, so
                // the ship built for it reads them: speed 5, armor 3, primary gun 5.
                var stats = CharacterShip.CreateDefaultShipsStats(true);
                stats.GetUpgrade(UpgradeSlotType.Speed).Level = 5;
                stats.GetUpgrade(UpgradeSlotType.Armor).Level = 3;
                stats.GetUpgrade(UpgradeSlotType.PrimairyGun).Level = 5;
                SecurePlayerPrefs.SetString("USSGato_Stats", stats.XmlSerializeToString());
            });
            var data = (PlayerShipData)Resources.Load<ShipDataObject>("ShipData/USSGato");
            var commander = Database.Instance.Commanders[Account.Instance.CurrentCommandorIndex];

            Assert.Equal("USSGato", player.ShipID);
            // Speed level 5 is expected to give MaxSpeed, and armor level 3 to lie 0.6 of the way
            // from MinArmor to MaxArmor; each adds the commander's share.
            Assert.Equal(data.MaxSpeed + data.CommanderSpeed * commander.Speed, player.Speed, 3);
            Assert.Equal(Mathf.Lerp(data.MinArmor, data.MaxArmor, 0.6f) + data.CommanderArmor * commander.Armor, player.GetComponent<Health>().StartHealth, 3);
            // The single controllable fireable is the primary one, and its guns must all come from
            // objects named PrimaryManualGunsA3.
            var primary = player.GetComponents<PlayerFireable>().Single(f => f.Controllable);
            Assert.All(primary.Guns, g => Assert.StartsWith("PrimaryManualGunsA3", g.name));
        }

        [Fact]
        public void ControlsDriveTheShipAndASpeedPickupBoostsItForTenSeconds()
        {
            var player = StartMission();

            // With the throttle forward, the test expects 1.5 × Speed after 9 s and plain Speed 10
            // s later.
            GameRun.Type("drag Throttle 80 0", "wait 9");
            Assert.Equal(player.Speed * 1.5f, player.CurrentSpeed, 3);
            GameRun.Type("wait 10");
            Assert.Equal(player.Speed, player.CurrentSpeed, 3);

            // A rightward drag on Steering turns the ship to a heading between 10 and 90 degrees
            // within 2 s.
            GameRun.Type("drag Steering 40 0", "wait 2");
            Assert.InRange(player.transform.eulerAngles.y, 10f, 90f);

            // A drag of -120 reverses the throttle fully: the ship is at -Speed after 15 s.
            GameRun.Type("drag Throttle -120 0", "wait 15");
            Assert.Equal(-player.Speed, player.CurrentSpeed, 3);
        }

        [Fact]
        public void TheJoystickChosenInTheSettingsTakesThePaddlesPlaceAndDrivesTheShip()
        {
            var player = StartMission(() => { Account.Instance.MovementControls = ThrottleType.Joystick; });
            // With the joystick chosen the paddles object is absent, so Find gives null, which
            // converts to false.
            Assert.False(GameObject.Find("GameGUI/NewControls/Paddels"));

            // A single joystick drag both drives the ship forward and turns it.
            GameRun.Type("drag Joystick 50 100", "wait 3");
            Assert.True(player.CurrentSpeed > 0);
            Assert.InRange(player.transform.eulerAngles.y, 10f, 90f);
        }

        [Fact]
        public void TheFireButtonsShellsHitTheEnemyAndSideGunsFireByThemselves()
        {
            var player = StartMission();
            var enemy = Ship("enemy_ambush Destroyer");

            // Enemy health scales with difficulty: 300 times the requested factor.
            Assert.Equal(300 * EventManager.RequestDifficulty(), enemy.StartHealth, 3);
            // Fires up to ten times, 1.1 s apart, and stops at the first hit.
            for (int i = 0; i < 10 && enemy.CurrentHealth == enemy.StartHealth; i++)
                GameRun.Type("click Fire", "wait 1.1");
            Assert.True(enemy.CurrentHealth < enemy.StartHealth);
            Assert.Equal(player.transform, enemy.lastAttacker);

            float health = enemy.CurrentHealth;
            // After the player is moved to (-60, 0, 300), the enemy must lose health within 2 s
            // with no Fire click.
            player.transform.position = new Vector3(-60, 0, 300);
            GameRun.Type("wait 2");
            Assert.True(enemy.CurrentHealth < health);
        }

        [Fact]
        public void AnAIShipsGunsFireAgainWhenReEnabledAndTheShipCanBeHidden()
        {
            var player = StartMission().GetComponent<Health>();
            var enemy = Ship("enemy_ambush Destroyer");
            var guns = enemy.GetComponent<GroundFireable>();
            // Turning the enemy's guns off and on again must not stop them: the player loses
            // health over the next 20 s.
            guns.enabled = false;
            guns.enabled = true;
            float health = player.CurrentHealth;
            GameRun.Type("wait 20");
            Assert.True(player.CurrentHealth < health);

            // Hiding the enemy must print nothing that contains Exception.
            Assert.DoesNotContain("Exception", GameRun.Printed(() => enemy.gameObject.SetActive(false)));
        }

        [Fact]
        public void AnEnemyHitInASceneWithoutTheHitMarkerStillTakesTheDamage()
        {
            GameRun.Start(GameRun.NewPrefsPath());
            // A bare Enemy-tagged Health with no mission around it, expected to start at 100, so
            // 40 damage leaves 60.
            var health = new GameObject("Target") { tag = "Enemy" }.AddComponent<Health>();
            GameRun.Type("frames 1");

            health.TakeDamage(40);
            Assert.Equal(60, health.CurrentHealth, 3);
        }

        [Fact]
        public void SpecialsUseOneFromTheStockAndRepairHeals()
        {
            var player = StartMission();
            var stock = Account.Instance.SpecialPowerAmounts;
            // Stock is set after loading. A Torpedo click with stock left fires 3 shells, so the
            // second click, at stock 0, adds none.
            stock[SpecialType.Torpedo] = 1;
            stock[SpecialType.Missile] = 1;
            stock[SpecialType.Repair] = 1;

            GameRun.Type("click Torpedo", "click Torpedo", "click Missile");
            Assert.Equal(3, Count<StraightShell>("Torpedo"));
            Assert.Equal(1, Count<HomingProjectile>("Missile"));
            Assert.Equal(0, stock[SpecialType.Torpedo] + stock[SpecialType.Missile]);

            var health = player.GetComponent<Health>();
            // After 250 damage, Repair restores the full StartHealth and uses up the one repair.
            health.TakeDamage(250);
            GameRun.Type("click Repair");
            Assert.Equal(health.StartHealth, health.CurrentHealth);
            Assert.Equal(0, stock[SpecialType.Repair]);
        }

        [Fact]
        public void ThePowerUpButtonsShowTheStockLeft()
        {
            var player = StartMission();
            Func<string> torpedoes = () => GameObject.Find("GameGUI/NewControls/Power-Ups/Torpedo/Amount").GetComponent<UnityEngine.UI.Text>().text;
            // The counter starts at 0 on a fresh account; a torpedo pickup dropped on the ship
            // raises it to 1 within two frames.
            Assert.Equal("0", torpedoes());

            UnityEngine.Object.Instantiate(Database.Instance.GetPickup(PickupType.Torpedo).Prefab, player.transform.position, Quaternion.identity);
            GameRun.Type("frames 2");
            Assert.Equal("1", torpedoes());
            GameRun.Type("click Torpedo");
            int fired = Count<StraightShell>("Torpedo");
            Assert.Equal("0", torpedoes());
            // With the stock at 0 a click fires no new torpedoes.
            GameRun.Type("click Torpedo");
            Assert.Equal(fired, Count<StraightShell>("Torpedo"));
        }

        [Fact]
        public void SetAIMakesEnemiesAndAlliesAndADestroyedEnemyIsCountedSunkAndRecycled()
        {
            StartMission();
            var enemy = Ship("enemy_ambush Destroyer");
            var ally = Ship("ally_convoy Destroyer");
            // GetType() == typeof(Enemy) requires Enemy itself, not a subclass.
            Assert.True(enemy is EnemyHealth && enemy.tag == "Enemy" && enemy.GetComponent<Enemy>().GetType() == typeof(Enemy));
            Assert.True(ally is AllyHealth && ally.tag == "Ally" && ally.GetComponent<AllyShip>() != null);
            var model = enemy.GetComponentInChildren<IsShipVisible>().transform;
            Transform lost = null;
            EventManager.GenericDelegate<Transform> onLost = t => lost = t;
            // The handler is removed right after the kills, since EventManager's events are static
            // and would keep it for later tests.
            EventManager.OnAllyKilled += onLost;

            enemy.TakeDamage(1000);
            // Only the enemy's kill is counted at this point, before the ally is sunk.
            Assert.Equal(1, GameStats.Instance.UnitsDestroyed);
            ally.TakeDamage(1000);
            EventManager.OnAllyKilled -= onLost;
            Assert.Equal(ally.transform, lost);

            // After 120 s the sunk enemy is destroyed, so UnityEngine.Object's == treats it as
            // null, and its model is no longer spawned in the Ships pool.
            GameRun.Type("wait 120");
            Assert.True(enemy == null);
            Assert.False(PoolManager.Pools["Ships"].IsSpawned(model));
        }

        [Fact]
        public void APlaceholderAShipLeftInThePoolNoLongerSwapsThatShip()
        {
            StartMission();
            var enemy = Ship("enemy_ambush Destroyer").GetComponent<IsShipVisibleListener>();
            var placeholder = enemy.GetComponentInChildren<IsShipVisible>();
            // Once the placeholder comes into view it must be free in the pool: the next request
            // for a placeholder returns that same object.
            placeholder.OnBecameVisible();
            Assert.Same(placeholder.gameObject, EventManager.RequestEnemy(Resources.Load<GameObject>("Ships/Placeholder")));

            // The ship's current placeholder goes out of view. The old placeholder, now in the
            // pool, coming into view must leave the ship's VisibilityState false.
            enemy.GetComponentInChildren<IsShipVisible>().OnBecameInvisible();
            placeholder.OnBecameVisible();
            Assert.False(enemy.VisibilityState);
        }

        [Fact]
        public void AShipOfNoSizeStillSinksToTheEnd()
        {
            Engine.Reset();
            // Seeded so that each run draws the same random values.
            UnityEngine.Random.InitState(1);
            for (int i = 0; i < 6; i++)
                new GameObject("Ship").AddComponent<Ship>().gameObject.AddComponent<ShipDeath>();
            Engine.Frames(2);
            int sunk = 0;
            foreach (var death in UnityEngine.Object.FindObjectsOfType<ShipDeath>())
                death.DoDeath(() => sunk++);

            Engine.Wait(120);
            Assert.Equal(6, sunk);
        }

        [Fact]
        public void PickupsPayTheAccountFillTheStockAndRepair()
        {
            var player = StartMission();
            var health = player.GetComponent<Health>();
            // The 300 damage comes first. Gold, Cash, Torpedo and Repair dropped on the ship then
            // add 5 hard and 250 soft currency and one torpedo, and health ends at 0.75 of
            // StartHealth.
            health.TakeDamage(300);

            var pickups = new[] { PickupType.Gold, PickupType.Cash, PickupType.Torpedo, PickupType.Repair }
                .Select(t => UnityEngine.Object.Instantiate(Database.Instance.GetPickup(t).Prefab, player.transform.position, Quaternion.identity)).ToList();
            GameRun.Type("frames 2");

            Assert.Equal(5, Account.Instance.HardCurrency);
            Assert.Equal(250, Account.Instance.SoftCurrency);
            Assert.Equal(1, Account.Instance.SpecialPowerAmounts[SpecialType.Torpedo]);
            Assert.Equal(health.StartHealth * 0.75f, health.CurrentHealth, 3);
            // Each pickup is destroyed once collected, so == null holds for all four.
            Assert.All(pickups, p => Assert.True(p == null));
        }

        [Fact]
        public void ThePlayersShipDestroyedRaisesPlayerKilledOnce()
        {
            var player = StartMission();
            int killed = 0;
            EventManager.Event onKilled = () => killed++;
            EventManager.OnPlayerKilled += onKilled;

            // A second hit after death must not raise the event again, and health stays at 0
            // rather than going below it.
            player.GetComponent<Health>().TakeDamage(10000);
            player.GetComponent<Health>().TakeDamage(10);
            EventManager.OnPlayerKilled -= onKilled;

            Assert.Equal(1, killed);
            Assert.Equal(0, player.GetComponent<Health>().CurrentHealth);
        }

        /// <summary>
        /// A minimal Fireable whose Fire hands a target point to OnFireCommand.
        /// </summary>
        sealed class Guns : Fireable
        {
            public void Fire(Vector3 target) { OnFireCommand(target, null, true); }
        }

        [Fact]
        public void OneShotsDamageIsSplitOverEveryBarrel()
        {
            GameRun.Start(GameRun.NewPrefsPath());
            var target = new GameObject("Target") { tag = "Ally" };
            target.transform.position = new Vector3(0, 0, 50);
            target.AddComponent<BoxCollider>().size = new Vector3(40, 40, 4);
            var health = target.AddComponent<Health>();
            var guns = new GameObject("Ship").AddComponent<Guns>();
            guns.ProjectileType = ProjectileType.FlakCannon;
            // Two guns with two barrels each, at x = -2, 2, 8 and 12, all within the 40-wide box
            // centred on x 0 and 50 units ahead.
            for (int i = 0; i < 2; i++)
            {
                var gun = new GameObject("Gun").AddComponent<Gun>();
                gun.MuzzleFlashes = new ParticleSystem[0];
                gun.FirePositions = new[] { new GameObject("Barrel").transform, new GameObject("Barrel").transform };
                gun.FirePositions[0].position = new Vector3(10 * i - 2, 0, 0);
                gun.FirePositions[1].position = new Vector3(10 * i + 2, 0, 0);
                guns.Guns.Add(gun);
            }
            guns.SetGunValues(80, 1, 400);
            GameRun.Type("frames 1");

            guns.Fire(target.transform.position);
            GameRun.Type("wait 1");

            // Health starts at 100, so 20 left means the shot took 80 in all across the four
            // barrels, 20 each, not 80 per barrel.
            Assert.Equal(20f, health.CurrentHealth, 3);
        }

        [Fact]
        public void AGunFiresOnlyInsideItsArcAndAtItsFireRate()
        {
            Engine.Reset();
            var gun = new GameObject("Gun").AddComponent<Gun>();
            gun.transform.SetParent(new GameObject("Ship").transform);
            // An arc from -90 to 90 about the gun's facing on its ship.
            gun.SetRotationLimit(new Vector2(-90, 90));

            // 45 is inside the arc and fires, and an immediate second try fails, so the test waits
            // 1.1 s between shots. 300, which is -60, is inside; 180 is outside.
            gun.Rotate(45);
            Assert.True(gun.CanAttack(1));
            Assert.False(gun.CanAttack(1));
            Engine.Wait(1.1f);
            gun.Rotate(300);
            Assert.True(gun.CanAttack(1));
            Engine.Wait(1.1f);
            gun.Rotate(180);
            Assert.False(gun.CanAttack(1));
        }

        [Fact]
        public void AGunWhoseArcCrossesNorthFiresOnBothSidesOfIt()
        {
            Engine.Reset();
            var ship = new GameObject("Ship").transform;
            // Guns facing 10 and 350 straddle north. Facing + 60 and facing + 300 lie inside the
            // arc, and facing + 180 lies outside. For 350 that is 50 and 290, which fire, and 170,
            // which doesn't, even though 50 is below 350.
            foreach (float yaw in new[] { 10f, 350f })
            {
                var gun = new GameObject("Gun").AddComponent<Gun>();
                gun.transform.SetParent(ship);
                gun.transform.localEulerAngles = new Vector3(0, yaw, 0);
                gun.SetRotationLimit(new Vector2(-90, 90));

                gun.Rotate((yaw + 60) % 360);
                Assert.True(gun.CanAttack(1));
                Engine.Wait(1.1f);
                gun.Rotate((yaw + 300) % 360);
                Assert.True(gun.CanAttack(1));
                Engine.Wait(1.1f);
                gun.Rotate((yaw + 180) % 360);
                Assert.False(gun.CanAttack(1));
            }
        }

        [Fact]
        public void SpecialShipsFireTheirsFreeAndABlockedAirstrikeIsRefunded()
        {
            // Ship 1's torpedo fires 3 shells and its Fire launches a missile with no stock used.
            // Of two airstrikes only one aircraft appears, and the stock of 2 drops by just one.
            StartMission(() => Account.Instance.CurrentShipIndex = 1);
            var stock = Account.Instance.SpecialPowerAmounts;
            stock[SpecialType.Airstrike] = 2;
            EventManager.TargetChanged(Ship("enemy_ambush Destroyer").transform);

            GameRun.Type("click Torpedo", "click Fire", "click Airstrike", "click Airstrike");

            Assert.Equal(3, Count<StraightShell>("Torpedo"));
            Assert.Equal(1, Count<HomingProjectile>("Missile"));
            Assert.Equal(1, Count<BehaviorDesigner.Runtime.BehaviorTree>("Aircraft"));
            Assert.Equal(1, stock[SpecialType.Airstrike]);
        }

        [Fact]
        public void AQuarterOfTheDropsGivePickupsMostlyCash()
        {
            StartMission();
            // 1000 drops far from everything; picking by x = 5000 keeps only these. Between 200
            // and 280 must give a pickup, of exactly the five listed types, with cash more than
            // twice as common as any other type.
            for (int i = 0; i < 1000; i++)
                EventManager.DropPickup(new Vector3(5000, 0, 5000));

            var drops = UnityEngine.Object.FindObjectsOfType<Pickup>().Where(p => p.transform.position.x == 5000).GroupBy(p => p.Type).ToDictionary(g => g.Key, g => g.Count());
            Assert.InRange(drops.Values.Sum(), 200, 280);
            Assert.Equal(new[] { PickupType.Gold, PickupType.Cash, PickupType.Repair, PickupType.Airstrike, PickupType.Torpedo }.OrderBy(t => t), drops.Keys.OrderBy(t => t));
            Assert.True(drops[PickupType.Cash] > 2 * drops.Where(d => d.Key != PickupType.Cash).Max(d => d.Value));
        }
    }
}
