/*
 * Represents one reward as a type, an id and a count, built from a ready object, from an id or
 * from save data. The Genius, Item, Pet and Fashion getters fill their backing field from the
 * matching manager only when the field is null and the type matches, then cache the result. Equip
 * is never looked up and comes only from a constructor. RewardName, GetJson and GetSaveData derive
 * the display text, the server reward JSON and the save record from these same fields.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;

namespace IxdeZo.Data
{
    /// <summary>
    /// 通用奖励：类型、ID 和数量。Objects passed to a constructor are kept; otherwise Genius, Item,
    /// Pet and Fashion are looked up by RewardID on first read, so rewards built from table rows
    /// before the managers load still resolve later.
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    public class CommonRewardData
    {
        public CommonRewardType RewardType { get; private set; }
        public int RewardID { get; private set; }
        /// <summary>
        /// ObscuredInt count; GetJson and ToString cast it to int.
        /// </summary>
        public ObscuredInt RewardNum { get; private set; }

        private GeniusInfo genius;
        private ItemInfo item;
        private PetInfo pet;
        private FashionInfo fashion;

        /// <summary>
        /// Equip has no id lookup: an Equip reward built from an id leaves it null, and one built
        /// from an EquipInfo keeps RewardID at 0.
        /// </summary>
        public EquipInfo Equip { get; private set; }

        /// <summary>金币、钻石、荣誉等只有数量的奖励</summary>
        public CommonRewardData(CommonRewardType type, int num)
        {
            RewardType = type;
            RewardNum = num;
        }

        public CommonRewardData(CommonRewardType type, int id, int num)
        {
            RewardType = type;
            RewardID = id;
            RewardNum = num;
        }

        public CommonRewardData(CommonRewardType type, GeniusInfo genius, int num)
        {
            RewardType = type;
            this.genius = genius;
            // A null object leaves RewardID at 0 and the backing field null, so the getter later
            // searches for id 0.
            RewardID = genius == null ? 0 : genius.Id;
            RewardNum = num;
        }

        public CommonRewardData(CommonRewardType type, ItemInfo item, int num)
        {
            RewardType = type;
            this.item = item;
            RewardID = item == null ? 0 : item.ID;
            RewardNum = num;
        }

        public CommonRewardData(CommonRewardType type, PetInfo pet, int num)
        {
            RewardType = type;
            this.pet = pet;
            RewardID = pet == null ? 0 : pet.PetID;
            RewardNum = num;
        }

        public CommonRewardData(CommonRewardType type, EquipInfo equip)
        {
            RewardType = type;
            Equip = equip;
            // Equip and fashion rewards always count as one.
            RewardNum = 1;
        }

        public CommonRewardData(CommonRewardType type, FashionInfo fashion)
        {
            RewardType = type;
            this.fashion = fashion;
            RewardID = fashion == null ? 0 : fashion.Id;
            RewardNum = 1;
        }

        public CommonRewardData(CommonRewardSaveData data)
        {
            // Enum.Parse throws if the saved type name is not a CommonRewardType member.
            RewardType = (CommonRewardType)Enum.Parse(typeof(CommonRewardType), data.RewardType);
            RewardID = data.RewardID;
            RewardNum = data.RewardNum;
            if (data.Equip != null)
            {
                // The equipment is rebuilt against the current hero, so its id must exist in that
                // hero's equipment table.
                Equip = new EquipInfo(data.Equip, User.Me.CurHero);
            }
        }

        /// <summary>天赋或天赋碎片对应的天赋（一份副本）</summary>
        public GeniusInfo Genius
        {
            get
            {
                // A failed search leaves the field null, so the search runs again on every read
                // until it finds a match.
                if (genius == null && (RewardType == CommonRewardType.Genius || RewardType == CommonRewardType.GeniusFrag))
                {
                    GeniusInfo found = Singleton<GeniusManager>.Instance.AllGeniusList.Find(t => t.Id == RewardID);
                    // Caches the result of GetCopy rather than the table entry itself.
                    genius = found == null ? null : found.GetCopy();
                }
                return genius;
            }
        }

        /// <summary>道具奖励：ItemManager 里的同一个对象，背包以它为键</summary>
        public ItemInfo Item
        {
            get
            {
                if (item == null && RewardType == CommonRewardType.Item)
                {
                    // Unlike Genius, this caches the ItemManager object itself, and TryGetValue
                    // leaves item null on a miss.
                    Singleton<ItemManager>.Instance.AllItemDic.TryGetValue(RewardID, out item);
                }
                return item;
            }
        }

        public PetInfo Pet
        {
            get
            {
                if (pet == null && (RewardType == CommonRewardType.Pet || RewardType == CommonRewardType.PetFrag))
                {
                    // Also caches the manager's own object, and a miss leaves pet null so the next
                    // read retries.
                    Singleton<PetManager>.Instance.AllPetList.TryGetValue(RewardID, out pet);
                }
                return pet;
            }
        }

        public FashionInfo Fashion
        {
            get
            {
                if (fashion == null && RewardType == CommonRewardType.Fashion)
                {
                    // A null result from GetFashionCopy is retried on the next read.
                    fashion = Singleton<FashionManager>.Instance.GetFashionCopy(RewardID);
                }
                return fashion;
            }
        }

        /// <summary>显示用的奖励名</summary>
        public string RewardName
        {
            get
            {
                switch (RewardType)
                {
                    case CommonRewardType.Gold: return "金币";
                    case CommonRewardType.Diamond: return "钻石";
                    case CommonRewardType.Honour: return "荣誉";
                    // Each lookup-backed name falls back to a generic word when its object cannot
                    // be resolved, so an unknown id still produces a name.
                    case CommonRewardType.Genius: return Genius == null ? "天赋" : Genius.GeniusName;
                    case CommonRewardType.GeniusFrag: return (Genius == null ? "天赋" : Genius.GeniusName) + "碎片";
                    case CommonRewardType.Item: return Item == null ? "道具" : Item.Name;
                    case CommonRewardType.Pet: return Pet == null ? "宠物" : Pet.PetName;
                    case CommonRewardType.PetFrag: return (Pet == null ? "宠物" : Pet.PetName) + "碎片";
                    case CommonRewardType.Equip: return Equip == null ? "装备" : Equip.EquipName;
                    case CommonRewardType.Fashion: return Fashion == null ? "时装" : Fashion.FashionName;
                    // Jewel and any other type without its own case prints the enum member name.
                    default: return RewardType.ToString();
                }
            }
        }

        /// <summary>
        /// Same keys as the reward arrays the server sends (mail, activity rewards): Type, ID, Value.
        /// </summary>
        public JsonData GetJson()
        {
            JsonData json = new JsonData();
            json["Type"] = RewardType.ToString();
            json["ID"] = RewardID;
            // Only type, id and count are written, so an Equip reward's equipment is not part of
            // this JSON.
            json["Value"] = (int)RewardNum;
            return json;
        }

        public CommonRewardSaveData GetSaveData()
        {
            CommonRewardSaveData data = new CommonRewardSaveData();
            data.RewardType = RewardType.ToString();
            data.RewardID = RewardID;
            data.RewardNum = RewardNum;
            // Only rewards that hold an Equip save an equipment record; all others save null
            // there.
            data.Equip = Equip == null ? null : Equip.GetSaveData();
            return data;
        }

        public override string ToString()
        {
            // Example: 500 gold prints as 金币x500.
            return RewardName + "x" + (int)RewardNum;
        }
    }
}
