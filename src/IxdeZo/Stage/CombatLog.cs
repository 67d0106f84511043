/*
 * Carries one damage event between two roles. The constructor only copies its three arguments into
 * public fields, which stay writable afterward.
 */
using IxdeZo.DataInterface;

namespace IxdeZo.Stage
{
    /// <summary>
    /// 一次伤害的战斗记录（"Stage"/"NewCombatLog" 事件的 newValue）：谁打了谁、打了多少。
    /// </summary>
    public class CombatLog
    {
        public IRoleData SourceRole;
        public IRoleData TargetRole;
        public int DamageValue;

        public CombatLog(IRoleData sourceRole, IRoleData targetRole, int damageValue)
        {
            SourceRole = sourceRole;
            TargetRole = targetRole;
            DamageValue = damageValue;
        }
    }
}
