namespace IxdeZo.Data
{
    /// <summary>
    /// 获得天赋路径 (GeniusData.SourcesString, comma separated)
    /// </summary>
    public enum GeniusSourceType
    {
        Store,
        Upgrade,
        Friend,
        Guild,
    }
}
