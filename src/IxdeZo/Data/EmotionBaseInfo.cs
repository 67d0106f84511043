using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 表情表的一行：聊天里代表表情的文字和 Resources/Emotions 下的预制体名。
    /// </summary>
    [Serializable]
    public class EmotionBaseInfo
    {
        public string EmoText;
        public string PrefebName;
    }
}
