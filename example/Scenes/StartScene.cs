/*
 * Builds the first scene, whose objects are meant to outlive it. It adds the database, account,
 * level and scene-loading components, then the loading screen with a progress bar, a percent text
 * and a "Loading" label. Menus, Store and DailyRewards then add their own managers.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.LoadingScreen;

namespace Example
{
    /// <summary>
    /// The first scene: the objects that live across scenes. The singletons and LevelManager keep
    /// themselves over scene loads.
    /// </summary>
    public static class StartScene
    {
        public const string Name = "Start";

        public static void Build()
        {
            new GameObject("Database").AddComponent<Database>();
            new GameObject("Account").AddComponent<Account>().ShopMenu = "Shop";
            new GameObject("LevelManager").AddComponent<LevelManager>();
            new GameObject("LoadInScenes").AddComponent<LoadInScenes>();
            new GameObject("SceneLoader").AddComponent<SceneLoader>();

            var loading = Ui.Panel("LoadingScreen", null);
            // The panel starts inactive, and LoadingScreen gets it as Panel; Scenes.WaitForLoading
            // keeps running frames only while this object's activeSelf is true.
            var panel = Ui.Panel("Panel", loading.transform, false);
            var loadingScreen = loading.AddComponent<LoadingScreen>();
            loadingScreen.Panel = panel;
            var progressBar = loading.AddComponent<ProgressBar>();
            progressBar.Bar = Ui.Image("Bar", panel.transform);
            progressBar.Text = Ui.Text("Percent", panel.transform, "0%");
            panel.AddComponent<LoadingText>().textComponent = Ui.Text("Loading", panel.transform, "Loading");
            // The menu managers receive the loading panel's transform, so anything they parent
            // there is shown and hidden with the loading screen.
            Menus.BuildManagers(panel.transform);
            Store.BuildServices();
            DailyRewards.BuildManagers();
        }
    }
}
