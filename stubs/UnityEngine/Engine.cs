// Stand-ins for Unity's small static services: Time, Debug, Application, SystemInfo.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
    }

    public static class Application
    {
        private static string persistentPath;

        internal static bool isQuitting;

        /// <summary>Where PlayerPrefs and saves live: IXDEZO_DATA, else PersistentData beside the program.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (persistentPath == null)
                    persistentPath = Environment.GetEnvironmentVariable("IXDEZO_DATA") ?? Path.Combine(AppContext.BaseDirectory, "PersistentData");
                Directory.CreateDirectory(persistentPath);
                return persistentPath;
            }
            set { persistentPath = value; PlayerPrefs.Reload(); }
        }

        public static bool isPlaying { get { return !isQuitting; } }

        /// <summary>
        /// Only sets a flag; Unity closes the player.
        /// </summary>
        public static void Quit() { isQuitting = true; }

        /// <summary>Opening a link belongs to the device: the stand-in records the last one.</summary>
        public static void OpenURL(string url) { LastOpenedURL = url; }

        public static string LastOpenedURL { get; private set; }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Machine name here; Unity gives a hardware-derived id.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
    }
}
