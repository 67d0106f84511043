using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 一条聊天消息。Red-pack lines also carry the pack's totals and ID; iscached marks a line
    /// that came from the server's chat record.
    /// </summary>
    public class ChatLineData
    {
        public string SenderName;
        public int SenderVipLevel;
        public string Content;
        public string HeroUUID;
        public DateTime SendTime;
        public bool IsGuildMessage;
        public HeroType SenderHeroType;
        public ChatLineTypeEnum chatLineType;
        public bool iscached;
        public int RedPackTotal;
        public int AttenderTotal;
        public RedPackTypeEnum RedPackType;
        public int RedPackID;

        public ChatLineData(string senderName, int senderVipLevel, string content, string heroUUID, DateTime sendTime, bool isGuildMessage, HeroType senderHeroType)
        {
            SenderName = senderName;
            SenderVipLevel = senderVipLevel;
            Content = content;
            HeroUUID = heroUUID;
            SendTime = sendTime;
            IsGuildMessage = isGuildMessage;
            SenderHeroType = senderHeroType;
        }
    }
}
