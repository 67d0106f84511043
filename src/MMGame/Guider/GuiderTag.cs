namespace MMGame.Guider
{
    /// <summary>
    /// 新手引导（存档里存名字）。
    /// </summary>
    public enum GuiderTag
    {
        Welcome,
    }
}
