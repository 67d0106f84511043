/*
 * Plain data records for pets: fixed per-pet base values in the Serializable class, a per-pet save
 * record, and a fragment count keyed by PetId. None of them carry behaviour, so what each field
 * means depends on the code that reads it.
 */
using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 宠物基础信息
    /// </summary>
    [Serializable]
    public class PetData
    {
        public int PetId;
        public string PetName;
        public string Quality;
        public float InitHp;
        public float InitHPDelta;
        public float StarHPDelta;
        public float InitAttack;
        public float InitAttackDelta;
        public float StarAttackDelta;
        public int ChangeFragNum;
        public string PetSource;
        public string PetMoveType;
        public string PetDescribe;
    }

    /// <summary>
    /// 宠物存档
    /// </summary>
    public class PetSaveData
    {
        public int PetId;
        public int CurrentStar;
        public int CurrentLevel;
        public int CurExp;
        public string PetState;
        public int ColorType;
        /// <summary>
        /// Reference field with no initializer, so it stays null until a loader or caller assigns
        /// it.
        /// </summary>
        public PetSkillSaveData PetSkillSaveData;
        public string PetAssistSaveArray;
    }

    /// <summary>
    /// 宠物碎片存档
    /// </summary>
    public class PetFragSaveData
    {
        public int PetId;
        public int Value;
    }
}
