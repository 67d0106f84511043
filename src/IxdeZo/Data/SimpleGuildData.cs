namespace IxdeZo.Data
{
    /// <summary>
    /// 英雄所在公会的概要（HeroInfo.MySimpleGuildData）；no code reads its fields yet.
    /// </summary>
    public class SimpleGuildData
    {
    }
}
