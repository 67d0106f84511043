namespace IxdeZo.DataInterface
{
    /// <summary>
    /// 角色数据 handed to battle (HeroInfo, MonsterInfo). No code reads a member through it.
    /// </summary>
    public interface IRoleData
    {
    }
}
