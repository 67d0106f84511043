namespace IxdeZo.Data
{
    /// <summary>
    /// 全局设置。
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class UniData : MonoSingleton<UniData>
    {
        /// <summary>本地缓存写入存档的间隔（秒）。</summary>
        public float CacheInterval = 10f;

        /// <summary>
        /// 一次完整存档（LocalDataManager.SaveAllData）写下的 key 数量，每个 SaveHeroData 的 key 一个；
        /// 校验本地存档时比较。
        /// </summary>
        public int LocalKeyNum = 71;

        /// <summary>金币十连没出超级天赋时，幸运值每次增加的量。</summary>
        public float GoldTenceLuckWeightDelta = 10f;

        /// <summary>设置界面是否显示登出按钮。</summary>
        public bool IsLogoutOpen = true;

        /// <summary>设置界面的提示文字。</summary>
        public string MengmiTips = "";
    }
}
