namespace IxdeZo.Data
{
    /// <summary>
    /// 宠物移动方式 (PetData.PetMoveType)
    /// </summary>
    public enum PetMoveType
    {
        Walk,
        Fly,
    }
}
