/*
 * Holds the jewel table and one hero's jewels: bag counts, where each jewel is socketed, and which
 * jewel task levels are reached. InitLocalData builds the table from LocalData, InitNewHeroData
 * empties the hero state, and the Load methods refill it from the local save or a server reply.
 * Equipment changes flip the sign of socket entries, so fight power and attribute totals count
 * only jewels whose slot holds gear. Each change is written locally through LocalSaveDataManager
 * and then sent on through ServerDataManager.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;

namespace IxdeZo.Data
{
    /// <summary>
    /// 宝石：宝石表、背包里的宝石（编号 -> 数量）、镶嵌的宝石、宝石任务记录。
    /// 镶嵌的宝石按装备部位镶嵌：EquipedJewelList 里 编号 -> ±(部位+1)，正数表示该部位穿着装备、宝石生效，
    /// 负数表示该部位的装备脱下了、宝石暂不生效（重新穿上就恢复）。
    /// </summary>
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class JewelManager : Singleton<JewelManager>
    {
        /// <summary>
        /// Jewel id to jewel, filled once from the table; socket and bag ids are looked up here.
        /// </summary>
        public Dictionary<int, JewelBaseInfo> AllJewelList = new Dictionary<int, JewelBaseInfo>();
        /// <summary>
        /// Jewel id to how many of it sit in the bag.
        /// </summary>
        public Dictionary<ObscuredInt, ObscuredInt> JewelsBag = new Dictionary<ObscuredInt, ObscuredInt>();
        /// <summary>
        /// Jewel id to ±(slot+1); the +1 keeps slot 0 signed, since -0 would equal 0.
        /// </summary>
        public Dictionary<ObscuredInt, ObscuredInt> EquipedJewelList = new Dictionary<ObscuredInt, ObscuredInt>();

        /// <summary>宝石任务：等级 -> 是否已达成（普通、超级宝石各一份）。</summary>
        public Dictionary<int, bool> CommonJewelTaskDic = new Dictionary<int, bool>();
        public Dictionary<int, bool> SuperJewelTaskDic = new Dictionary<int, bool>();

        /// <summary>有技能的宝石是超级宝石。</summary>
        public override void InitLocalData()
        {
            AllJewelList.Clear();
            foreach (JewelData data in MonoSingleton<LocalData>.Instance.JewelDataList)
            {
                // Dictionary.Add throws if two rows share an Id.
                AllJewelList.Add(data.Id, data.JewelSkillId > 0 ? (JewelBaseInfo)new SuperJewelInfo(data) : new CommonJewelInfo(data));
            }
        }

        public override void InitNewHeroData()
        {
            JewelsBag.Clear();
            EquipedJewelList.Clear();
            // New dictionaries are made here rather than clearing the old ones.
            CommonJewelTaskDic = new Dictionary<int, bool>();
            SuperJewelTaskDic = new Dictionary<int, bool>();
        }

        /// <summary>生效的宝石的战力之和。</summary>
        public int GetFightPower()
        {
            int power = 0;
            foreach (KeyValuePair<ObscuredInt, ObscuredInt> kv in EquipedJewelList)
            {
                if (kv.Value > 0)
                {
                    // Every equipped id must be in AllJewelList or the indexer throws. Example:
                    // two active jewels with Power 50 and 80 give 130.
                    power += AllJewelList[kv.Key].Power;
                }
            }
            return power;
        }

        /// <summary>生效的普通宝石加的一级属性。</summary>
        public FLAttribute GetJewelAttribute(Dictionary<ObscuredInt, ObscuredInt> jewelList)
        {
            // Takes any socket dictionary, not only EquipedJewelList, and returns an empty
            // attribute if none apply.
            FLAttribute attri = FLAttribute.Empty();
            foreach (KeyValuePair<ObscuredInt, ObscuredInt> kv in jewelList)
            {
                // Super jewels fail the cast and are skipped, so only common jewels add
                // attributes.
                CommonJewelInfo jewel = AllJewelList[kv.Key] as CommonJewelInfo;
                if (jewel != null && kv.Value > 0)
                {
                    attri.AddAttriValue(jewel.thisFL, jewel.FinalValue);
                }
            }
            return attri;
        }

        /// <summary>该部位穿上装备，镶在这个部位的宝石生效。</summary>
        public void ChangeEquip(EquipInfo oldEquip, EquipInfo newEquip)
        {
            // Only the new equipment's position is read; its slot becomes active.
            SetPosActive(newEquip.EquipPosition, true);
        }

        /// <summary>该部位的装备脱下，镶在这个部位的宝石失效。</summary>
        public void TakeOffEquip(EquipPos pos)
        {
            SetPosActive(pos, false);
        }

        private void SetPosActive(EquipPos pos, bool active)
        {
            // Example: position 2 gives slot 3, so entries 3 and -3 both match that position.
            int slot = (int)pos + 1;
            // Keys are copied because writing a dictionary value while enumerating that dictionary
            // makes the enumeration throw.
            List<ObscuredInt> keys = new List<ObscuredInt>(EquipedJewelList.Keys);
            foreach (ObscuredInt id in keys)
            {
                int value = EquipedJewelList[id];
                if (value == slot || value == -slot)
                {
                    // Setting slot or -slot keeps the position and flips only whether the jewel
                    // counts.
                    EquipedJewelList[id] = active ? slot : -slot;
                }
            }
            SaveEquipedList();
        }

        #region 存档

        /// <summary>
        /// Saves locally and also uploads the same list.
        /// </summary>
        public void SaveEquipedList()
        {
            List<EquipJewelSaveData> list;
            SaveEquipedList(out list);
            Singleton<ServerDataManager>.Instance.SaveJewelEquipedList(list);
        }

        /// <summary>只存本地，把存档交给调用者上传。</summary>
        public void SaveEquipedList(out List<EquipJewelSaveData> list)
        {
            list = new List<EquipJewelSaveData>();
            foreach (KeyValuePair<ObscuredInt, ObscuredInt> kv in EquipedJewelList)
            {
                list.Add(new EquipJewelSaveData { JewelId = kv.Key, Num = kv.Value });
            }
            // SaveHeroData only updates the local cache; the write to PlayerPrefs happens later.
            SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("_EquipedJewel", list);
        }

        public void SaveBagJewel()
        {
            Dictionary<int, int> bag = new Dictionary<int, int>();
            foreach (KeyValuePair<ObscuredInt, ObscuredInt> kv in JewelsBag)
            {
                // Obscured keys and values are turned into plain ints for saving.
                bag.Add(kv.Key, kv.Value);
            }
            SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("_BagJewel", bag);
            Singleton<ServerDataManager>.Instance.SaveJewelsBagList(bag);
        }

        public void SaveJewelTaskData()
        {
            SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("_CommonJewelTask", CommonJewelTaskDic);
            SerializeSingleton<LocalSaveDataManager>.Instance.SaveHeroData("_SuperJewelTask", SuperJewelTaskDic);
            Singleton<ServerDataManager>.Instance.SaveJewelLevelData(CommonJewelTaskDic, SuperJewelTaskDic);
        }

        public void LoadEquipedList()
        {
            // A null list, meaning no save yet, leaves the current sockets as they are.
            SetEquipedList(SerializeSingleton<LocalSaveDataManager>.Instance.LoadHeroDataList<EquipJewelSaveData>("_EquipedJewel"));
        }

        public void LoadBagJewel()
        {
            // Read back with string keys because JSON object keys are text; SetBag turns them into
            // ids.
            SetBag(SerializeSingleton<LocalSaveDataManager>.Instance.LoadHeroData<Dictionary<string, int>>("_BagJewel"));
        }

        public void LoadJewelTaskData()
        {
            LocalSaveDataManager save = SerializeSingleton<LocalSaveDataManager>.Instance;
            SetTaskData(save.LoadHeroData<Dictionary<string, bool>>("_CommonJewelTask"), save.LoadHeroData<Dictionary<string, bool>>("_SuperJewelTask"));
        }

        /// <summary>
        /// 服务器恢复：镶嵌（"saveEquipedJewelData"）、背包（"saveBagJewelData"）、宝石任务（"jewelTaskData"）。
        /// </summary>
        public void LoadEquipFromServer(JsonData json)
        {
            // Each of the three sections is optional; a null section leaves that part unchanged.
            JsonData equiped = json["saveEquipedJewelData"];
            if (equiped != null)
            {
                SetEquipedList(JsonHelper.JsonToClasses<EquipJewelSaveData>(equiped["EquipedJewelData"].ToString()));
            }
            JsonData bag = json["saveBagJewelData"];
            if (bag != null)
            {
                SetBag(JsonHelper.Deserialize<Dictionary<string, int>>(bag["BagJewelData"].ToString()));
            }
            JsonData task = json["jewelTaskData"];
            if (task != null)
            {
                SetTaskData(JsonHelper.Deserialize<Dictionary<string, bool>>(task["CommonJewelDic"].ToString()), JsonHelper.Deserialize<Dictionary<string, bool>>(task["SuperJewelDic"].ToString()));
            }
        }

        private void SetEquipedList(List<EquipJewelSaveData> list)
        {
            if (list != null)
            {
                EquipedJewelList.Clear();
                // A duplicate JewelId in the list makes Add throw.
                list.ForEach(t => EquipedJewelList.Add(t.JewelId, t.Num));
            }
        }

        private void SetBag(Dictionary<string, int> bag)
        {
            if (bag != null)
            {
                JewelsBag.Clear();
                foreach (KeyValuePair<int, int> kv in IntKeys(bag))
                {
                    JewelsBag.Add(kv.Key, kv.Value);
                }
            }
        }

        private void SetTaskData(Dictionary<string, bool> common, Dictionary<string, bool> super)
        {
            // A null dictionary keeps the current task record.
            CommonJewelTaskDic = common == null ? CommonJewelTaskDic : IntKeys(common);
            SuperJewelTaskDic = super == null ? SuperJewelTaskDic : IntKeys(super);
        }

        /// <summary>JSON 对象的键是文本，读回时转成编号。</summary>
        private static Dictionary<int, T> IntKeys<T>(Dictionary<string, T> dic)
        {
            Dictionary<int, T> result = new Dictionary<int, T>();
            foreach (KeyValuePair<string, T> kv in dic)
            {
                // int.Parse throws on a key that is not a number, for example "abc".
                result.Add(int.Parse(kv.Key), kv.Value);
            }
            return result;
        }

        #endregion
    }
}
