using System.Collections.Generic;

namespace IxdeZo.Data
{
    /// <summary>
    /// 红包详情: the opened red pack from the server's reply (ChatRoomDataManager.waitingPack),
    /// shown by the red pack window.
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class LuckyPackState
    {
        public string SenderName;
        public string Content;
        /// <summary>
        /// Diamonds this player got from the pack.
        /// </summary>
        public int MyDiamondCount;
        public int RedPackTotal;
        public int curDiamondOut;
        public int curAttenderCount;
        public int AttenderTotal;
        public RedPackTypeEnum RedPackType;
        public bool isDiamondGet;
        /// <summary>
        /// Who got how many diamonds, in the reply's order.
        /// </summary>
        public List<LuckyPackLog> LogList = new List<LuckyPackLog>();
    }
}
