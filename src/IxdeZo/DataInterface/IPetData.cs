namespace IxdeZo.DataInterface
{
    /// <summary>
    /// 宠物数据 carried by a role (PetInfo, TempPetClass). No code reads a member through it.
    /// </summary>
    public interface IPetData
    {
    }
}
