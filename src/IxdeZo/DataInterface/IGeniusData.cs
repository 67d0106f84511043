using IxdeZo.Data;

namespace IxdeZo.DataInterface
{
    /// <summary>
    /// 天赋数据 as read through a role's MyGeniusList (GeniusInfo implements it).
    /// </summary>
    public interface IGeniusData
    {
        GeniusType GeniusType { get; }

        float GeniusValue { get; }
    }
}
