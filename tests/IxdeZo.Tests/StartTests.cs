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
                game.Start("alice");
                Assert.True(GameManager.Instance.isActiveAndEnabled);
                Assert.NotEmpty(LocalData.Instance.SkillDataList);
                Assert.NotNull(LuaBehaviourEnv());
                Assert.Contains("SDKBridge.Login()", SDKRecorder.Calls);
                Assert.False(string.IsNullOrEmpty(User.Me.UserId));
                Assert.Empty(User.Me.HeroBaseList);
            }
        }

        private static object LuaBehaviourEnv() { return IxdeZo.Lua.LuaBehavManager.Instance.SharedLuaEnv; }
    }
}
