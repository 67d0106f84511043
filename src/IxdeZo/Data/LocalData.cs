/*
 * Loads every configuration table once at startup into public list fields. OnInit walks this
 * class's own public instance fields by reflection and fills each one by field name, so the field
 * name is the file name and its type decides how the JSON is read. Renaming a field makes it read
 * a different file. Adding a public instance field here makes it load too, and a missing file
 * yields an empty instance of the field's type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using MMGame.Guider;
using UnityEngine;

namespace IxdeZo.Data
{
    /// <summary>
    /// 配置表。每个列表读一个文件 Resources/Data/列表名.json（行的 JSON 数组，键是行类的字段），
    /// 文件不存在时为空列表。
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class LocalData : MonoSingleton<LocalData>
    {
        //英雄、技能
        public List<HeroData> HeroDataList;
        /// <summary>
        /// Like every field here, the name must match its file under Resources/Data exactly.
        /// </summary>
        public List<HeroAttriRecomData> HeroAttriRecomDataList;
        public List<RebornExchangeRate> RebornExchangeRateData;
        public List<SkillData> SkillDataList;
        public List<StageData> StageDataList;
        public List<DungeonData> DungeonDataList;
        public List<ArtifactData> ArtifactDataList;
        public List<ModuleUnlockData> ModuleUnlockDataList;

        //怪物
        public List<MonsterData> MonsterDataList;
        public List<MonsterAttriData> MonsterAttriDataList;
        public List<MonsterGroupData> MonsterGroupDataList;
        public List<MonsterSkillData> MonsterSkillDataList;

        //装备、强化、时装、道具、宝石
        public List<EquipDisplayData> EquipDisplayData;
        /// <summary>
        /// Each class has its own file, but all four use the same EquipData row type.
        /// </summary>
        public List<EquipData> WarriorEquipDataList;
        public List<EquipData> KnightEquipDataList;
        public List<EquipData> ArcherEquipDataList;
        public List<EquipData> MageEquipDataList;
        /// <summary>
        /// One color table per class, in the same order as the equipment lists.
        /// </summary>
        public List<EquipColorData> WarriorColorData;
        public List<EquipColorData> KnightColorData;
        public List<EquipColorData> ArcherColorData;
        public List<EquipColorData> MageColorData;
        public List<ColorRelateData> ColorRelateDataList;
        public List<MakeEquipData> MakeEquipDataList;
        /// <summary>
        /// Refine attributes are also split per class, with one shared row type.
        /// </summary>
        public List<RefineAttriData> WarriorRefineDataList;
        public List<RefineAttriData> KnightRefineDataList;
        public List<RefineAttriData> ArcherRefineDataList;
        public List<RefineAttriData> MageRefineDataList;
        public List<FashionData> FashionDataList;
        public List<ItemData> ItemDataList;
        /// <summary>
        /// The field name is also the file name, so its spelling must stay as it is.
        /// </summary>
        public List<ChooseRewardItemData> ChooseItemRewrdList;
        public List<JewelData> JewelDataList;

        //天赋
        public List<GeniusData> GeniusDataList;
        public List<GeniusPowerData> GeniusPowerDataList;
        public List<GeniusUpgradeData> GeniusUpgradeDataList;

        //进阶
        public List<UpgradeTaskData> UpgradeTaskDataList;
        public List<UpgradeRewardLabelData> UpgradeReawrdLabelDataList;
        public List<UpgradeHeroTypeRewardData> UpgradeHeroTypeDataList;

        //宠物
        public List<PetData> PetDataList;
        public List<PetSkillData> PetSkillDataList;
        public List<PetAssistAttriData> PetAssistAttriDataList;
        public List<PetPowerData> PetPowerDataList;
        public List<PetLevelUpData> PetLevelUpDataList;
        public List<PetStarUpData> PetStarUpDataList;
        public List<PetSkillUpData> PetSkillUpDataList;
        /// <summary>
        /// Several activity and chest lists share the EDActivityData row type and differ only by
        /// file.
        /// </summary>
        public List<EDActivityData> PetChestList;
        public List<PetStoreData> PetStoreDataList;
        public List<PetDrawingItemData> PetDrawingItemDataList;
        public List<PetDrawingRewardPoolData> PetDrawingDataList;
        public List<PetRandomEventData> PetRandomEventDataList;

        //商店
        public List<NormalStoreItemSaveData> CommonStoreDataList;
        public List<GuildStoreData> GuildStoreDataList;

        //充值、活动
        public List<PurchaseData> PurchaseDiamondList;
        /// <summary>
        /// This field has the same name as its row type and is read from Data/CompensateData.
        /// </summary>
        public List<CompensateData> CompensateData;
        public List<PrivilegeDataInfo> PrivilegeDataList;
        /// <summary>
        /// The lowercase name is also the file name that is loaded.
        /// </summary>
        public List<PrivilegeDiamondData> diamondPlateList;
        public List<EDActivityData> SumupDataList;
        public List<EDActivityData> dailyDiamondDataList;
        public List<SevenDayActivity> SevenDayDiamondActivityList;
        public List<EDActivityData> SevenDayLoginList;
        public List<EDActivityData> FirstBuyDataList;
        public List<EDActivityData> DevelopFundList;
        public List<TimeLimitedGiftData> PrivilegeGiftList;
        public List<EDActivityData> TimeLimitedLoginData;
        public List<EDActivityData> TimeLimitedSumData;
        public List<EDActivityData> TimeLimitedPurchaseData;
        public List<HappySevenData> HappySevenData;
        public List<SignUpPrizeData> SignUpPrizeDataList;
        public List<TotalSignUpPrizeData> TotalSignUpPrizeDataList;
        public List<EDActivityData> RankChestList;
        public List<RankRewardData> PowerRankRewardList;
        public List<RankRewardData> PvpDamageRewardList;
        public List<DailyCommonData> DailyCommonData;

        //聊天
        public List<EmotionBaseInfo> EmotionInfoList;

        protected override void OnInit()
        {
            // The base initialization runs before any table is read.
            base.OnInit();
            // Every list field above is filled from the file named after it.
            foreach (FieldInfo field in typeof(LocalData).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                // The load path has no extension, for example "Data/HeroDataList".
                TextAsset asset = Resources.Load<TextAsset>("Data/" + field.Name);
                // Activator.CreateInstance on a List type gives an empty list, so callers can loop
                // over tables that have no file.
                field.SetValue(this, asset == null ? Activator.CreateInstance(field.FieldType) : JsonHelper.Deserialize(asset.text, field.FieldType));
            }
        }
    }
}
