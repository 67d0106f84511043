/*
 * Checks that Game.Start brings up the game manager, local data and the shared Lua environment,
 * and calls the SDK login. It also checks that the user is signed in with no heroes. The login
 * event must reach the server just once, even when a slowed first frame lets the link connect
 * first.
 */
using System.Linq;
using FensaVel.UI;
using IxdeZo.Data;
using UnityEngine;
using Xunit;

namespace IxdeZo.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartInitialisesTheManagersSignsInAndLogsIn()
        {
            using (var game = new Game())
            {
                var received = new System.Collections.Generic.List<string>();
                game.Server.Log = line => { lock (received) received.Add(line); };
                // The second argument adds an object whose first Update sleeps, stretching frame
                // one.
                game.Start("alice", () => new GameObject("slow").AddComponent<SlowFirstFrame>());
                Assert.True(GameManager.Instance.isActiveAndEnabled);
                Assert.NotEmpty(LocalData.Instance.SkillDataList);
                Assert.NotNull(LuaBehaviourEnv());
                Assert.Contains("SDKBridge.Login()", SDKRecorder.Calls);
                Assert.False(string.IsNullOrEmpty(User.Me.UserId));
                Assert.Empty(User.Me.HeroBaseList);
                // Ten more frames give any duplicate login time to arrive before counting.
                game.Frames(10);
                lock (received) Assert.Single(received, "<- login");   // sent once, also when the link connects during a slow first frame
            }
        }

        /// <summary>A first frame long enough for the link to connect before its OnOpen is delivered.</summary>
        private class SlowFirstFrame : MonoBehaviour
        {
            private void Update()
            {
                // Sleeps 500 ms on frame 1 only; later frames run at normal speed.
                if (Time.frameCount == 1) System.Threading.Thread.Sleep(500);
            }
        }

        private static object LuaBehaviourEnv() { return IxdeZo.Lua.LuaBehavManager.Instance.SharedLuaEnv; }
    }
}
