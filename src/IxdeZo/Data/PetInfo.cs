/*
 * Holds one pet's configured stats and its saved progress, and derives combat values from both.
 * The constructor copies a config record, parses its enum strings and creates four empty assist
 * slots keyed 1 to 4. ResolveData then overlays the saved level, star, experience, skill and
 * slots, and GetSaveData writes them back out. Star-up, leveling and reborn spend or grant
 * fragments and items through the manager singletons, and a -1 from the cost lookups means no
 * further step exists.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using System.Collections.Generic;
using IxdeZo.DataInterface;
using IxdeZo.Data;
using System;
using XLua;

namespace IxdeZo.Data
{
    [LuaCallCSharp(GenFlag.No)]
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    public class PetInfo : IPetData
    {
        /// <summary>
        /// Requires a skill in AllPetSkillInfo whose PetSkillId equals the pet id, and enum names
        /// for Quality, PetMoveType and each PetSource piece, because the Find result and
        /// Enum.Parse are used without checks. Star, level and experience keep their defaults until
        /// ResolveData or Generate sets them.
        /// </summary>
        public PetInfo(PetData data)
        {
            PetComeFrom = new List<PetSourceType>();
            AssistAttriInfoSlot = new Dictionary<int, PetAssistAttriInfo>();
            PetID = data.PetId;
            PetName = data.PetName;
            if (PetSkillList == null)
            {
                PetSkillList = new List<PetSkillInfo>();
            }
            PetSkillList.Clear();
            ColorType = 0;
            // The pet has a single skill, the one whose id matches the pet id, and MySkillList,
            // IsPetSkillAvailable, saving and loading read only index 0.
            PetSkillList.Add(Singleton<PetManager>.Instance.AllPetSkillInfo.Find(t => t.PetSkillId == PetID).GetCopy());
            ThisQuality = (PetQualityType)System.Enum.Parse(typeof(PetQualityType), data.Quality);
            InitHp = data.InitHp;
            InitHPDelta = data.InitHPDelta;
            StarHPDelta = data.StarHPDelta;
            InitAttack = data.InitAttack;
            InitAttackDelta = data.InitAttackDelta;
            StarAttackDelta = data.StarAttackDelta;
            PetDescribe = data.PetDescribe;
            PetSource = data.PetSource;
            PetMoveType = (PetMoveType)System.Enum.Parse(typeof(PetMoveType), data.PetMoveType);
            // Each piece is parsed on its own, so an empty PetSource or a doubled comma produces
            // an empty piece and Enum.Parse throws.
            string[] Source = PetSource.Split(',');
            foreach (string s in Source)
            {
                PetComeFrom.Add((PetSourceType)System.Enum.Parse(typeof(PetSourceType), s));
            }
            ChangeFragNum = data.ChangeFragNum;
            AssistAttriInfoSlot.Clear();
            // Creating keys 1 to 4 with null values lets StarUp fill a slot by star number and
            // lets readers skip empty slots with a null test.
            for (int i = 1; i <= 4; i++)
            {
                AssistAttriInfoSlot.Add(i, null);
            }
           
        }
        public float MoveSpeed
        {
            get
            {
                return 1f;
            }
        }
        public string PetModelName
        {
            get
            {
                return "Pet_" + PetID.ToString();
            }
        }
        public int MaterialID
        {
            get
            {
                return (int)ColorType;
            }
        }
        public float Height { get; set; }
        public float ColliderRadius { get; set; }
        public float SkillInterval
        {
            get
            {
                return 1f;
            }
        }
        public float ScaleValue
        {
            get
            {
                return 1f;
            }
        }
        public string PetDescribe;
        private string PetSource;
        public List<PetSourceType> PetComeFrom;
        /// <summary>
        /// 宠物的名字
        /// </summary>
        public string PetName { get; private set; }
        /// <summary>
        /// 宠物的id
        /// </summary>
        public int PetID { get; private set; }
        public PetQualityType ThisQuality;
        public  CodeStage.AntiCheat.ObscuredTypes.ObscuredInt CurrentStar { get; set; }
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt CurrentLevel { get; set; }
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt CurExp { get; set; }
        /// <summary>
        /// 品质颜色
        /// </summary>
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt ColorType { get; private set; }
        public ObscuredInt ChangeFragNum;
        public PetState CurrentPetState { get; set; }
        public ObscuredInt OpenAttriNum { get; set; }
        public PetMoveType PetMoveType { get; private set; }
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat InitHp;
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat InitHPDelta;
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat StarHPDelta;
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat InitAttack;
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat InitAttackDelta;
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat StarAttackDelta;
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat FinalAttack
        {
            get
            {
                CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat _FinalAttack = InitAttack;
                CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat levelDeltaAttack = 0;
                // The per-level gain is the base delta plus one star delta for each star above 1.
                // For example, InitAttack 100, InitAttackDelta 10, StarAttackDelta 2, star 3 and
                // level 5 give 10 + 2*2 = 14 per level, so the result is 100 + 5*14 = 170.
                levelDeltaAttack = InitAttackDelta + ((int)CurrentStar - 1) *StarAttackDelta ;
                _FinalAttack += (int)CurrentLevel * levelDeltaAttack;
              
                return _FinalAttack;
            }
        }
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat FinalHp
        {
            get
            {
                CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat _FinalHp = InitHp;
                CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat levelDeltaHp = 0;
                levelDeltaHp = InitHPDelta + ((int)CurrentStar  -1) * StarHPDelta;
                _FinalHp += (int)CurrentLevel * levelDeltaHp;
                return _FinalHp;
            }
        }
        /// <summary>
        /// Adds the power of each filled assist slot, a quality-based term for each skill, and the
        /// equipment manager's score for this pet's SLAttribute.
        /// </summary>
        public ObscuredInt FightPower
        {
            get
            {
                ObscuredInt _FightPower = 0;
                foreach (var pet in AssistAttriInfoSlot)
                {
                    if (pet.Value != null)
                    {
                        _FightPower += pet.Value.PetAttriPower;
                    }
                }
                foreach (var skill in PetSkillList)
                {
                    // PetPowerDic must contain ThisQuality. For example, a base of 50 with skill
                    // star 2 adds 50 * 3 = 150.
                    _FightPower += Singleton<PetManager>.Instance.PetPowerDic[ThisQuality] * ((int)skill.CurrentStar + 1);
                }
                SLAttribute attribut = GetAttribute();
                _FightPower += Singleton<EquipManager>.Instance.GetPoint(attribut);
                return _FightPower;
            }
        }
        /// <summary>
        /// 小宠物技能
        /// </summary>
        public List<PetSkillInfo> PetSkillList { get; set; }
        public List<ISkillData> MySkillList
        {
            get
            {
                List<ISkillData> _skillsData = new List<ISkillData>();
                // PetSkillList must not be empty; only its first skill is listed, followed by each
                // equipped assist attribute.
                _skillsData.Add(PetSkillList[0]);
                foreach (var item in CurrentAssistAttri)
                {
                    _skillsData.Add(item);
                }
                return _skillsData;
            }
        }
        /// <summary>
        /// 下次升星需要的碎片数量
        /// </summary>
        public ObscuredInt NextStarUnlockNum
        {
            get
            {
                return Singleton<PetManager>.Instance.GetStarUpNum(this, (int)CurrentStar + 1);
            }
        }
        /// <summary>
        /// 升到下一等级需要的数量
        /// </summary>
        public ObscuredInt NextLevelUpNum
        {
            get
            {
                // The pet's level is capped at the current hero's level, and IsLevelUp and
                // IsPetLevelAvailable read -1 as that cap.
                if ((int)CurrentLevel >= User.Me.CurHero.CurLevel)
                {
                    return -1;
                }
                return Singleton<PetManager>.Instance.GetLevelUpNum((int)CurrentLevel + 1);
            }
        }

        /// <summary>
        /// 当前装备的所有辅助属性
        /// </summary>
        public List<PetAssistAttriInfo> CurrentAssistAttri
        {
            get
            {
                List<PetAssistAttriInfo> attris = new List<PetAssistAttriInfo>();
                foreach (var item in AssistAttriInfoSlot)
                {
                    if (item.Value != null)
                    {
                        attris.Add(item.Value);
                    }
                }
                return attris;
            }
        }
        /// <summary>
        /// 宠物载体槽
        /// </summary>
        public Dictionary<int, PetAssistAttriInfo> AssistAttriInfoSlot;
        /// <summary>
        /// 是否可以进行升星操作
        /// </summary>
        public bool IsPetStarAvailable
        {
            get
            {
                // The -1 test is needed because any fragment count is at least -1, so a pet with
                // no further star would otherwise report true.
                if (Singleton<PetManager>.Instance.GetPetFragNum(PetID) >= NextStarUnlockNum && NextStarUnlockNum != -1)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// 宠物是否可以升级
        /// </summary>
        public bool IsPetLevelAvailable
        {
            get
            {
                // Adds count times UsedValue over item IDs 30 to 33. For example, 3 of an item
                // worth 100 give 300, which is enough when NextLevelUpNum is 500 and CurExp is
                // 200.
                int allItemsValue = 0;
                for (int i = 0; i < 4; i++)
                {
                    allItemsValue += Singleton<ItemManager>.Instance.GetItemNumById(30+i) * (int)Singleton<ItemManager>.Instance.GetItemInfoByID(30 + i).UsedValue;
                }
                // When NextLevelUpNum is -1 the difference is negative and the first test passes,
                // so the final check is what blocks a capped pet. Requiring a level above 0
                // excludes pets that Generate has not yet started.
                if (allItemsValue >= NextLevelUpNum - CurExp && (int)CurrentLevel > 0 && NextLevelUpNum != -1)
                {
                    return true;
                }
                return false;

            }
        }
        /// <summary>
        /// 是否可以进行技能升级操作
        /// </summary>
        public bool IsPetSkillAvailable
        {
            get
            {
                // Also requires the pet's star to be above 0, which Generate sets to 1.
                return PetSkillList[0].IsSkillStarUPAble && CurrentStar > 0;
            }
        }
        public int PetSkillPower
        {
            get
            {
                int _PetSkillPower = 0;
                foreach (var skill in PetSkillList)
                {
                    _PetSkillPower += Singleton<PetManager>.Instance.PetPowerDic[ThisQuality] * ((int)skill.CurrentStar + 1);
                }
                return _PetSkillPower;
            }
        }

        public PetInfo GetCopy()
        {
            // MemberwiseClone is shallow: the copy shares the skill list, the slot dictionary and
            // the source list with this instance, and copies value fields such as star and level.
            return (PetInfo)MemberwiseClone();
        }

        public SLAttribute GetAttribute()
        {
            return new SLAttribute(this);
        }
        public void GetGolden()
        {
            ColorType = 1;
        }
        /// <summary>
        /// Spends the fragments priced for the next star, which is star 1 for a pet at star 0, then
        /// sets the pet to star 1 and level 1.
        /// </summary>
        public void Generate()
        {
            Singleton<PetManager>.Instance.UsePetFragNum(PetID, (int)NextStarUnlockNum);
            CurrentStar = 1;
            CurrentLevel = 1;
        }
        public void StarUp()
        {
            // A pet below star 1 goes to the manager's GeneratePet instead of the steps below.
            if (CurrentStar < 1)
            {
                Singleton<PetManager>.Instance.GeneratePet(this);
                return;
            }
            // The snapshot keeps the star and level from before the upgrade, and the PetStarUp
            // event passes it alongside this instance.
            PetInfo SelfClone = GetCopy();
            // The cost has to be read before the increment so that it prices the star being
            // reached; at star 2, for example, it charges GetStarUpNum for star 3.
            Singleton<PetManager>.Instance.UsePetFragNum(PetID, (int)NextStarUnlockNum);
            CurrentStar += 1;
            // After the increment, CurrentStar - 1 is the old star, so going from star 1 to star 2
            // fills slot 1 with a random attribute.
            AssistAttriInfoSlot[CurrentStar - 1] = Singleton<PetManager>.Instance.GetRandomAttribute(this);
            Singleton<PetManager>.Instance.SavePetData();
            Singleton<PetManager>.Instance.SavePetSlotData();
            Singleton<MessageManager>.Instance.CastEvent("Data", SelfClone, this, "PetStarUp");
        }

        public void RebornPetByItem()
        {
            RebornPet();
            rebornRefine();
        }
        private void rebornRefine()
        {
            int _AddRefineNum = 0;
            foreach (var item in this.AssistAttriInfoSlot)
            {
                if (item.Value != null)
                {
                    // Each slot is halved with integer division, so refine counts of 3 and 5
                    // return 1 + 2 = 3 of item 24.
                    _AddRefineNum += item.Value.RefineTimes / 2;
                    item.Value.CurrentRefineValue = 0;
                    item.Value.RefineTimes = 0;
                }
            }
            if (_AddRefineNum > 0)
            {
                Singleton<ItemManager>.Instance.AddItemByID(24, _AddRefineNum);
            }
        }
        public void RebornPet()
        {
            int simple = (int)Singleton<ItemManager>.Instance.AllItemDic[32].UsedValue;
            int basic = (int)Singleton<ItemManager>.Instance.AllItemDic[31].UsedValue;
            // Half the experience, rounded down, is paid back in whole items of a single type, and
            // any remainder is dropped. For example, with UsedValue 200 for item 32 and 50 for
            // item 31, CurExp 1050 gives 525 and so 2 of item 32, while CurExp 300 gives 150 and
            // so 3 of item 31.
            int petNowExp = CurExp / 2;
            Debug.Log(CurExp);
            if (petNowExp > simple)
            {
                int simpleNum = petNowExp / simple;
                if (simpleNum > 0)
                {
                    Singleton<ItemManager>.Instance.AddItemByID(32, simpleNum);
                }
            }
            else
            {
                int basicNum = petNowExp / basic;
                if (basicNum > 0)
                {
                    Singleton<ItemManager>.Instance.AddItemByID(31, basicNum);
                }
            }
            CurrentLevel = 1;
            CurExp = 0;
        }

        /// <summary>
        /// Experience is kept as a running total, and one event is raised no matter how many levels
        /// the call gains.
        /// </summary>
        public void AddExp(int num)
        {
            CurExp = CurExp + num;
            if (IsLevelUp())
            {
                Singleton<MessageManager>.Instance.CastEvent("Data", "PetUpOneLevel");
            }
        }
        bool IsLevelUp()
        {
            // Costs are compared with the total CurExp, which this method never reduces. For
            // example, at level 3 with CurExp 250 and costs of 100 for level 4, 200 for level 5
            // and 300 for level 6, the loop stops at level 5 and returns true.
            int next = NextLevelUpNum;
            bool IsLevelUp = false;
            do
            {
                if (next == -1)//如果为-1表示满级
                {
                    break;
                }
                if ((int)CurExp >= next)
                {
                    int oldLevel = CurrentLevel;
                    CurrentLevel = CurrentLevel + 1;
                    next = NextLevelUpNum;
                    if (next == -1)
                    {
                        // At the cap, CurExp becomes the cost of the level just reached. The while
                        // test then passes against -1, and the next pass breaks at the top check.
                        CurExp = Singleton<PetManager>.Instance.GetLevelUpNum(oldLevel + 1);
                    }
                    IsLevelUp = true;
                }
            } while (CurExp >= next);
            return IsLevelUp;
        }


        public PetSaveData GetSaveData()
        {
            // Only the first skill is saved, and the assist slots are stored as a JSON list of the
            // filled ones.
            return new PetSaveData
            {
                PetId = PetID,
                CurrentLevel = CurrentLevel,
                CurrentStar = CurrentStar,
                CurExp = CurExp,
                ColorType = ColorType,
                PetState = CurrentPetState.ToString(),
                PetSkillSaveData = PetSkillList[0].GetPetSkillSaveData(),
                PetAssistSaveArray = GetAssistAttriSaveKey(),
            };
        }
        public void ResolveData(PetSaveData data)
        {
            this.CurrentLevel = data.CurrentLevel;
            this.CurrentStar = data.CurrentStar;
            this.CurExp =data.CurExp;
            this.ColorType = data.ColorType;
            this.CurrentPetState = (PetState)Enum.Parse(typeof(PetState), data.PetState);
            PetSkillList[0].LoadSaveData(data.PetSkillSaveData);
            ResolveAssistSaveKey(data.PetAssistSaveArray);
        }

        public void FixPetLevel()
        {
            // A current level with no cost entry is left as it is. Otherwise, experience below
            // that level's cost is raised to it, and experience at or above it runs IsLevelUp to
            // apply any pending levels.
            if (Singleton<PetManager>.Instance.GetLevelUpNum(CurrentLevel) == -1)
            {
                return;
            }
            else if (CurExp < Singleton<PetManager>.Instance.GetLevelUpNum(CurrentLevel))
            {
                CurExp = Singleton<PetManager>.Instance.GetLevelUpNum(CurrentLevel);
            }
            else
            {
          
                IsLevelUp();
                
            }

        }
        /// <summary>
        /// 获取辅助属性存档key
        /// </summary>
        private string GetAssistAttriSaveKey()
        {
            // Slot keys are not written; only the filled slots are saved, in the dictionary's
            // enumeration order.
            var data = new List<PetAssistAttriSaveData>();
            foreach (var item in AssistAttriInfoSlot)
            {
                if (item.Value != null)
                {
                    data.Add(item.Value.GetSaveData());
                }
            }
            return JsonHelper.Serialize(data);
        }
        /// <summary>
        /// 解析辅助属性存档
        /// </summary>
        public void ResolveAssistSaveKey(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }
            var data = JsonHelper.JsonToClasses<PetAssistAttriSaveData>(key);
            for (int i = 0; i < data.Count; i++)
            {
                PetAssistAttriInfo attri = new PetAssistAttriInfo(data[i]);
                attri.thisParent = ThisQuality;
                // Entry i goes to slot i + 1, so slots 1 and 3 saved with slot 2 empty reload into
                // slots 1 and 2. Each restored attribute is also given this pet's quality.
                AssistAttriInfoSlot[i + 1] = attri;
            }
        }
    }
}
