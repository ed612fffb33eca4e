using System;
using System.IO;
using Example;
using StandIn;
using UnityEngine.SceneManagement;
using WelbeVel.UI;

namespace Tests
{
    /// <summary>
    /// Runs the game as the start command does, on a prefs file of the test's own.
    /// </summary>
    static class GameRun
    {
        public static string NewPrefsPath()
        {
            return Path.Combine(Path.GetTempPath(), "h4-" + Guid.NewGuid().ToString("N") + ".prefs");
        }

        /// <summary>
        /// A new start (no pack mission played), with the same rolls each time (as RANDOM_SEED gives).
        /// </summary>
        public static void Reset(string prefsPath)
        {
            Engine.Reset();
            UnityEngine.Random.InitState(12345);
            LevelManager.IsPlayingDLC = false;
            Engine.PrefsPath = prefsPath;
            Scenes.Register();
        }

        public static void Start(string prefsPath)
        {
            Reset(prefsPath);
            Scenes.Start();
        }

        /// <summary>
        /// Brings the main menu to the top, past the menus that open by themselves within a second
        /// of the load (the daily rewards).
        /// </summary>
        public static void ShowMainMenu()
        {
            Engine.Wait(1.5f);
            MenuManager.Instance.OpenMenu("MainMenu");
        }

        /// <summary>
        /// Only the first scene, with the objects that live across scenes.
        /// </summary>
        public static void StartFirstScene(string prefsPath)
        {
            Reset(prefsPath);
            SceneManager.LoadScene(StartScene.Name);
            Engine.Frame();
        }

        /// <summary>
        /// Typed commands as the device reads them; returns what it printed.
        /// </summary>
        public static string Type(params string[] lines)
        {
            return Printed(() =>
            {
                foreach (string line in lines)
                    Device.Execute(line);
            });
        }

        /// <summary>
        /// What the action printed.
        /// </summary>
        public static string Printed(Action action)
        {
            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try { action(); }
            finally { Console.SetOut(console); }
            return output.ToString();
        }

        /// <summary>
        /// Ends the run as the end of input does.
        /// </summary>
        public static void Quit()
        {
            Device.Run(new StringReader(""), new StringWriter());
        }
    }
}
