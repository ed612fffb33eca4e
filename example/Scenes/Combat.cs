/*
 * Builds the fighting as prefab factories and scene contents. RegisterPrefabs stores one factory
 * per path with Engine, and Essentials and Mission1 later ask Resources.Load for those same paths
 * ("Player", "FX/EnemyDestroyed", "Pickups/..."), so the registrations have to come first.
 * Essentials creates the managers, the two pools and the battle HUD, then hands the HUD to
 * Battle.Essentials, which looks up the controls it makes by name. Every ship, gun and shell is
 * assembled from plain GameObjects with Child, and each Child call places its object by local
 * position under a parent.
 */
using System.Globalization;
using System.Linq;
using BehaviorDesigner.Runtime;
using PathologicalGames;
using StandIn;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The fighting: the player's ship, the shells, guns, pickups and AI ship models as prefabs, and
    /// what the mission scenes held of it: the essentials' managers, pools and on-screen controls,
    /// and the mission's player spawner and AI ships (set up by SetAI).
    /// </summary>
    public static class Combat
    {
        /// <summary>
        /// Nothing is built here. Each RegisterPrefab call stores a lambda that builds a fresh
        /// object when its path is loaded, so values such as shell speeds are applied per load.
        /// </summary>
        public static void RegisterPrefabs()
        {
            // The project's layer matrix: the special powers' shells pass through each other and the player.
            var layers = new[] { "SpecialPower", "EnemyDetection", "Player" }.Select(LayerMask.NameToLayer).ToArray();
            // Both loops cover all three layers, including a equal to b, which gives nine calls;
            // each layer therefore also ignores collisions with itself.
            foreach (int a in layers)
                foreach (int b in layers)
                    Physics.IgnoreLayerCollision(a, b);
            Engine.RegisterPrefab("Player", PlayerShip);
            Engine.RegisterPrefab("Projectiles/FlakCannon", () => Shell<StraightShell>("FlakCannon", 1).gameObject);
            Engine.RegisterPrefab("Projectiles/Torpedo", () => Shell<StraightShell>("Torpedo", 2).gameObject);
            Engine.RegisterPrefab("Projectiles/Missile", () => Shell<HomingProjectile>("Missile", 1).gameObject);
            Engine.RegisterPrefab("Projectiles/MachineGun", MachineGun);
            // The foreach variable is a new variable on each pass, so each lambda keeps its own
            // gun name, for example "Guns/SideGunsD1" builds a gun named SideGunsD1. With a null
            // parent the gun sits at the scene root.
            foreach (string gun in new[] { "PrimaryManualGunsA1", "PrimaryManualGunsA2", "PrimaryManualGunsA3", "SideGunsD1", "SideGunsD2", "EnemyGuns" })
                Engine.RegisterPrefab("Guns/" + gun, () => MakeGun(gun, null).gameObject);
            foreach (ShipType type in new[] { ShipType.Destroyer, ShipType.Cruiser, ShipType.Battleship })
                Engine.RegisterPrefab("Ships/" + type, () => ShipModel(type.ToString()));
            Engine.RegisterPrefab("Ships/Placeholder", () => ShipModel(null));
            Engine.RegisterPrefab("FX/EnemyDestroyed", () => Effect<HitEffect>("EnemyDestroyed", 3).gameObject);
            Engine.RegisterPrefab("Aircraft", Aircraft);
            // Each value is fixed into its pickup factory at registration and is copied onto every
            // pickup later loaded from "Pickups/<type>".
            Pickup(PickupType.Gold, 5);
            Pickup(PickupType.Cash, 250);
            Pickup(PickupType.Repair, 0.25f);
            Pickup(PickupType.Airstrike, 1);
            Pickup(PickupType.Torpedo, 1);
            Pickup(PickupType.Speed, 0.5f);
        }

        /// <summary>
        /// The managers, pools and the battle HUD with its controls.
        /// </summary>
        public static void Essentials()
        {
            // One object carries all four managers; the game manager gets the "FX/EnemyDestroyed"
            // prefab registered above.
            var managers = new GameObject("Managers");
            managers.AddComponent<SpawnManager>();
            managers.AddComponent<GameManager>().EnemyDestroyedEffect = Resources.Load<GameObject>("FX/EnemyDestroyed");
            managers.AddComponent<GameStats>();
            managers.AddComponent<PickupManager>();
            // The pool names "Projectiles" and "Ships" are what the SpawnPool components register
            // under; only the names tell them apart.
            new GameObject("ProjectilesPool").AddComponent<SpawnPool>().poolName = "Projectiles";
            new GameObject("ShipsPool").AddComponent<SpawnPool>().poolName = "Ships";
            new GameObject("ParticlePool") { tag = "ParticlePool" };
            var hitmarker = new GameObject("Hitmarker") { tag = "Hitmarker" };
            hitmarker.AddComponent<AudioSource>();
            hitmarker.AddComponent<Animator>();

            // The GUI panel has no parent. "NewControls" and "Fire" below must keep those names,
            // because Battle.Essentials finds them with Find.
            var gui = Ui.Panel("GameGUI", null);
            var input = gui.AddComponent<GUIInputController>();
            var controls = Ui.Panel("NewControls", gui.transform).transform;
            // The panel is named after the ThrottleType enum member, so renaming the member
            // renames the panel.
            var paddles = Ui.Panel(ThrottleType.Paddels.ToString(), controls).transform;
            input.Steering = Lever("Steering", paddles);
            input.Throttle = Lever("Throttle", paddles);
            input.Joystick = Ui.Panel(ThrottleType.Joystick.ToString(), controls).AddComponent<Joystick>();
            input.Joystick.Stick = (RectTransform)Ui.Image("Stick", input.Joystick.transform).transform;
            var fire = Ui.Button<Button>("Fire", controls, "Fire").gameObject.AddComponent<TempFireButtonFix>();
            fire.GetComponent<Button>().onClick.AddListener(fire.OnFireButton);
            var powerUps = Ui.Panel("Power-Ups", controls).transform;
            // One button per special, named and labelled by the enum name. Its click passes the
            // enum's int to UseSpecial, and its "Amount" text child becomes the counter paired
            // with that type. The Select lambda's parameter is captured per button.
            input.SpecialAmounts = new[] { SpecialType.Torpedo, SpecialType.Missile, SpecialType.Airstrike, SpecialType.Repair }.Select(special =>
                new GUIInputController.SpecialAmount
                {
                    Type = special,
                    Amount = Ui.Text("Amount", Ui.Button<Button>(special.ToString(), powerUps, special.ToString(), () => input.UseSpecial((int)special)).transform, "")
                }).ToArray();

            var status = Ui.Panel("Status", gui.transform);
            var readout = status.AddComponent<StatusReadout>();
            readout.Ship = Ui.Text("Ship", status.transform, "");
            readout.Stock = Ui.Text("Stock", status.transform, "");
            readout.Fleet = Ui.Text("Fleet", status.transform, "");
            // This must stay last, because Battle.Essentials calls Find on "NewControls" and
            // "Fire", which only exist once the lines above have run.
            Battle.Essentials(gui.transform);
        }

        /// <summary>
        /// Mission 1: the player starts at the origin heading north; a convoy ally beside it, a
        /// destroyer ahead in gun range, a cruiser and a battleship further out, pickups on the way.
        /// </summary>
        public static void Mission1()
        {
            // The spawner takes the "Player" prefab that PlayerShip builds.
            new GameObject("PlayerSpawner").AddComponent<PlayerSpawner>().PlayerPrefab = Resources.Load<GameObject>("Player");
            // Arguments after the ship type are position, heading in degrees about Y, and forced
            // health. The ally heads 0, like the player; the enemies head 180, back toward the
            // origin.
            AiShip(SetAI.AItype.ally_convoy, ShipType.Destroyer, new Vector3(-60, 0, -120), 0, 300);
            AiShip(SetAI.AItype.enemy_ambush, ShipType.Destroyer, new Vector3(40, 0, 300), 180, 300);
            AiShip(SetAI.AItype.enemy_Wanderer, ShipType.Cruiser, new Vector3(300, 0, 900), 180, 600);
            AiShip(SetAI.AItype.enemy_protector, ShipType.Battleship, new Vector3(-300, 0, 1200), 180, 1200);
            var pickups = new[] { PickupType.Speed, PickupType.Torpedo, PickupType.Airstrike, PickupType.Gold, PickupType.Cash, PickupType.Repair };
            // Pickups are laid 50 apart along z starting at 100: Speed at z 100, up to Repair at z
            // 350 when i is 5.
            for (int i = 0; i < pickups.Length; i++)
                Object.Instantiate(Resources.Load<GameObject>("Pickups/" + pickups[i]), new Vector3(0, 0, 100 + 50 * i), Quaternion.identity);
        }

        /// <summary>
        /// The player ship: hull and rigidbody, a "Bank" child given to Player as the object it
        /// tilts, a flat bank curve of 1 across 0 to 1, death flames 8 up, the crow's nest and
        /// radar mast, the torpedo and missile launchers, and the airstrike and submarine fire with
        /// empty enable lists.
        /// </summary>
        static GameObject PlayerShip()
        {
            var go = new GameObject("Player") { tag = "Player" };
            go.AddComponent<Rigidbody>();
            Hull(go);
            var player = go.AddComponent<Player>();
            player.ShipObject = Child("Bank", go.transform, Vector3.zero);
            player.Acceleration = 4;
            player.RotationSpeed = 20;
            player.BankCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
            go.AddComponent<PlayerHealth>();
            var fire = Child("DeathFX", go.transform, new Vector3(0, 8, 0));
            fire.AddComponent<PlayDeathFX>().fire = new[] { Child("Flames", fire.transform, Vector3.zero).AddComponent<ParticleSystem>() };
            Battle.ShipParts(go.transform);
            Special(go, SpecialType.Torpedo, ProjectileType.Torpedo);
            Special(go, SpecialType.Missile, ProjectileType.Missile);
            var airstrike = go.AddComponent<AirstrikeSpawner>();
            airstrike.AircraftPrefab = Resources.Load<GameObject>("Aircraft");
            airstrike.enableOnPrimaryFire = new GameObject[0];
            go.AddComponent<SubmarineFire>().enableOnPrimaryFire = new GameObject[0];
            return go;
        }

        /// <summary>
        /// Adds one SpecialFireable per call, with a launcher built by MakeGun and named for
        /// instance "TorpedoLauncher". The launcher starts 13 up like every gun.
        /// </summary>
        static void Special(GameObject ship, SpecialType type, ProjectileType projectile)
        {
            var fireable = ship.AddComponent<SpecialFireable>();
            fireable.SpecialPowerType = type;
            fireable.ProjectileType = projectile;
            fireable.Guns.Add(MakeGun(type + "Launcher", ship.transform));
            // Only the torpedo launcher is moved from 13 up down to the ship's origin.
            if (type == SpecialType.Torpedo)
                fireable.Guns[0].transform.localPosition = Vector3.zero; // at the waterline
        }

        /// <summary>
        /// A turret 13 units up (above the hull) with one barrel 4 units ahead and a muzzle flash.
        /// </summary>
        static Gun MakeGun(string name, Transform parent)
        {
            // A null parent leaves the turret at the scene root, which is how the gun prefabs
            // registered above are built.
            var gun = Child(name, parent, new Vector3(0, 13, 0)).AddComponent<Gun>();
            gun.FirePositions = new[] { Child("FirePosition", gun.transform, new Vector3(0, 0, 4)).transform };
            var flash = Child("MuzzleFlash", gun.transform, new Vector3(0, 0, 4));
            flash.SetActive(false);
            gun.MuzzleFlashes = new[] { flash.AddComponent<ParticleSystem>() };
            // The barrel and the single fire position are one and the same object, 4 ahead of the
            // turret.
            gun.Barrel = gun.FirePositions[0].gameObject;
            return gun;
        }

        /// <summary>
        /// Every shell lives 10 seconds, by way of Effect, and gets a rigidbody and a sphere
        /// collider of the given radius. Speed is then set by the projectile's class: a
        /// StraightShell named "Torpedo" gets 80, any other StraightShell 200, and a
        /// HomingProjectile gets speed 60 and turn rate 3.
        /// </summary>
        static T Shell<T>(string name, float radius) where T : Projectile
        {
            var shell = Effect<T>(name, 10);
            shell.gameObject.AddComponent<Rigidbody>();
            shell.gameObject.AddComponent<SphereCollider>().radius = radius;
            var straight = shell as StraightShell;
            if (straight != null)
                straight.CompleteSpeed = name == "Torpedo" ? 80 : 200;
            var homing = shell as HomingProjectile;
            if (homing != null)
            {
                homing.Speed = 60;
                homing.RotationSpeed = 3;
            }
            return shell;
        }

        /// <summary>
        /// T is bound to Projectile, so the hit effect is built as a Projectile too; its lifetime
        /// goes into selfDestructTime, 3 for the enemy-destroyed effect and 10 for shells.
        /// </summary>
        static T Effect<T>(string name, float lifetime) where T : Projectile
        {
            var effect = new GameObject(name).AddComponent<T>();
            effect.selfDestructTime = lifetime;
            return effect;
        }

        /// <summary>
        /// A burst of three bullets, each waiting inactive for its turn.
        /// </summary>
        static GameObject MachineGun()
        {
            // The bullets are named Bullet0 to Bullet2 and parented under the burst without moving
            // from their local values. Each is set inactive, and its CompleteSpeed of 300 is
            // assigned after Shell has run, so it overrides whatever Shell set.
            var burst = Effect<MachineGunFire>("MachineGun", 10);
            burst.burstFire = Enumerable.Range(0, 3).Select(i =>
            {
                var bullet = Shell<MachineGunBullet>("Bullet" + i, 0.5f);
                bullet.CompleteSpeed = 300;
                bullet.transform.SetParent(burst.transform, false);
                Child("Muzzle", bullet.transform, Vector3.zero).AddComponent<ParticleSystem>();
                bullet.gameObject.SetActive(false);
                return bullet;
            }).ToArray();
            return burst.gameObject;
        }

        /// <summary>
        /// An AI ship's model: its data and the visibility relay; with no id, the placeholder.
        /// </summary>
        static GameObject ShipModel(string id)
        {
            // A null id gives an object named "Placeholder" with no ShipObject or ship data.
            var go = new GameObject(id ?? "Placeholder");
            go.AddComponent<IsShipVisible>();
            if (id != null)
                go.AddComponent<ShipObject>().EnemyData = Resources.Load<ShipDataObject>("ShipData/" + id);
            return go;
        }

        /// <summary>
        /// The aircraft has an empty behaviour tree and a TimedDestroyer deadline of 20.
        /// </summary>
        static GameObject Aircraft()
        {
            var go = new GameObject("Aircraft");
            go.AddComponent<BehaviorTree>();
            go.AddComponent<TimedDestroyer>().Deadline = 20;
            return go;
        }

        /// <summary>
        /// The trigger sphere of radius 15 is the pickup's reach; type and value are captured per
        /// registration.
        /// </summary>
        static void Pickup(PickupType type, float value)
        {
            Engine.RegisterPrefab("Pickups/" + type, () =>
            {
                var go = new GameObject(type + "Pickup");
                var trigger = go.AddComponent<SphereCollider>();
                trigger.isTrigger = true;
                trigger.radius = 15;
                var pickup = go.AddComponent<Pickup>();
                pickup.Type = type;
                pickup.Value = value;
                return go;
            });
        }

        /// <summary>
        /// A ship as the mission scene held it, before SetAI gives it its role: hull, rigidbody,
        /// the behaviour tree and navigator, and one tree per AI type.
        /// </summary>
        public static GameObject AiShip(SetAI.AItype ai, ShipType type, Vector3 position, float heading, float health)
        {
            // Named from the AI type and ship type, for example "enemy_ambush Destroyer", and
            // tagged "UnassignedShip". The heading turns it about Y.
            var go = new GameObject(ai + " " + type) { tag = "UnassignedShip" };
            go.transform.position = position;
            go.transform.rotation = Quaternion.Euler(0, heading, 0);
            go.AddComponent<Rigidbody>();
            Hull(go);
            // The behaviour tree and navigator sit on an "AI" child at the ship's origin, not on
            // the ship itself.
            var brain = Child("AI", go.transform, Vector3.zero);
            brain.AddComponent<BehaviorTree>();
            brain.AddComponent<NavMeshAgent>();
            var setAI = go.AddComponent<SetAI>();
            setAI.AI = ai;
            setAI.ship = type;
            setAI.ForceSetHealth = health;
            setAI.speedValues = new SetAI.SetSpeedValues();
            setAI.convoyVariables = new SetAI.SetConvoy();
            setAI.patrolVariables = new SetAI.SetPatrol();
            // The protector's leader is the ship itself.
            setAI.protectorVariables = new SetAI.SetProtector { leader = go };
            // Five empty tree assets fill the list, one per AI type that SetAI picks from.
            for (int i = 0; i < 5; i++)
                setAI.behaviortrees.Add(ScriptableObject.CreateInstance<ExternalBehaviorTree>());
            return go;
        }

        /// <summary>
        /// The hull's box, from 12 under the water to 8 above, below the turrets.
        /// </summary>
        public static void Hull(GameObject ship)
        {
            // A 20-tall box centred 2 below the origin reaches from -12 to +8; it is 12 wide and
            // 60 long.
            Child("Hull", ship.transform, new Vector3(0, -2, 0)).AddComponent<BoxCollider>().size = new Vector3(12, 20, 60);
        }

        static Slider Lever(string name, Transform parent)
        {
            // The minimum is lowered to -1 so the lever can give negative values as well as
            // positive ones.
            var lever = Ui.Panel(name, parent).AddComponent<Slider>();
            lever.minValue = -1;
            return lever;
        }

        /// <summary>
        /// SetParent with false keeps the local values as given, so the position set next is
        /// relative to the parent, or to the world when the parent is null.
        /// </summary>
        static GameObject Child(string name, Transform parent, Vector3 position)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = position;
            return go;
        }

        /// <summary>
        /// The HUD's status lines: the player's ship, the account's stock and currencies, and the
        /// AI ships' health.
        /// </summary>
        sealed class StatusReadout : MonoBehaviour
        {
            public Text Ship, Stock, Fleet;

            /// <summary>
            /// Runs each frame. It looks up the player by tag, the account, and the enemies and
            /// allies by tag, and writes all three lines again.
            /// </summary>
            void Update()
            {
                var c = CultureInfo.InvariantCulture;
                var go = GameObject.FindGameObjectWithTag("Player");
                var player = go != null ? go.GetComponent<Player>() : null;
                // With no player, or no Player component on it, the Ship line keeps its last text.
                if (player != null)
                {
                    var health = player.GetComponent<Health>();
                    Vector3 p = player.transform.position;
                    // The ", killed" suffix is added only once IsAlive() is false; for example
                    // "…at (40, 300), killed".
                    Ship.text = string.Format(c, "{0}: health {1:0}/{2:0}, speed {3:0.0} of {4:0.0}, heading {5:0}, at ({6:0}, {7:0}){8}",
                        player.ShipID, health.CurrentHealth, health.StartHealth, player.CurrentSpeed, player.Speed,
                        player.transform.eulerAngles.y, p.x, p.z, health.IsAlive() ? "" : ", killed");
                }
                var account = Account.Instance;
                // Specials read as "Key Value" pairs joined by commas. The destroyed count falls
                // back to 0 while there is no GameStats instance.
                Stock.text = string.Join(", ", account.SpecialPowerAmounts.Select(s => s.Key + " " + s.Value))
                    + string.Format(c, "; gold {0}, cash {1}; destroyed {2}", account.HardCurrency, account.SoftCurrency,
                        GameStats.Instance != null ? GameStats.Instance.UnitsDestroyed : 0);
                // Enemies are listed first, then allies, each as its name and current health
                // rounded to a whole number.
                Fleet.text = string.Join(", ", GameObject.FindGameObjectsWithTag("Enemy").Concat(GameObject.FindGameObjectsWithTag("Ally"))
                    .Select(s => string.Format(c, "{0} {1:0}", s.name, s.GetComponent<Health>().CurrentHealth)));
            }
        }
    }
}
