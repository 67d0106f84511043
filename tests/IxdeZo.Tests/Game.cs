using System;
using System.IO;
using System.Linq;
using System.Reflection;
using FensaVel.UI;
using GameServer;
using IxdeZo;
using IxdeZo.Data;
using UnityEngine;
using Xunit;

// The game keeps static state (the player loop, the singletons), so its tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxdeZo.Tests
{
    /// <summary>
    /// Starts the game as the host does, in a fresh data folder, against the stand-in server running
    /// in-process on a free loopback port, and drives the player loop.
    /// </summary>
    public sealed class Game : IDisposable
    {
        public readonly GameServerHost Server;
        public string DataFolder { get; private set; }

        public Game(GameServerHost server = null, string dataFolder = null)
        {
            Server = server ?? GameServerHost.Start();
            DataFolder = dataFolder ?? NewDataFolder();
        }

        public static string NewDataFolder()
        {
            return Path.Combine(Path.GetTempPath(), "ixdezo-tests", Guid.NewGuid().ToString("N"));
        }

        /// <summary>Clears what a previous start left in static state, as a new process would have it.</summary>
        public static void ResetStatics()
        {
            PlayerLoop.Reset();
            foreach (var t in typeof(GameManager).Assembly.GetTypes())
            {
                for (var b = t.BaseType; b != null; b = b.BaseType)
                {
                    if (b.IsGenericType && !b.ContainsGenericParameters &&
                        (b.GetGenericTypeDefinition() == typeof(Singleton<>) || b.GetGenericTypeDefinition() == typeof(SerializeSingleton<>)))
                        b.GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
                }
            }
            User.Me = new User();
            GameManager.IsGameStart = false;
        }

        /// <summary>Boots the game (GameManager on the player loop) and runs it until SelectHeroWindow is open.</summary>
        public Game Start(string userName = "player", Action booted = null)
        {
            ResetStatics();
            Application.persistentDataPath = DataFolder;
            DistrictManager.CurDistrict = new DistrictData { DisId = 1, DisName = "test", DisUrl = "ws://127.0.0.1:" + Server.Port };
            SDKRecorder.SettingOverrides["sdkUserName"] = userName;
            Host.Boot();
            booted?.Invoke();
            Until(() => MMUIManager.Instance.IsWindowOpen("SelectHeroWindow"));
            return this;
        }

        /// <summary>Runs frames until the condition holds; fails the test on a timeout or an exception inside a frame.</summary>
        public void Until(Func<bool> condition, float seconds = 10f)
        {
            bool held = PlayerLoop.RunUntil(condition, seconds);
            Assert.Empty(PlayerLoop.Errors.Select(e => e.ToString()));
            Assert.True(held, "condition not reached");
        }

        public void Frames(int n, float dt = 0.02f)
        {
            for (int i = 0; i < n; i++) PlayerLoop.RunFrame(dt);
        }

        /// <summary>Creates a hero on the account and waits for the main scene (MenuFixWindow).</summary>
        public HeroInfo CreateHero(HeroType type = HeroType.Warrior, string name = "hero")
        {
            AccountManager.Instance.CreateHero(type, name);
            Until(() => GameManager.IsGameStart && MMUIManager.Instance.IsWindowOpen("MenuFixWindow"));
            return User.Me.CurHero;
        }

        /// <summary>Selects the account's hero at the index and waits until the game has entered (FightWindow).</summary>
        public HeroInfo SelectHero(int index = 0)
        {
            AccountManager.Instance.SelectHero(User.Me.HeroBaseList[index]);
            Until(() => GameManager.IsGameStart && MMUIManager.Instance.IsWindowOpen("FightWindow"));
            return User.Me.CurHero;
        }

        /// <summary>Ends the program as a process does: OnApplicationQuit, the link closed, PlayerPrefs written.</summary>
        public void Quit()
        {
            PlayerLoop.Quit();
            ServerManager.Instance.Close();
            // No frame runs after the loop stops: the close is awaited off the loop.
            Assert.True(System.Threading.SpinWait.SpinUntil(() => !ServerManager.Instance.EDWebSocket.IsOpen, 10000));
            PlayerPrefs.Save();
        }

        /// <summary>Quits and boots again on the same server.</summary>
        public Game Restart(string user, string dataFolder = null)
        {
            Quit();
            return new Game(Server, dataFolder ?? DataFolder).Start(user);
        }

        public void Dispose()
        {
            PlayerLoop.Reset();
            Server.Stop();
        }
    }
}
