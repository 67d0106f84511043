namespace IxdeZo.Data
{
    /// <summary>
    /// 宝石类型
    /// </summary>
    public enum JewelType
    {
        Common,
        Super,
    }
}
