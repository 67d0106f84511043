/*
 * Builds a common-type jewel from a JewelData row by copying its fields and turning its effect
 * text into enum values. It can also hand out independent shallow copies of itself.
 */
using UnityEngine;
using IxdeZo.Data;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using XLua;

namespace IxdeZo.Data
{
    [Hotfix]
    [LuaCallCSharp]
    public class CommonJewelInfo : JewelBaseInfo
    {
        public override JewelType ThisJewelType
        {
            get
            {
                return JewelType.Common;
            }
        }

        public FLAttri thisFL { get; private set; }

        public CommonJewelInfo(JewelData data)
        {
            this.Id = data.Id;
            this.FinalValue = data.FinalValue;
            this.Name = data.Name;
            this.Describe = data.Describe;
            this.Level = data.Level;
            this.JewelEffectlType = (JewelEffectType)Enum.Parse(typeof(JewelEffectType), data.JeweEffectlType);
            // The same effect string is parsed a second time, into FLAttri, so its text must name
            // a member of both enums or Enum.Parse throws.
            this.thisFL = (FLAttri)Enum.Parse(typeof(FLAttri), data.JeweEffectlType);
            this.JewelskillId = data.JewelSkillId;
            this.Price = data.Price;
            this.Power = data.Power;
        }

        /// <summary>
        /// 获取一个副本
        /// </summary>
        public CommonJewelInfo GetCopy()
        {
            // MemberwiseClone copies fields one by one, so any reference-type field stays shared
            // with the original.
            return this.MemberwiseClone() as CommonJewelInfo;
        }
    }
}
