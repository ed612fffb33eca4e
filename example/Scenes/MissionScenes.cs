using StandIn;
using WelbeVel.UI;

namespace Example
{
    /// <summary>
    /// The scenes LoadInScenes loads for a mission: the campaign's sea, the essentials with the
    /// button back to the menu, the mission, and the victory and defeat animations.
    /// </summary>
    public static class MissionScenes
    {
        public static void Register()
        {
            Combat.RegisterPrefabs();
            Battle.Register();
            Missions.Register();
            Endless.Register(); OilRig.Register();
            Engine.RegisterScene("Campaign1", () => { Ui.Panel("Sea", null); Battle.Sea(); });
            Engine.RegisterScene("Essentials", () =>
            {
                var hud = Ui.Panel("Hud", null).transform;
                Ui.Button<UIButton>("Menu", hud, "Menu", () => { MissionEvents.AbortMission(); EventManager.LoadMenu(); });
                Menus.BuildMission(hud);
                Combat.Essentials();
                Missions.Essentials(hud);
            });
            Engine.RegisterScene("Mission1", () => { Combat.Mission1(); Missions.Mission1(); });
            Engine.RegisterScene("VictoryAnimation", () => { Missions.EndScreen(true); });
            Engine.RegisterScene("DefeatAnimation", () => { Missions.EndScreen(false); });
        }
    }
}
