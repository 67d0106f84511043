using System;
using System.IO;
using UnityEngine;
using Xunit;

// The game keeps static state (the player loop, the singletons), so its tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxdeZo.Tests
{
    /// <summary>Starts the game as the host does, in a fresh data folder, and drives the player loop.</summary>
    public static class Game
    {
        public static string NewDataFolder()
        {
            var dir = Path.Combine(Path.GetTempPath(), "ixdezo-tests", Guid.NewGuid().ToString("N"));
            Application.persistentDataPath = dir;
            return dir;
        }

        public static GameObject Boot()
        {
            PlayerLoop.Reset();
            NewDataFolder();
            return Host.Boot();
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++) PlayerLoop.RunFrame(0.02f);
        }
    }
}
