/*
 * Builds a pet assist attribute either from a table row, at level 1 with no refinement, or from a
 * save. A save carries only the ID, level and refinement and takes the rest from the matching
 * template in PetManager.AllAssistAttriInfo. The attribute presents itself as ISkillData, with the
 * attribute ID as the skill ID and no cooldown. It computes its value and power from level and
 * refinement, and converts back to save data.
 */
using System;
using IxdeZo.DataInterface;

namespace IxdeZo.Data
{
    /// <summary>
    /// 宠物辅助属性：宠物升星时随机得到，按等级成长，可以洗练（RefineTimes 次，累计加成
    /// CurrentRefineValue）。In battle it acts as a passive skill of the pet.
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    public class PetAssistAttriInfo : ISkillData
    {
        public int AttriID { get; private set; }
        public string AttriName { get; private set; }
        public RoleSkillEffect SkillEffect { get; private set; }
        public float InitValue { get; private set; }
        public float DeltaValue { get; private set; }
        /// <summary>每级的战力</summary>
        public int PowerPerLevel { get; private set; }
        public int AttriLevel { get; private set; }
        public int RefineTimes { get; set; }
        public float CurrentRefineValue { get; set; }
        /// <summary>所属宠物的品质（存档不存，加载时由宠物给出）</summary>
        public PetQualityType thisParent;

        public PetAssistAttriInfo(PetAssistAttriData data)
        {
            AttriID = data.AttriID;
            AttriName = data.AttriName;
            if (!string.IsNullOrEmpty(data.SkillEffect))
            {
                // Enum.Parse throws ArgumentException when the name is not a RoleSkillEffect
                // member; an empty name leaves SkillEffect at the enum's default.
                SkillEffect = (RoleSkillEffect)Enum.Parse(typeof(RoleSkillEffect), data.SkillEffect);
            }
            InitValue = data.InitValue;
            DeltaValue = data.DeltaValue;
            PowerPerLevel = data.Power;
            AttriLevel = 1;
        }

        /// <summary>存档只有 ID、等级和洗练，其余取自 PetManager 的表</summary>
        public PetAssistAttriInfo(PetAssistAttriSaveData data)
        {
            // Needs PetManager.InitLocalData to have filled the templates first. With no template
            // for the saved ID, Find returns null and the next line throws NullReferenceException.
            // thisParent is not set here.
            PetAssistAttriInfo template = Singleton<PetManager>.Instance.AllAssistAttriInfo.Find(t => t.AttriID == data.AttriID);
            AttriID = template.AttriID;
            AttriName = template.AttriName;
            SkillEffect = template.SkillEffect;
            InitValue = template.InitValue;
            DeltaValue = template.DeltaValue;
            PowerPerLevel = template.PowerPerLevel;
            AttriLevel = data.AttriLevel;
            RefineTimes = data.RefineTimes;
            CurrentRefineValue = data.CurrentRefineValue;
        }

        public int SkillID
        {
            get { return AttriID; }
        }

        /// <summary>被动属性，没有冷却</summary>
        public float SkillCD
        {
            get { return 0f; }
        }

        /// <summary>
        /// 当前数值：1 级数值加每级增量，再加洗练。Example: 0.05 + 2 × 0.01 at level 3, refined
        /// +0.02, gives 0.09.
        /// </summary>
        public float FinalValue
        {
            get { return InitValue + (AttriLevel - 1) * DeltaValue + CurrentRefineValue; }
        }

        /// <summary>
        /// Refinement does not count: 20 power per level at level 3 gives 60.
        /// </summary>
        public int PetAttriPower
        {
            get { return PowerPerLevel * AttriLevel; }
        }

        public void SetAttriLevel(int level)
        {
            AttriLevel = level;
        }

        public PetAssistAttriInfo GetCopy()
        {
            // All fields are value types or strings, so changing the copy's level or refinement
            // leaves the template unchanged.
            return (PetAssistAttriInfo)MemberwiseClone();
        }

        public PetAssistAttriSaveData GetSaveData()
        {
            // thisParent and the table values are left out; the save-data constructor rebuilds the
            // table values from the template.
            PetAssistAttriSaveData data = new PetAssistAttriSaveData();
            data.AttriID = AttriID;
            data.AttriLevel = AttriLevel;
            data.RefineTimes = RefineTimes;
            data.CurrentRefineValue = CurrentRefineValue;
            return data;
        }
    }
}
