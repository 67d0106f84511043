namespace IxdeZo.Data
{
    /// <summary>
    /// 道具来源 (ItemData.ItemFromType); Dungeon items name their dungeon in FromDungeonId.
    /// </summary>
    public enum ItemFromType
    {
        Dungeon,
        Store,
        Activity,
    }
}
