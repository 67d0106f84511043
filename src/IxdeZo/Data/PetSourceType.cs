namespace IxdeZo.Data
{
    /// <summary>
    /// 宠物获得途径 (PetData.PetSource, comma separated)
    /// </summary>
    public enum PetSourceType
    {
        Drawing,
        Store,
        Activity,
    }
}
