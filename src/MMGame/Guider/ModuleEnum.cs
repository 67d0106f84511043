namespace MMGame.Guider
{
    /// <summary>
    /// 功能模块, the keys of GuiderManager.AllModuleUnlockData.
    /// </summary>
    public enum ModuleEnum
    {
        Genius,
    }
}
