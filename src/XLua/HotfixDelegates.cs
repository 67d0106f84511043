/*
 * Declares delegate types for xLua hotfix code, each tagged [HotfixDelegate], that fix the exact
 * signature a replacement body must match. Every delegate except Delegate0 takes object as its
 * first parameter p0. The remaining parameters are either object or a named type such as int,
 * bool, float or a project type, and the return type is always a named type rather than object.
 * Declarations are ordered by their numeric suffix read as text, so 10 and 100 come before 11, and
 * 2 comes after 199.
 */
namespace XLua
{
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate0();
    
    [HotfixDelegate]
    public delegate UnityEngine.GameObject __Gen_Hotfix_Delegate1(object p0);
    
    [HotfixDelegate]
    public delegate FensaVel.UI.BaseSecondPage __Gen_Hotfix_Delegate10(object p0, object p1);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.GuildTaskInfo __Gen_Hotfix_Delegate100(object p0, int p1);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate101(object p0, IxdeZo.Data.PowerChangeTriggerEnum p1);
    
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<string> __Gen_Hotfix_Delegate102(object p0, IxdeZo.Data.SLAttribute p1, IxdeZo.Data.SLAttribute p2);
    
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<string> __Gen_Hotfix_Delegate103(object p0, int p1, int p2);
    
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<string> __Gen_Hotfix_Delegate104(object p0, IxdeZo.Data.SLAttribute p1, IxdeZo.Data.SLAttribute p2, int p3, int p4);
    
    [HotfixDelegate]
    public delegate System.Collections.Generic.Dictionary<IxdeZo.Data.SLAttri, float> __Gen_Hotfix_Delegate105(object p0, object p1, object p2);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.GeniusType __Gen_Hotfix_Delegate106(object p0);
    
    [HotfixDelegate]
    public delegate float __Gen_Hotfix_Delegate107(object p0);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.GeniusOccupationType __Gen_Hotfix_Delegate108(object p0);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate109(object p0, IxdeZo.Data.GeniusOccupationType p1);
    
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate11(object p0, object p1);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate110(object p0, IxdeZo.Data.GeniusType p1);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate111(object p0, CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat p1);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.GeniusSaveData __Gen_Hotfix_Delegate112(object p0);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.GeniusInfo __Gen_Hotfix_Delegate113(object p0);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.GeniusInfo __Gen_Hotfix_Delegate114(object p0, int p1);
    
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate115(object p0, int p1, int p2);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.GeniusInfo __Gen_Hotfix_Delegate116(object p0, IxdeZo.Data.HeroType p1, int p2);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.GeniusInfo __Gen_Hotfix_Delegate117(object p0, int p1, IxdeZo.Data.GeniusOccupationType p2);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.MultiTaskData __Gen_Hotfix_Delegate118(object p0);
    
    [HotfixDelegate]
    public delegate RoleTypeEnum __Gen_Hotfix_Delegate119(object p0);
    
    [HotfixDelegate]
    public delegate FensaVel.UI.MMUIWindowInfo __Gen_Hotfix_Delegate12(object p0, object p1);
    
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<IxdeZo.DataInterface.ISkillData> __Gen_Hotfix_Delegate120(object p0);
    
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<IxdeZo.DataInterface.IGeniusData> __Gen_Hotfix_Delegate121(object p0);
    
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<IxdeZo.Data.JewelSkillInfo> __Gen_Hotfix_Delegate122(object p0);
    
    [HotfixDelegate]
    public delegate System.Collections.Generic.Dictionary<CodeStage.AntiCheat.ObscuredTypes.ObscuredInt, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt> __Gen_Hotfix_Delegate123(object p0);
    
    [HotfixDelegate]
    public delegate System.Collections.Generic.Dictionary<int, IxdeZo.Data.PetInfo> __Gen_Hotfix_Delegate124(object p0);
    
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<IxdeZo.DataInterface.IPetData> __Gen_Hotfix_Delegate125(object p0);
    
    [HotfixDelegate]
    public delegate RoleFightMode __Gen_Hotfix_Delegate126(object p0);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.FLAttriGrowth __Gen_Hotfix_Delegate127(object p0);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate128(object p0, IxdeZo.Data.FLAttriGrowth p1);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.HeroType __Gen_Hotfix_Delegate129(object p0);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate13(object p0, bool p1);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.SimpleGuildData __Gen_Hotfix_Delegate130(object p0);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate131(object p0, object p1, bool p2);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.FLAttri __Gen_Hotfix_Delegate132(object p0);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate133(object p0, IxdeZo.Data.FLAttri p1, int p2);
    
    [HotfixDelegate]
    public delegate float __Gen_Hotfix_Delegate134(object p0, IxdeZo.Data.SLAttri p1);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate135(object p0, float p1);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.HeroCommonSaveData __Gen_Hotfix_Delegate136(object p0);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate137(object p0, object p1, object p2, object p3, object p4);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate138(object p0, out System.Collections.Generic.List<IxdeZo.Data.EquipSaveData> p1, out System.Collections.Generic.List<IxdeZo.Data.EquipSaveData> p2, out System.Collections.Generic.List<IxdeZo.Data.EquipSaveData> p3, out string p4);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate139(object p0, out System.Collections.Generic.List<IxdeZo.Data.SkillSaveData> p1, out System.Collections.Generic.List<IxdeZo.Data.SkillSlotSaveData> p2);
    
    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate14(object p0);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate140(object p0, out string p1);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate141(object p0, out IxdeZo.Data.UserAttriSaveData p1);
    
    [HotfixDelegate]
    public delegate System.Collections.Generic.Dictionary<IxdeZo.Data.HeroType, IxdeZo.Data.HeroInfo> __Gen_Hotfix_Delegate142(object p0);
    
    [HotfixDelegate]
    public delegate System.Collections.Generic.Dictionary<int, IxdeZo.Data.HeroInfo> __Gen_Hotfix_Delegate143(object p0);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.SkillType __Gen_Hotfix_Delegate144(object p0);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate145(object p0, IxdeZo.Data.SkillType p1);
    
    [HotfixDelegate]
    public delegate RoleSkillEffect __Gen_Hotfix_Delegate146(object p0);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate147(object p0, RoleSkillEffect p1);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.SkillInfo __Gen_Hotfix_Delegate148(object p0);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.SkillSaveData __Gen_Hotfix_Delegate149(object p0);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.ArtifactInfo __Gen_Hotfix_Delegate15(object p0, int p1);
    
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<IxdeZo.Data.SkillInfo> __Gen_Hotfix_Delegate150(object p0, IxdeZo.Data.HeroType p1);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate151(object p0, int p1, bool p2);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.ItemColor __Gen_Hotfix_Delegate152(object p0);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate153(object p0, IxdeZo.Data.ItemColor p1);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.ItemFromType __Gen_Hotfix_Delegate154(object p0);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate155(object p0, IxdeZo.Data.ItemFromType p1);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.ItemType __Gen_Hotfix_Delegate156(object p0);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate157(object p0, IxdeZo.Data.ItemType p1);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.ItemInfo __Gen_Hotfix_Delegate158(object p0, int p1);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.JewelType __Gen_Hotfix_Delegate159(object p0);
    
    [HotfixDelegate]
    public delegate UnityEngine.GameObject __Gen_Hotfix_Delegate16(object p0, object p1);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate160(object p0, IxdeZo.Data.FLAttri p1);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.CommonJewelInfo __Gen_Hotfix_Delegate161(object p0);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.JewelEffectType __Gen_Hotfix_Delegate162(object p0);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate163(object p0, IxdeZo.Data.JewelEffectType p1);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate164(object p0, IxdeZo.Data.JewelType p1);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate165(object p0, IxdeZo.Data.EquipPos p1, int p2);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.CommonRewardData __Gen_Hotfix_Delegate166(object p0, int p1);
    
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<IxdeZo.Data.CommonRewardData> __Gen_Hotfix_Delegate167(object p0, int p1);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.JewelBoxData __Gen_Hotfix_Delegate168(object p0, IxdeZo.Data.JewelType p1);
    
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate169(object p0, IxdeZo.Data.EquipPos p1, object p2, int p3);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate17(object p0, int p1, object p2);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.FLAttribute __Gen_Hotfix_Delegate170(object p0, object p1);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.FLAttribute __Gen_Hotfix_Delegate171(object p0, IxdeZo.Data.EquipPos p1);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.SuperJewelInfo __Gen_Hotfix_Delegate172(object p0, IxdeZo.Data.EquipPos p1);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate173(object p0, out System.Collections.Generic.List<IxdeZo.Data.EquipJewelSaveData> p1);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.JewelSkillInfo __Gen_Hotfix_Delegate174(object p0);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.SuperJewelInfo __Gen_Hotfix_Delegate175(object p0);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.PetDrawingItemInfo __Gen_Hotfix_Delegate176(object p0);
    
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<IxdeZo.Data.PetDrawingItemInfo> __Gen_Hotfix_Delegate177(object p0);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.PetDropInfo __Gen_Hotfix_Delegate178(object p0, int p1);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.PetState __Gen_Hotfix_Delegate179(object p0);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate18(object p0, object p1, int p2, int p3, IxdeZo.Data.RedPackTypeEnum p4);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate180(object p0, IxdeZo.Data.PetState p1);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.PetMoveType __Gen_Hotfix_Delegate181(object p0);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate182(object p0, IxdeZo.Data.PetMoveType p1);
    
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<IxdeZo.Data.PetSkillInfo> __Gen_Hotfix_Delegate183(object p0);
    
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<IxdeZo.Data.PetAssistAttriInfo> __Gen_Hotfix_Delegate184(object p0);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.PetInfo __Gen_Hotfix_Delegate185(object p0);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.PetSaveData __Gen_Hotfix_Delegate186(object p0);
    
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate187(object p0, int p1, IxdeZo.Data.PetQualityType p2);
    
    [HotfixDelegate]
    public delegate CodeStage.AntiCheat.ObscuredTypes.ObscuredInt __Gen_Hotfix_Delegate188(object p0, int p1, IxdeZo.Data.PetQualityType p2);
    
    [HotfixDelegate]
    public delegate CodeStage.AntiCheat.ObscuredTypes.ObscuredInt __Gen_Hotfix_Delegate189(object p0, object p1, int p2);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate19(object p0, int p1, int p2);
    
    [HotfixDelegate]
    public delegate CodeStage.AntiCheat.ObscuredTypes.ObscuredInt __Gen_Hotfix_Delegate190(object p0, int p1);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.PetAssistAttriInfo __Gen_Hotfix_Delegate191(object p0, object p1);
    
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate192(object p0, int p1, object p2, object p3);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate193(object p0, out System.Collections.Generic.List<IxdeZo.Data.PetSaveData> p1);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.MailData __Gen_Hotfix_Delegate194(object p0, object p1);
    
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<IxdeZo.Data.GeniusInfo> __Gen_Hotfix_Delegate195(object p0);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.MonsterInfo __Gen_Hotfix_Delegate196(object p0);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate197(object p0, IxdeZo.Data.FLAttribute p1, float p2, float p3, float p4, IxdeZo.Data.HeroType p5);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.EquipInfo __Gen_Hotfix_Delegate198(object p0, IxdeZo.Data.EquipColor p1);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.MonsterInfo __Gen_Hotfix_Delegate199(object p0, int p1);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate2(object p0);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate20(object p0, object p1, object p2, IxdeZo.Data.HeroType p3);
    
    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate200(object p0, object p1);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.PrivilegeType __Gen_Hotfix_Delegate201(object p0);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.PrivilegeDataInfo __Gen_Hotfix_Delegate202(object p0);
    
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<IxdeZo.Data.PlateRewardInfo> __Gen_Hotfix_Delegate203(object p0);
    
    [HotfixDelegate]
    public delegate double __Gen_Hotfix_Delegate204(object p0);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.PvpHeroInfo __Gen_Hotfix_Delegate205(object p0);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.PvpSimpleInfo __Gen_Hotfix_Delegate206(object p0, object p1);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.PvpRecordInfo __Gen_Hotfix_Delegate207(object p0, object p1);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.PvpSimpleInfo __Gen_Hotfix_Delegate208(object p0, object p1, object p2);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.PvpDamageAccountInfo __Gen_Hotfix_Delegate209(object p0, object p1);
    
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate21(object p0, object p1);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate210(object p0, PurchaseTimesType p1);
    
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate211(object p0, PurchaseTimesType p1);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate212(object p0, object p1, object p2, object p3);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate213(object p0, object p1, object p2, object p3, object p4, object p5);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate214(object p0, object p1, object p2, int p3, int p4, int p5, int p6, bool p7);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.CommonRewardData __Gen_Hotfix_Delegate215(object p0, object p1);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.DungeonInfo __Gen_Hotfix_Delegate216(object p0);
    
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate217(object p0, int p1);
    
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<IxdeZo.Data.MonsterInfo> __Gen_Hotfix_Delegate218(object p0);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.GeniusInfo __Gen_Hotfix_Delegate219(object p0, bool p1);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.CommonRewardType __Gen_Hotfix_Delegate22(object p0);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.StageInfo __Gen_Hotfix_Delegate220(object p0);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.StageState __Gen_Hotfix_Delegate221(object p0);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate222(object p0, IxdeZo.Data.StageState p1);
    
    [HotfixDelegate]
    public delegate System.TimeSpan __Gen_Hotfix_Delegate223(object p0);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.StoreItemInfo __Gen_Hotfix_Delegate224(object p0);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate225(object p0, out System.Collections.Generic.List<IxdeZo.Data.NormalStoreItemSaveData> p1);
    
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<int> __Gen_Hotfix_Delegate226(object p0);
    
    [HotfixDelegate]
    public delegate System.DateTime __Gen_Hotfix_Delegate227(object p0, System.DateTime p1);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.EquipInfo __Gen_Hotfix_Delegate228(object p0, int p1);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.ItemInfo __Gen_Hotfix_Delegate229(object p0, object p1);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate23(object p0, IxdeZo.Data.CommonRewardType p1);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.UpgradeType __Gen_Hotfix_Delegate230(object p0);
    
    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate231(object p0, IxdeZo.Data.HeroType p1, int p2);
    
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<string> __Gen_Hotfix_Delegate232(object p0);
    
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<IxdeZo.Data.UpgradeTaskInfo> __Gen_Hotfix_Delegate233(object p0);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate234(object p0, IxdeZo.Data.HeroType p1, object p2, object p3);
    
    [HotfixDelegate]
    public delegate IxdeZo.DataInterface.IRoleManagerLogic __Gen_Hotfix_Delegate235(object p0);
    
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<IxdeZo.Role.RoleCpt> __Gen_Hotfix_Delegate236(object p0, object p1, object p2, bool p3);
    
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<UnityEngine.Vector3> __Gen_Hotfix_Delegate237(object p0, object p1, object p2);
    
    [HotfixDelegate]
    public delegate IxdeZo.DataInterface.IRoleBehaviorData __Gen_Hotfix_Delegate238(object p0, object p1);
    
    [HotfixDelegate]
    public delegate float __Gen_Hotfix_Delegate239(object p0, object p1, object p2);
    
    [HotfixDelegate]
    public delegate IxdeZo.Data.CommonRewardSaveData __Gen_Hotfix_Delegate24(object p0);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate240(object p0, RoleHealData p1, object p2);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate241(object p0, RoleDamageData p1, object p2);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate242(object p0, object p1, float p2);
    
    [HotfixDelegate]
    public delegate float __Gen_Hotfix_Delegate243(object p0, int p1);
    
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<IxdeZo.DataInterface.IRoleBehaviorData> __Gen_Hotfix_Delegate244(object p0, object p1);
    
    /// <summary>
    /// 238 and 245 return a single IRoleBehaviorData, with and without an extra object. 244 and 246
    /// are the list-returning counterparts in the same pairing.
    /// </summary>
    [HotfixDelegate]
    public delegate IxdeZo.DataInterface.IRoleBehaviorData __Gen_Hotfix_Delegate245(object p0);
    
    [HotfixDelegate]
    public delegate System.Collections.Generic.List<IxdeZo.DataInterface.IRoleBehaviorData> __Gen_Hotfix_Delegate246(object p0);
    
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate247(object p0, object p1);
    
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate248(object p0, IxdeZo.Data.HeroType p1, object p2);
    
    [HotfixDelegate]
    public delegate bool __Gen_Hotfix_Delegate249(object p0, IxdeZo.Data.EquipPos p1);
    
    [HotfixDelegate]
    public delegate LitJson.JsonData __Gen_Hotfix_Delegate25(object p0);
}
