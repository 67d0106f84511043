namespace IxdeZo.Data
{
    /// <summary>
    /// 消息频道名，与直接写字符串的频道相同（MESSAGE_TYPE.Data 即 "Data"）。
    /// </summary>
    public static class MESSAGE_TYPE
    {
        public const string Data = "Data";
    }
}
