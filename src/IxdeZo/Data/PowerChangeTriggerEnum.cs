namespace IxdeZo.Data
{
    /// <summary>
    /// 战力变化来源。The names are the "TotalPower" event keys (Enum.Parse in FightPowerAccountManager).
    /// </summary>
    public enum PowerChangeTriggerEnum
    {
        Attri,
        Skill,
        Genius,
        Pet,
        Jewel,
    }
}
