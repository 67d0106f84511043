/// <summary>
/// 按次数计价的购买
/// </summary>
public enum PurchaseTimesType
{
    /// <summary>
    /// Each member needs an entry in MessageHelper.timesNames, whose lookups throw on a missing
    /// key.
    /// </summary>
    Dungeon,
    Stage,
    Pvp,
    BlackStore,
    GuildStore,
    FastFight,
    Build,
    PurchaseGold,
    PetDrawing,
}
