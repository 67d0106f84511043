/*
 * A serializable record of one blacklisted hero, kept in BlackListSaveData's list: name, UUID and
 * hero type as text.
 */
using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 黑名单里的一个英雄；HeroType 存职业名（"Warrior" 等）。
    /// </summary>
    [Serializable]
    public class BannedUserInfo
    {
        public string HeroName;
        public string HeroUUID;
        public string HeroType;
    }
}
