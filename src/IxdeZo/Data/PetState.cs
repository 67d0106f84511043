namespace IxdeZo.Data
{
    /// <summary>
    /// 宠物状态, saved by name; new pets keep the default Normal.
    /// </summary>
    public enum PetState
    {
        Normal,
    }
}
