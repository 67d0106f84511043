/*
 * Keeps every pet from the table keyed by pet ID, and resolves saved data into those same objects.
 * It also keeps fragment counts and numbered battle slots that hold references into the pet table.
 * Bonus properties and fight power sum over the non-null slots only, and table lookups return -1
 * when no row matches. Each Save method writes the local hero save and uploads. Pets must load
 * before slots because slots point at pets, and InitLocalData must build the assist attribute
 * templates before saved attributes are rebuilt.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace IxdeZo.Data
{
    /// <summary>
    /// 宠物：所有宠物（0 星表示还没获得）、碎片、出战栏位，以及升级、升星、技能升星的消耗表。
    /// 出战宠物的被动技能按技能类型（表里的 SkillType）给英雄加成：AddEquipDrop 装备掉率、
    /// RefreshExpNum 离线经验、AddMoneyNum 离线金币。
    /// </summary>
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class PetManager : Singleton<PetManager>
    {
        /// <summary>出战栏位最多几个（一个起步，每进阶一次多一个）。</summary>
        public const int MaxPetSlotNum = 3;

        /// <summary>
        /// Every table pet is present; only those with CurrentStar above 0 are owned, saved and
        /// reborn.
        /// </summary>
        public Dictionary<int, PetInfo> AllPetList = new Dictionary<int, PetInfo>();
        public List<PetSkillInfo> AllPetSkillInfo = new List<PetSkillInfo>();
        public List<PetAssistAttriInfo> AllAssistAttriInfo = new List<PetAssistAttriInfo>();
        public Dictionary<PetQualityType, int> PetPowerDic = new Dictionary<PetQualityType, int>();

        /// <summary>栏位（从 1 起）-> 出战的宠物，空栏位为 null。</summary>
        public Dictionary<int, PetInfo> CurrentPetSlot = new Dictionary<int, PetInfo>();

        /// <summary>宠物编号 -> 碎片数。</summary>
        public Dictionary<int, int> PetFragList = new Dictionary<int, int>();

        public float AddEquipDrop
        {
            get { return GetSlotSkillValue("AddEquipDrop"); }
        }

        public float RefreshExpNum
        {
            get { return GetSlotSkillValue("RefreshExpNum"); }
        }

        public float AddMoneyNum
        {
            get { return GetSlotSkillValue("AddMoneyNum"); }
        }

        public override void InitLocalData()
        {
            LocalData data = MonoSingleton<LocalData>.Instance;
            AllPetSkillInfo.Clear();
            data.PetSkillDataList.ForEach(t => AllPetSkillInfo.Add(new PetSkillInfo(t)));
            AllAssistAttriInfo.Clear();
            data.PetAssistAttriDataList.ForEach(t => AllAssistAttriInfo.Add(new PetAssistAttriInfo(t)));
            PetPowerDic.Clear();
            // Enum.Parse throws on a quality name outside PetQualityType, and Add throws on a
            // repeated quality.
            data.PetPowerDataList.ForEach(t => PetPowerDic.Add((PetQualityType)Enum.Parse(typeof(PetQualityType), t.Quality), t.Power));
            InitNewHeroData();
        }

        /// <summary>新英雄：一只宠物也没有，没有碎片，栏位都空着。</summary>
        public override void InitNewHeroData()
        {
            AllPetList.Clear();
            // Fresh PetInfo objects replace any loaded state; Add throws if two rows share a
            // PetId.
            MonoSingleton<LocalData>.Instance.PetDataList.ForEach(t => AllPetList.Add(t.PetId, new PetInfo(t)));
            PetFragList.Clear();
            CurrentPetSlot.Clear();
            // Reopens slots from 1 up to the current cap, all of them empty.
            RefreshPetSlot();
        }

        /// <summary>
        /// Adds the FinalValue of every matching skill across filled slots. Two slotted pets with
        /// AddEquipDrop skills of 0.1 and 0.05 give 0.15, and no match gives 0.
        /// </summary>
        private float GetSlotSkillValue(string skillType)
        {
            float value = 0f;
            foreach (PetInfo pet in CurrentPetSlot.Values)
            {
                if (pet != null)
                {
                    pet.PetSkillList.ForEach(t => value += t.TheSkillType == skillType ? (float)t.FinalValue : 0f);
                }
            }
            return value;
        }

        /// <summary>出战宠物的战力之和。</summary>
        public int GetAllPetsFightPower()
        {
            int power = 0;
            foreach (PetInfo pet in CurrentPetSlot.Values)
            {
                if (pet != null)
                {
                    power += pet.FightPower;
                }
            }
            return power;
        }

        /// <summary>升到 level 级累计需要的经验；-1 表示满级。</summary>
        public int GetLevelUpNum(int level)
        {
            // A level past the last row finds nothing and yields -1.
            PetLevelUpData data = MonoSingleton<LocalData>.Instance.PetLevelUpDataList.Find(t => t.Level == level);
            return data == null ? -1 : data.Exp;
        }

        /// <summary>该宠物升到 star 星需要的碎片；-1 表示满星。</summary>
        public int GetStarUpNum(PetInfo pet, int star)
        {
            // The table stores quality as a name, so the enum is compared as its string.
            string quality = pet.ThisQuality.ToString();
            PetStarUpData data = MonoSingleton<LocalData>.Instance.PetStarUpDataList.Find(t => t.Star == star && t.Quality == quality);
            return data == null ? -1 : data.FragNum;
        }

        /// <summary>宠物技能升到 star 星需要的技能书；-1 表示满星。</summary>
        public int GetSkillUpNum(int star)
        {
            PetSkillUpData data = MonoSingleton<LocalData>.Instance.PetSkillUpDataList.Find(t => t.Star == star);
            return data == null ? -1 : data.ItemNum;
        }

        public int GetPetFragNum(int petId)
        {
            int num;
            // TryGetValue leaves num at 0 for a pet with no entry.
            PetFragList.TryGetValue(petId, out num);
            return num;
        }

        public void UsePetFragNum(int petId, int num)
        {
            // The difference is stored as is: holding 5 and using 3 leaves 2. Every call saves
            // locally and uploads.
            PetFragList[petId] = GetPetFragNum(petId) - num;
            SavePetFragData();
        }

        /// <summary>用碎片合成（获得）宠物：1 星 1 级。</summary>
        public void GeneratePet(PetInfo pet)
        {
            // Saves after the pet changes, then raises the event so listeners see the new pet
            // already stored.
            pet.Generate();
            SavePetData();
            Singleton<MessageManager>.Instance.CastEvent("Data", null, pet, "GeneratePet");
        }

        /// <summary>升星时随机得到一条辅助属性（1 级），品质跟随宠物。</summary>
        public PetAssistAttriInfo GetRandomAttribute(PetInfo pet)
        {
            // The int Random.Range excludes its upper bound, so any template index can come up,
            // and an empty table throws. GetCopy keeps the shared template at level 1.
            PetAssistAttriInfo attri = AllAssistAttriInfo[UnityEngine.Random.Range(0, AllAssistAttriInfo.Count)].GetCopy();
            attri.thisParent = pet.ThisQuality;
            return attri;
        }

        /// <summary>
        /// 按进阶次数开放栏位（已开放的保持不变）。
        /// </summary>
        public void RefreshPetSlot()
        {
            // UpgradeLevel 0 gives one slot, 1 gives two, and 5 is capped at three. Existing
            // slots, including any above the cap, are never removed.
            int slotNum = Math.Min(1 + Singleton<UpgradeManager>.Instance.UpgradeLevel, MaxPetSlotNum);
            for (int slot = 1; slot <= slotNum; slot++)
            {
                if (!CurrentPetSlot.ContainsKey(slot))
                {
                    CurrentPetSlot.Add(slot, null);
                }
            }
        }

        /// <summary>英雄转生：已获得的宠物回到 1 级，返还一半经验（道具）。</summary>
        public void RebornPet()
        {
            foreach (PetInfo pet in AllPetList.Values)
            {
                if (pet.CurrentStar > 0)
                {
                    pet.RebornPet();
                }
            }
            SavePetData();
            // The "Pet" key matches PowerChangeTriggerEnum.Pet, tagging the power change as coming
            // from pets.
            Singleton<MessageManager>.Instance.CastEvent("TotalPower", "Pet");
        }

        #region 存档

        public void SavePetData()
        {
            List<PetSaveData> list;
            SavePetData(out list);
            Singleton<ServerDataManager>.Instance.SaveServerPetData(list);
        }

        /// <summary>已获得的宠物，只存本地，把存档交给调用者上传。</summary>
        public void SavePetData(out List<PetSaveData> list)
        {
            list = new List<PetSaveData>();
            // Unowned pets are left out, so loading touches only the owned ones and leaves the
            // rest at their table state.
            foreach (PetInfo pet in AllPetList.Values)
            {
                if (pet.CurrentStar > 0)
                {
                    list.Add(pet.GetSaveData());
                }
            }
            SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("_PetData", list);
        }

        public void SavePetSlotData()
        {
            List<PetSaveData> list;
            SavePetSlotData(out list);
            Singleton<ServerDataManager>.Instance.SaveServerPetSlotData(list);
        }

        /// <summary>按栏位顺序，空栏位存 PetId 0。</summary>
        public void SavePetSlotData(out List<PetSaveData> list)
        {
            list = new List<PetSaveData>();
            // Reads keys 1 to Count, relying on slot keys being contiguous from 1, as
            // RefreshPetSlot and SetSlotData keep them.
            for (int slot = 1; slot <= CurrentPetSlot.Count; slot++)
            {
                // An empty slot is saved as a blank PetSaveData whose PetId is 0, which
                // SetSlotData reads back as null.
                list.Add(CurrentPetSlot[slot] == null ? new PetSaveData() : CurrentPetSlot[slot].GetSaveData());
            }
            SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("_PetSlotData", list);
        }

        public void SavePetFragData()
        {
            List<PetFragSaveData> list = new List<PetFragSaveData>();
            foreach (KeyValuePair<int, int> kv in PetFragList)
            {
                list.Add(new PetFragSaveData { PetId = kv.Key, Value = kv.Value });
            }
            SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("_PetFragData", list);
            Singleton<ServerDataManager>.Instance.SaveServerPetFragData(list);
        }

        public void LoadPetSaveData()
        {
            SetPetData(SerializeSingleton<LocalSaveDataManager>.Instance.LoadHeroDataList<PetSaveData>("_PetData"));
        }

        public void LoadPetFragData()
        {
            SetFragData(SerializeSingleton<LocalSaveDataManager>.Instance.LoadHeroDataList<PetFragSaveData>("_PetFragData"));
        }

        /// <summary>栏位里的宠物指向已读入的宠物，所以要在宠物之后读。</summary>
        public void LoadPetSlotSaveData()
        {
            SetSlotData(SerializeSingleton<LocalSaveDataManager>.Instance.LoadHeroDataList<PetSaveData>("_PetSlotData"));
        }

        /// <summary>服务器把宠物、碎片、栏位都放在恢复数据的 "petData" 下。</summary>
        public void LoadPetDataFromServer(JsonData json)
        {
            // Pets, fragments and slots each sit under the recovery JSON's "petData" object, under
            // different inner keys.
            SetPetData(JsonHelper.JsonToClasses<PetSaveData>(json["petData"]["PetData"].ToString()));
        }

        public void LoadPetFragDataFromServer(JsonData json)
        {
            SetFragData(JsonHelper.JsonToClasses<PetFragSaveData>(json["petData"]["PetFragData"].ToString()));
        }

        public void LoadPetSlotDataFromServer(JsonData json)
        {
            SetSlotData(JsonHelper.JsonToClasses<PetSaveData>(json["petData"]["PetSlotData"].ToString()));
        }

        private void SetPetData(List<PetSaveData> list)
        {
            if (list != null)
            {
                // Each saved pet updates the existing table object. An ID missing from the table
                // throws KeyNotFoundException, and pets absent from the list keep their current
                // state.
                list.ForEach(t => AllPetList[t.PetId].ResolveData(t));
            }
        }

        private void SetFragData(List<PetFragSaveData> list)
        {
            if (list != null)
            {
                // Clears only when a list was found, so a missing save keeps the current counts.
                PetFragList.Clear();
                list.ForEach(t => PetFragList[t.PetId] = t.Value);
            }
        }

        private void SetSlotData(List<PetSaveData> list)
        {
            if (list != null)
            {
                CurrentPetSlot.Clear();
                for (int i = 0; i < list.Count; i++)
                {
                    // Slots reference the same PetInfo objects as AllPetList, so pets must be
                    // loaded first for slot pets to carry saved state.
                    CurrentPetSlot.Add(i + 1, list[i].PetId == 0 ? null : AllPetList[list[i].PetId]);
                }
                // Adds any slots opened by upgrades since the save was made.
                RefreshPetSlot();
            }
        }

        #endregion
    }
}
