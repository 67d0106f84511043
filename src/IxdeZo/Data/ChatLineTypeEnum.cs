namespace IxdeZo.Data
{
    /// <summary>
    /// 聊天行类型, parsed by name from "chatLineType"; only redpack lines carry pack data.
    /// </summary>
    public enum ChatLineTypeEnum
    {
        normal,
        redpack,
    }
}
