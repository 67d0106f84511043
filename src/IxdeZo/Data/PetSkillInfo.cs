/*
 * Builds a pet skill's runtime state from its configuration row and tracks its star level. The
 * skill's value grows linearly with stars and is fed into the formatted description. Save data
 * carries only the skill ID and star count, and loading restores only the stars. Whether a star
 * upgrade is possible depends on a cost from PetManager and the player's count of item 25.
 */
#define V2
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using IxdeZo.DataInterface;
using IxdeZo.Data;

namespace IxdeZo.Data
{
    /// <summary>
    /// Saved form of a pet skill: its configuration ID plus the number of stars gained.
    /// </summary>
    public class PetSkillSaveData
    {
        public int PetSkillId;
        public int PetSkillStar;
    }

    /// <summary>
    /// One configuration row. An empty SkillEffect means no effect is parsed.
    /// </summary>
    [Serializable]
    public class PetSkillData
    {
        public int Id;
        public string Describe;
        public string SkillName;
        public string SkillType;
        public float InitValue;
        public float DeltaValue;
        public float CD;
        public string SkillEffect;
        public float LastTime;
    }


    /// <summary>
    /// 宠物技能
    /// </summary>
    public class PetSkillInfo : ISkillData
    {
        public PetSkillInfo(PetSkillData data)
        {
            PetSkillId = data.Id;
            SkillName = data.SkillName;
            TheSkillType = data.SkillType;
            PetSkillDescribe = data.Describe;
            InitValue = data.InitValue;
            DeltaValue = data.DeltaValue;
            // With an empty name, SkillEffect keeps the enum's default value; a non-empty name
            // that is not a RoleSkillEffect member makes Enum.Parse throw.
            if (data.SkillEffect != string.Empty)
            {
                SkillEffect = (RoleSkillEffect)Enum.Parse(typeof(RoleSkillEffect), data.SkillEffect);
            }
            SkillLastTime = data.LastTime;
            CD = data.CD;
        }


        public ObscuredInt PetSkillId;
        public string TheSkillType;

        public string SkillName
        {
            get;
            set;
        }
        /// <summary>
        /// Always Passive, whatever text TheSkillType holds.
        /// </summary>
        public SkillType SkillType
        {
            get
            {
                return SkillType.Passive;
            }
        }

        public RoleSkillEffect SkillEffect
        {
            get;
            private set;
        }

        /// <summary>
        /// The constructor does not set this; the configuration ID is kept in PetSkillId.
        /// </summary>
        public int SkillID
        {
            get;
            set;
        }

        public float SkillCD
        {
            get
            {
                return CD;
            }
        }
        public float SkillLastTime
        {
            get;
            private set;
        }

        public float SkillValue
        {
            get
            {
                return FinalValue;
            }
        }

        public float SkillFixDamage
        {
            get;
            private set;
        }

        /// <summary>
        /// 总计升了多少次
        /// </summary>
        public ObscuredInt CurrentStar
        {
            get;
            private set;
        }
        public ObscuredFloat InitValue;
        public ObscuredFloat DeltaValue;
        public string PetSkillDescribe
        {
            get;
            private set;
        }

        public string ShowDescribe
        {
            get
            {
                // These three effects show the raw value; every other effect shows a truncated
                // percentage, so a FinalValue of 0.125 is shown as "12%".
                if (
                    SkillEffect == RoleSkillEffect.Blink_Reporter
                    || SkillEffect == RoleSkillEffect.PureMind_Rabbit
                    || SkillEffect == RoleSkillEffect.Reborn_Frog
                    )
                {
                    return string.Format(PetSkillDescribe, FinalValue.ToString());
                }
                else
                {
                    return string.Format(PetSkillDescribe, ((int)(FinalValue * 100)).ToString() + "%");
                }
            }
        }

        public ObscuredInt UnLockNextStarNum
        {
            get
            {
                // Cost of the next star as reported by PetManager; -1 is treated as no further
                // star being available.
                return Singleton<PetManager>.Instance.GetSkillUpNum(CurrentStar + 1);
            }
        }

        public bool IsSkillStarUPAble
        {
            get
            {
                if (UnLockNextStarNum == -1)
                {
                    return false;
                }
                // Upgrading is possible when the player holds at least that many of item 25.
                if (Singleton<ItemManager>.Instance.GetItemNumById(25) >= UnLockNextStarNum)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Only raises the star count; it does not check IsSkillStarUPAble or consume any items.
        /// </summary>
        public void SkillStarUP()
        {
            CurrentStar++;
        }

        public ObscuredFloat FinalValue
        {
            get
            {
                // The value is linear in stars. Example: InitValue 0.1, DeltaValue 0.02 and 3
                // stars give 0.1 + 3 × 0.02 = 0.16.
                return InitValue + CurrentStar * DeltaValue;
            }
        }

        public ObscuredFloat CD
        {
            get;
            private set;
        }

        public PetSkillSaveData GetPetSkillSaveData()
        {
            return new PetSkillSaveData
            {
                PetSkillId = PetSkillId,
                PetSkillStar = CurrentStar
            };
        }
        public PetSkillSaveData GetSaveData()
        {
            return new PetSkillSaveData
            {
                PetSkillId = PetSkillId,
                PetSkillStar = CurrentStar
            };
        }

        public PetSkillInfo GetCopy()
        {
            // MemberwiseClone creates a new object with the same field values; fields of reference
            // type still point to the same objects as in the original.
            return MemberwiseClone() as PetSkillInfo;
        }

        public void SetCurrentStar(int star)
        {
            CurrentStar = star;
        }

        public void LoadSaveData(PetSkillSaveData data)
        {
            // Only the star count is restored; the PetSkillId in the save data is not checked
            // against this skill.
            CurrentStar = data.PetSkillStar;
        }


    }
}
