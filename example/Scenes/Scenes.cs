using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using WelbeVel.LoadingScreen;

namespace Example
{
    /// <summary>
    /// Every scene the game loads, by name, and the way the game starts.
    /// </summary>
    public static class Scenes
    {
        public static void Register()
        {
            Engine.RegisterScene(StartScene.Name, StartScene.Build);
            Engine.RegisterScene(GuiScene.Name, GuiScene.Build);
            MissionScenes.Register();
            Garage.RegisterPrefabs();
        }

        /// <summary>
        /// The first scene brings up the objects that live across scenes; then the menu scene is
        /// loaded as LoadInScenes goes back to it, behind the loading screen, until that hides.
        /// </summary>
        public static void Start()
        {
            SceneManager.LoadScene(StartScene.Name);
            Engine.Frame();
            EventManager.LoadMenu();
            WaitForLoading();
        }

        /// <summary>
        /// Runs frames while the loading screen shows (at most 20 seconds of frames).
        /// </summary>
        public static void WaitForLoading()
        {
            for (int i = 0; i < 600 && LoadingScreen.Instance.Panel.activeSelf; i++)
                Engine.Frame();
        }
    }
}
