using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 技能栏位存档: which skill sits in which slot.
    /// </summary>
    [Serializable]
    public class SkillSlotSaveData
    {
        public int SlotID;
        public int SkillID;

        public SkillSlotSaveData()
        {
        }

        public SkillSlotSaveData(int slotId, int skillId)
        {
            this.SlotID = slotId;
            this.SkillID = skillId;
        }
    }
}
