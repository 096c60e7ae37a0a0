// Stand-in for the Unity engine's Application: play state, data paths and version.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>True once Engine.Load or Engine.Step has run (false again after Engine.Reset).</summary>
        public static bool isPlaying;

        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        /// <summary>The environment variable GAME_DATA_DIR, else ~/.game-data.</summary>
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
                }
                return dir;
            }
        }

        public static string version
        {
            get { return "1.0"; }
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }
    }
}
