/*
 * Four talent kinds, numbered 0 to 3 in declaration order by default.
 */
namespace IxdeZo.Data
{
    /// <summary>
    /// 天赋类型 (GeniusData.NameType)
    /// </summary>
    public enum GeniusType
    {
        MagicGuardConvert,
        PhysicalDefenceConvert,
        MasterCollect,
        Plunder,
    }
}
