using IxdeZo.DataInterface;

namespace IxdeZo.Role
{
    /// <summary>
    /// 战斗中的英雄角色；IsMainHero 为玩家自己操控的英雄。
    /// </summary>
    public class Hero : IRoleData
    {
        public bool IsMainHero;
    }
}
