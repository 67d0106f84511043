/*
 * Holds one role's runtime state for one skill: threshold trigger flags, a cooldown multiplier and
 * the cooldown still to run. SkillCDInGame scales the base cooldown; for example, SkillCD 10 and
 * CDRatio 0.8 give 8.
 */
using IxdeZo.DataInterface;
using UnityEngine;

namespace IxdeZo.Skill
{
    /// <summary>
    /// 角色技能数据
    /// </summary>
    public class RoleSkillData
    {
        public ISkillData SkillBaseData;

        // 75%HP触发标志位
        public bool RefreshFlag75 = false;
        // 50%HP触发标志位
        public bool RefreshFlag50 = false;
        // 25%HP触发标志位
        public bool RefreshFlag25 = false;

        // 80%MP触发标志位
        public bool RefreshFlag80 = false;
        // 40%MP触发标志位
        public bool RefreshFlag40 = false;

        // 技能冷却比例
        public float CDRatio = 1f;
        // 技能冷却剩余时间
        public float SkillCDRemain = 1.5f;

        /// <summary>
        /// 考虑buff的技能冷却
        /// </summary>
        public float SkillCDInGame => SkillBaseData.SkillCD * CDRatio;

        // 技能是否可触发
        public bool IsAbleToTrigger = true;

        /// <summary>
        /// IDs of 49 and above start on their full, unscaled SkillCD; others keep the current
        /// SkillCDRemain, which is 1.5 on a new object.
        /// </summary>
        public void Init(ISkillData baseData)
        {
            SkillBaseData = baseData;

            // 只有组合技类型的技能在游戏开始会进入CD
            if (baseData.SkillID >= 49)
                SkillCDRemain = SkillBaseData.SkillCD;
        }
    }
}
