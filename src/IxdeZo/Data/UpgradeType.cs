namespace IxdeZo.Data
{
    /// <summary>
    /// 进阶类型
    /// </summary>
    public enum UpgradeType
    {
        Upgrade,
        Reborn,
    }
}
