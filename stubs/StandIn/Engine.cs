// Stand-in for the Unity player: the engine driver that the example and the tests run (scenes, prefabs, frames, quit)
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace StandIn
{
    public static class Engine
    {
        static string prefsPath, resourcesPath;

        public static float FrameTime { get; set; } = 1f / 30f;
        public static event Action<float, float> OnFrame;

        public static string PrefsPath
        {
            get => prefsPath ?? Environment.GetEnvironmentVariable("PREFS_PATH") ?? "game.prefs";
            set { prefsPath = value; PlayerPrefs.Unload(); }
        }
        public static string ResourcesPath
        {
            get => resourcesPath ?? Environment.GetEnvironmentVariable("RESOURCES_PATH") ?? Path.Combine(AppContext.BaseDirectory, "Resources");
            set => resourcesPath = value;
        }

        public static void RegisterScene(string name, Action build) => SceneManager.builders[name] = build;
        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            UnityEngine.Resources.prefabs[path] = build;
            UnityEngine.Resources.loaded.Remove(path);
        }

        public static void Reset()
        {
            DG.Tweening.DOTween.KillAll();
            Runtime.Reset();
            SceneManager.Reset();
            Physics.Reset();
            UnityEngine.Resources.loaded.Clear();
            PlayerPrefs.Unload();
        }

        public static void Frame() => Runtime.Frame(FrameTime);
        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++) Frame();
        }
        public static void Wait(float seconds)
        {
            // while the game is paused (timeScale 0) the wait counts frame time instead
            for (float elapsed = 0; elapsed < seconds - 1e-5f; elapsed += Time.timeScale > 0 ? Time.deltaTime : FrameTime) Frame();
        }

        // As the player quits: OnApplicationQuit, then the live objects are disabled and destroyed, then the prefs are saved
        public static void Quit()
        {
            Runtime.Broadcast("OnApplicationQuit");
            Runtime.DestroyAll();
            PlayerPrefs.Save();
        }

        internal static void RaiseFrame(float deltaTime, float unscaledDeltaTime) => OnFrame?.Invoke(deltaTime, unscaledDeltaTime);
    }
}
