using System;
using System.Collections.Generic;

namespace IxdeZo.Data
{
    /// <summary>
    /// 黑名单存档 (local "_BlackListData", server "saveBlackListData").
    /// </summary>
    [Serializable]
    public class BlackListSaveData
    {
        public List<BannedUserInfo> BlackList = new List<BannedUserInfo>();
    }
}
