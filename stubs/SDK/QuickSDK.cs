// Stand-in for the QuickSDK channel plugin (namespace quicksdk): role reports and the channel's
// exit. It records the reports; this channel has no exit dialog of its own, and exit ends the game.
using UnityEngine;

namespace quicksdk
{
    public class GameRoleInfo
    {
        public string serverID;
        public string serverName;
        public string gameRoleID;
        public string gameRoleName;
        public string gameRoleLevel;
    }

    public class QuickSDK
    {
        private static readonly QuickSDK instance = new QuickSDK();

        public static QuickSDK getInstance() { return instance; }

        public void createRole(GameRoleInfo role) { Report("createRole", role); }

        public void enterGame(GameRoleInfo role) { Report("enterGame", role); }

        public bool isChannelHasExitDialog() { return false; }

        public void exit()
        {
            SDKRecorder.Record("QuickSDK.exit");
            Application.Quit();
        }

        private static void Report(string call, GameRoleInfo r)
        {
            SDKRecorder.Record("QuickSDK." + call, r.serverID, r.serverName, r.gameRoleID, r.gameRoleName, r.gameRoleLevel);
        }
    }
}
