/*
 * xUnit tests that boot the game with a Lua bundle rebuilt for each test, then drive frames,
 * windows and data managers to check what the shared LuaEnv records. Bundle writes the test's
 * scripts into a fresh temporary Resources root and points Resources.RootPath at it. Dispose
 * points that static path back, because xUnit builds and disposes one instance per test. Results
 * are read back from Lua globals through DoString or Global.Get, and several tests end by
 * destroying the Lua manager to check that no player-loop errors were raised.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using FensaVel.UI;
using GameServer;
using IxdeZo.Data;
using IxdeZo.Lua;
using UnityEngine;
using XLua;
using Xunit;

namespace IxdeZo.Tests
{
    /// <summary>Lua jobs (issue 13), each booted with the test's own scripts as the Lua bundle.</summary>
    public class LuaTests : IDisposable
    {
        /// <summary>
        /// Resources folder beside the test assembly; every per-test root links back to its
        /// entries, and Dispose restores RootPath to it.
        /// </summary>
        private static readonly string Shipped = Path.Combine(AppContext.BaseDirectory, "Resources");
        /// <summary>
        /// Temporary root of the current test, set by Bundle; the window test rewrites a script
        /// inside it.
        /// </summary>
        private string bundle;

        [Fact]
        public void BootRequiresMainFromTheBundleOnceAndTicksEveryFrame()
        {
            // Boot.runs grows on every run of Main in the same environment, so the expected 1
            // shows Main ran once; the JSON round trip is expected back with "a" before "b"; Held
            // counts registry tables carrying a marker field, that is Lua tables still referenced
            // from C#.
            Bundle("Main", "local json = require 'rapidjson'\n" +
                "Boot = { runs = (Boot and Boot.runs or 0) + 1, part = require 'Sub.Part', json = json.encode(json.decode('{\"b\":[1,2],\"a\":\"x\"}')) }\n" +
                "function Held() local n = 0 for _, v in pairs(debug.getregistry()) do if type(v) == 'table' and rawget(v, 'marker') then n = n + 1 end end return n end",
                "Sub.Part", "return 'part'");
            using (var game = new Game())
            {
                game.Start("booter");
                var env = LuaBehavManager.Instance.SharedLuaEnv;
                LuaBehavManager.Instance.RunLua();
                // DoString returns an object array, and [0] is the chunk's first return value.
                Assert.Equal("1 part {\"a\":\"x\",\"b\":[1,2]}", env.DoString("return Boot.runs .. ' ' .. Boot.part .. ' ' .. Boot.json")[0]);
                // A module the bundle lacks is left to the next searcher, and require reports it missing.
                Assert.Contains("no such file 'Missing' in CustomLoaders!", (string)env.DoString("return select(2, pcall(require, 'Missing'))")[0]);
                // A Lua table C# let go of stays referenced until the next frame's Tick releases it.
                HoldAndDrop(env);
                // Collecting and waiting for finalizers retires the LuaTable wrapper made in
                // HoldAndDrop, yet the next assertion still expects its registry entry until a
                // frame runs.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                Assert.Equal(1, env.DoString("return Held()")[0]);
                game.Frames(1);
                Assert.Equal(0, env.DoString("return Held()")[0]);
            }
        }

        [Fact]
        public void LuaDataFollowsCreateRefreshServerRecoveryAndLocalLoad()
        {
            // Main rebuilds Calls on each boot, so Calls() lists only this session's LuaData calls
            // in order; Refresh is counted apart, and LoadFromServer records the type of the
            // decoded petData field.
            Bundle("Main", "Calls = {} LuaData = {}\n" +
                "for _, n in ipairs({ 'Init', 'Save', 'Load', 'Reset' }) do LuaData[n] = function() Calls[#Calls + 1] = n end end\n" +
                "function LuaData.Refresh() Refreshes = (Refreshes or 0) + 1 end\n" +
                "function LuaData.LoadFromServer(s) Calls[#Calls + 1] = 'Server:' .. type(require('rapidjson').decode(s).petData) end");
            // One server outlives all three sessions, so the second can recover what the first
            // uploaded.
            var server = GameServerHost.Start();
            var first = new Game(server).Start("keeper");
            string uuid = first.CreateHero(HeroType.Warrior, "keeper").HeroUUID;
            Assert.Equal("Reset,Init,Save", Calls());
            var env = LuaBehavManager.Instance.SharedLuaEnv;
            // The count is read first so the check does not depend on how many refreshes happened
            // during boot.
            int refreshes = env.Global.Get<int>("Refreshes");
            LocalDataManager.Instance.Refresh();
            Assert.Equal(refreshes + 1, env.Global.Get<int>("Refreshes"));
            first.Frames(1, 5.1f);
            // Polls until the server holds a heroCommonData upload for this hero, which the second
            // session needs.
            first.Until(() => server.GetUpload(uuid, "heroCommonData") != null);
            first.Quit();

            // A fresh data folder leaves no local save, so selecting the hero goes through
            // LoadFromServer and then Save.
            string folder = Game.NewDataFolder();
            var second = new Game(server, folder).Start("keeper");
            second.SelectHero();
            Assert.Equal("Reset,Server:table,Save", Calls());
            second.Quit();

            // Reusing that folder, now holding the saved data, makes the third session take the
            // local Load path instead.
            using (var game = new Game(server, folder))
            {
                game.Start("keeper");
                game.SelectHero();
                Assert.Equal("Reset,Load", Calls());
                DestroyLua();
            }
        }

        [Fact]
        public void LuaDataCallsDoNothingUntilAScriptDefinesThem()
        {
            // Main defines no LuaData, so hero creation and SaveAllData run with nothing to call;
            // Refresh then reaches the table defined after boot.
            Bundle("Main", "-- no LuaData");
            using (var game = new Game())
            {
                game.Start("blank");
                game.CreateHero(HeroType.Warrior, "blank");
                LuaBehavManager.Instance.SharedLuaEnv.DoString("LuaData = { Refresh = function() Calls = 'Refresh' end }");
                LocalDataManager.Instance.SaveAllData();
                LocalDataManager.Instance.Refresh();
                Assert.Equal("Refresh", LuaBehavManager.Instance.SharedLuaEnv.Global.Get<string>("Calls"));
            }
        }

        /// <summary>
        /// Template window script; VER is replaced per version so each log entry shows which copy
        /// of the script handled the callback, and OnOpen logs the hash's 'k' value and the window
        /// key name.
        /// </summary>
        private const string Window = "local v = 'VER'\nLuaWin = {\n" +
            "  OnInit = function() Log[#Log + 1] = v .. ':init' end,\n" +
            "  OnOpen = function(hash, info) Log[#Log + 1] = v .. ':open:' .. hash:TryGetValue('k') .. ':' .. info.WindowKeyName end,\n" +
            "  OnUpdate = function() Updates[v] = (Updates[v] or 0) + 1 end,\n" +
            "  OnClose = function() Log[#Log + 1] = v .. ':close' end,\n" +
            "  OnDestroy = function() Log[#Log + 1] = v .. ':destroy' end }";

        [Fact]
        public void LuaWindowRunsItsTableAndBindsTheReloadedScriptOnTheNextOpen()
        {
            // ReloadAll clears package.loaded so require reruns LuaWin and reassigns the global
            // LuaWin table.
            Bundle("Main", "Log = {} Updates = {} require 'LuaWin'\nfunction ReloadAll() package.loaded.LuaWin = nil require 'LuaWin' end",
                "LuaWin", Window.Replace("VER", "v1"));
            using (var game = new Game())
            {
                game.Start("viewer");
                game.CreateHero(HeroType.Warrior, "viewer");
                var env = LuaBehavManager.Instance.SharedLuaEnv;
                MMUIManager.Instance.OpenWindow("LuaWin", MMUIHelper.Hash("k", "a"));
                // Two frames while open give v1 its two OnUpdate calls, checked later as
                // Updates.v1 = 2.
                game.Frames(2);
                MMUIManager.Instance.CloseWindow("LuaWin");
                game.Frames(2);
                Assert.Equal("v1:init,v1:open:a:LuaWin,v1:close", env.DoString("return table.concat(Log, ',')")[0]);

                // Overwriting the script in the temporary bundle and reloading makes the next open
                // bind the v2 table, so init and open are logged again under v2.
                File.WriteAllText(Path.Combine(bundle, "LuaBundle", "LuaWin.lua"), Window.Replace("VER", "v2"));
                LuaBehavManager.Instance.ReloadLuaScripts();
                MMUIManager.Instance.OpenWindow("LuaWin", MMUIHelper.Hash("k", "b"));
                game.Frames(1);
                // Destroying the window object instead of closing it ends the log with v2:destroy;
                // v2 saw one frame, hence Updates "2 1".
                UnityEngine.Object.Destroy(GameObject.Find("UIRoot/LuaWin"));
                Assert.Equal("v1:init,v1:open:a:LuaWin,v1:close,v2:init,v2:open:b:LuaWin,v2:destroy", env.DoString("return table.concat(Log, ',')")[0]);
                Assert.Equal("2 1", env.DoString("return Updates.v1 .. ' ' .. Updates.v2")[0]);
                DestroyLua();
            }
        }

        [Fact]
        public void LuaHooksOnAnObjectReadTheHashtableAndObscuredIntsUntilDestroyed()
        {
            // The Lua window adds a LuaWithMono to a new object and assigns its hooks; the update
            // hook reads the hash, the hero's Diamond through ToInt, and a missing key, which
            // yields nil.
            Bundle("Main", "Seen = {}\nHookWindow = {\n" +
                "  OnOpen = function(hash)\n" +
                "    HookWindow.go = CS.UnityEngine.GameObject('LuaHook')\n" +
                "    local mono = HookWindow.go:AddComponent(typeof(CS.IxdeZo.Lua.LuaWithMono))\n" +
                "    mono.LuaOnUpdate = function() Seen[#Seen + 1] = hash:TryGetValue('name') .. ':' .. CS.User.Me.CurHero.Diamond:ToInt() .. ':' .. tostring(hash:TryGetValue('none')) end\n" +
                "    mono.LuaOnDestroy = function() Seen[#Seen + 1] = 'destroyed' end\n" +
                "  end,\n" +
                "  OnClose = function() CS.UnityEngine.Object.Destroy(HookWindow.go) end }");
            using (var game = new Game())
            {
                game.Start("hooker");
                var hero = game.CreateHero(HeroType.Warrior, "hooker");
                // Diamond is 30 for the first frame and 45 for the second, and each frame's update
                // logs the current value once.
                hero.Diamond = 30;
                MMUIManager.Instance.OpenWindow("HookWindow", MMUIHelper.Hash("name", "x"));
                game.Frames(1);
                hero.Diamond = 45;
                game.Frames(1);
                MMUIManager.Instance.CloseWindow("HookWindow");
                // Closing destroys the hook object; the two frames let its destroy hook run before
                // Seen is read.
                game.Frames(2);
                Assert.Equal("x:30:nil,x:45:nil,destroyed", LuaBehavManager.Instance.SharedLuaEnv.DoString("return table.concat(Seen, ',')")[0]);
                DestroyLua();
            }
        }

        [Fact]
        public void LuaReadsAndDrivesPetActivityThroughTheWrapperMembers()
        {
            // PetPanel reads AllScore, buys once, sets PurchaseTimes, then returns prices, the
            // score before and after, the free-draw flag and ToString.
            Bundle("Main", "function PetPanel(pam)\n" +
                "  local before = pam.AllScore:ToInt()\n" +
                "  pam:PurchaseOnce()\n" +
                "  pam.PurchaseTimes = 7\n" +
                "  return table.concat({ pam.OncePrice:ToInt(), pam.TencePrice:ToInt(), before, pam.AllScore:ToInt(), tostring(pam.IsDrawingFree), tostring(pam.ToString) }, ',')\n" +
                "end");
            using (var game = new Game())
            {
                game.Start("petter");
                var hero = game.CreateHero(HeroType.Warrior, "petter");
                hero.Diamond = 500;
                PetActivityManager.Instance.AskForActivityData();
                // Waits until the activity data has arrived and filled the reward list.
                game.Until(() => PetActivityManager.Instance.PetRewardList.Count > 0);
                var panel = LuaBehavManager.Instance.SharedLuaEnv.Global.Get<Func<PetActivityManager, string>>("PetPanel");
                // Only the wrapper's members are there: ToString (found by reflection elsewhere) is not.
                Assert.Equal("100,1000,0,1,false,nil", panel(PetActivityManager.Instance));
                Assert.Equal(7, (int)PetActivityManager.Instance.PurchaseTimes);
                // One purchase at the OncePrice of 100 takes Diamond from 500 to 400 and AllScore
                // from 0 to 1.
                Assert.Equal(400, (int)hero.Diamond);
            }
        }

        /// <summary>
        /// Points the game at a Resources root whose LuaBundle holds the given scripts (name, source pairs) and
        /// whose other entries link to the shipped ones; Dispose points it back.
        /// </summary>
        private void Bundle(params string[] scripts)
        {
            // A new GUID folder under the temp path keeps each test's scripts apart.
            bundle = Path.Combine(Path.GetTempPath(), "ixdezo-lua", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(bundle, "LuaBundle"));
            foreach (string entry in Directory.GetFileSystemEntries(Shipped))
            {
                string link = Path.Combine(bundle, Path.GetFileName(entry));
                // LuaBundle is made as a real folder, so the test's scripts stand in for the
                // shipped ones; every other directory and file is a symbolic link.
                if (Directory.Exists(entry) && Path.GetFileName(entry) != "LuaBundle") Directory.CreateSymbolicLink(link, entry);
                else if (File.Exists(entry)) File.CreateSymbolicLink(link, entry);
            }
            // Arguments come in name, source pairs; a dotted name such as "Sub.Part" becomes the
            // file "Sub.Part.lua", which the first test loads with require 'Sub.Part'.
            for (int i = 0; i < scripts.Length; i += 2)
                File.WriteAllText(Path.Combine(bundle, "LuaBundle", scripts[i] + ".lua"), scripts[i + 1]);
            // RootPath is static, shared by all later loads until Dispose resets it.
            Resources.RootPath = bundle;
        }

        public void Dispose()
        {
            Resources.RootPath = Shipped;
        }

        /// <summary>
        /// Without inlining, the LuaTable reference lives only in this method's frame and is
        /// unreachable once it returns, so GC.Collect can reclaim it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void HoldAndDrop(LuaEnv env)
        {
            Assert.NotNull(env.DoString("Probe = { marker = true } return Probe")[0] as LuaTable);
            // Clearing the global leaves the C# reference as the table's only holder.
            env.DoString("Probe = nil");
        }

        /// <summary>Destroys the Lua manager as Unity does at quit: the environment closes, no C# delegate of Lua left in it.</summary>
        private static void DestroyLua()
        {
            // Afterwards PlayerLoop.Errors must be empty, so the manager's teardown raised
            // nothing.
            UnityEngine.Object.Destroy(LuaBehavManager.Instance.gameObject);
            Assert.Empty(PlayerLoop.Errors);
        }

        private static string Calls()
        {
            // Joins the Calls list that Main's LuaData functions append to.
            return (string)LuaBehavManager.Instance.SharedLuaEnv.DoString("return table.concat(Calls, ',')")[0];
        }
    }
}
