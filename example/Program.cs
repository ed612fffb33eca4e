using System;
using StandIn;

namespace Example
{
    /// <summary>
    /// The start: plays the engine's part. Builds the first scene, opens the menu scene and reads
    /// typed commands until quit or the end of input. The prefs file is the first argument, else
    /// PREFS_PATH, else game.prefs. The stand-in time server answers on ServerTimeChecker.Url
    /// (TIME_SERVER_URL) unless TIME_SERVER=off.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length > 0)
                Engine.PrefsPath = args[0];

            if (Environment.GetEnvironmentVariable("TIME_SERVER") != "off")
                TimeServer.Start(WelbeVel.Services.Impl.ServerTimeChecker.Url);
            Scenes.Register();
            Scenes.Start();
            Device.Run(Console.In, Console.Out);
        }
    }
}
