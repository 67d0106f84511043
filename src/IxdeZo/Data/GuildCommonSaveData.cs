using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 公会公共存档; the upload sends MyGuildGold as text ("guildGold").
    /// </summary>
    [Serializable]
    public class GuildCommonSaveData
    {
        public int MyGuildGold;
    }
}
