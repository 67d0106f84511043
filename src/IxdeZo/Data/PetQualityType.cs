namespace IxdeZo.Data
{
    /// <summary>
    /// 宠物品质 (PetData.Quality), lowest first; new pet eggs hold B pets.
    /// </summary>
    public enum PetQualityType
    {
        C,
        B,
        A,
        S,
    }
}
