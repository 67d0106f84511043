/*
 * Pairs a guide tag with its done flag. GetSaveData stores the tag by its enum name for saving.
 */
namespace MMGame.Guider
{
    /// <summary>
    /// 一个引导和它是否已完成。
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class GuiderInfo
    {
        public GuiderTag Tag;
        public bool IsFinished;

        public GuiderSaveData GetSaveData()
        {
            return new GuiderSaveData { Tag = Tag.ToString(), IsFinished = IsFinished };
        }
    }
}
