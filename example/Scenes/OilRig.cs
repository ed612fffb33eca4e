/*
 * Registers the oil-rig pack's sea and its five mission scenes, and fills the menu with one button
 * per pack mission that starts it through PackSelect. Each mission scene spawns the player, builds
 * a rig on four pillars, and lines up as many guards as the mission's number. It then groups those
 * guards and builds a DLCMission with two objectives: sink the guards, then reach a landing point
 * near the rig. A HUD text then reports the enemy strength and the rig's health every frame.
 * Register must run before any of these scenes is loaded by name.
 */
using System.Globalization;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.UI;

namespace Example
{
    /// <summary>
    /// The oil-rig mission pack: its mission buttons on the menu's missions page (wired to the game's
    /// PackSelect), the sea ("Campaign6") and the scenes
    /// "OilrigMission1".."OilrigMission5": the rig on its four pillars, its guards and the DLCMission.
    /// </summary>
    public static class OilRig
    {
        public const int Count = 5;

        public static void Register()
        {
            Engine.RegisterScene("Campaign6", () => { Ui.Panel("Sea", null); Battle.Sea(); });
            for (int i = 1; i <= Count; i++)
            {
                // The loop variable is copied so that each scene's lambda keeps its own number; a
                // for loop's variable is shared, so without the copy every scene would build
                // mission 6, the value it holds once the loop ends.
                int number = i;
                Engine.RegisterScene("OilrigMission" + number, () => Mission(number));
            }
        }

        public static void Menu(Transform missions)
        {
            var pack = Ui.Panel("OilRigMissions", missions).AddComponent<PackSelect>();
            pack.Missions = Enumerable.Range(1, Count).Select(m =>
            {
                var data = Resources.Load<MissionDataObject>("Missions/OilrigMission" + m);
                return Ui.Button<UIButton>("OilrigMission" + m, pack.transform, data.Title + ": " + data.SubTitle, () => { pack.StartMission(m); });
            }).ToArray();
        }

        /// <summary>
        /// Mission n: sink the rig's n guards (a cruiser more from normal on), then sail to the rig.
        /// </summary>
        static void Mission(int number)
        {
            new GameObject("PlayerSpawner").AddComponent<PlayerSpawner>().PlayerPrefab = Resources.Load<GameObject>("Player");
            var rig = Rig(new Vector3(0, 0, 700));
            // Even indexes are destroyers and odd ones cruisers, and the x offset centres the row
            // on 0: for mission 3 the guards sit at x -150, 0 and 150, all at z 450.
            var guards = Enumerable.Range(0, number).Select(i => Combat.AiShip(SetAI.AItype.enemy_ambush, i % 2 == 0 ? ShipType.Destroyer : ShipType.Cruiser,
                new Vector3(150 * i - 75 * (number - 1), 0, 450), 180, i % 2 == 0 ? 300 : 600)).ToArray();
            // The guards fill the Easy tier, and a wandering cruiser at z 900 is the Normal tier's
            // only ship; the Hard tier stays empty.
            var group = Missions.Group<MissionDestructibles>("RigGuards", guards, new[] { Combat.AiShip(SetAI.AItype.enemy_Wanderer, ShipType.Cruiser, new Vector3(0, 0, 900), 180, 600) });
            group.Description = "Rig guards:";
            // The destroy objective needs as many sinks as there are easy guards, and the landing
            // point lies 60 short of the rig, at (0, 0, 640).
            Missions.Make<DLCMission>("OilrigMission", number, new ObjectiveConditionData[0],
                Missions.Objective("Sink the rig's guards", Missions.Destroy((uint)number, group)),
                Missions.Objective("Sail to the rig", Missions.Reach(Missions.Point("RigLanding", rig.transform.position + new Vector3(0, 0, -60)))));
            var status = Ui.Text("Status", Ui.Panel("OilRigHud", null).transform, "").gameObject.AddComponent<Status>();
            status.Text = status.GetComponent<Text>();
            status.Rig = rig;
        }

        /// <summary>
        /// The rig's deck on four pillars; a pillar destroyed is replaced by its burning wreck.
        /// </summary>
        static global::OilRig Rig(Vector3 position)
        {
            var rig = new GameObject("OilRig").AddComponent<global::OilRig>();
            rig.transform.position = position;
            // Pillar i and wreck i share an index, which pairs each pillar with the wreck that
            // stands in its place.
            rig.oilRigPillar = new OilRigPillar[4];
            rig.destroyedPart = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                // For i = 0 to 3 the offsets are (-25, -25), (25, -25), (-25, 25) and (25, 25),
                // the corners of a 50 by 50 square.
                var offset = new Vector3(i % 2 == 0 ? -25 : 25, 0, i < 2 ? -25 : 25);
                var wreck = Ui.Panel("Pillar" + (i + 1) + "Wreck", rig.transform, false);
                wreck.transform.localPosition = offset;
                Ui.Text("Label", wreck.transform, "Pillar " + (i + 1) + " wreck, burning");
                var fire = new GameObject("Fire");
                fire.transform.SetParent(wreck.transform, false);
                // The fire starts inactive.
                fire.SetActive(false);
                var pillar = new GameObject("Pillar" + (i + 1)).AddComponent<OilRigPillar>();
                pillar.transform.SetParent(rig.transform, false);
                pillar.transform.localPosition = offset;
                pillar.gameObject.AddComponent<BoxCollider>().size = new Vector3(8, 40, 8);
                pillar.StartHealth = 200;
                pillar.oilRigPiece = i + 1;
                pillar.oilRig = rig;
                pillar.fire = new[] { fire.AddComponent<ParticleSystem>() };
                rig.oilRigPillar[i] = pillar;
                rig.destroyedPart[i] = wreck;
            }
            return rig;
        }

        /// <summary>
        /// The enemy strength multiplier the mission answers (RequestDifficulty) and the rig's health.
        /// </summary>
        sealed class Status : MonoBehaviour
        {
            public Text Text;
            public global::OilRig Rig;

            void Update()
            {
                // The invariant culture keeps the decimal separator a dot whatever the device's
                // locale is.
                Text.text = string.Format(CultureInfo.InvariantCulture, "Enemy strength x{0:0.00}; oil rig health {1:0}", EventManager.RequestDifficulty(), Rig.TookDamage());
            }
        }
    }
}
