namespace IxdeZo.Data
{
    /// <summary>
    /// 关卡状态; Normal is the state outside boss challenges.
    /// </summary>
    public enum StageState
    {
        Normal,
        ChallengeBoss,
        ChallengeDungeonBoss,
    }
}
