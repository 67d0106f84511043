#if USE_UNI_LUA
using LuaAPI = UniLua.Lua;
using RealStatePtr = UniLua.ILuaState;
using LuaCSFunction = UniLua.CSharpFunctionDelegate;
#else
using LuaAPI = XLua.LuaDLL.Lua;
using RealStatePtr = System.IntPtr;
#endif
using System;
using System.Collections.Generic;
using XLua;


namespace XLua.LuaDLL
{
    public delegate int lua_CSFunction(System.IntPtr L);
    
}

namespace XLua
{
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate3(object p0, object p1);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate4(object p0, int p1);
	[XLua.HotfixDelegateAttribute]
	public delegate UnityEngine.Transform __Gen_Hotfix_Delegate6();
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.Dictionary<string, FensaVel.UI.MMUIWindowInfo> __Gen_Hotfix_Delegate7(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate bool __Gen_Hotfix_Delegate8(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate int __Gen_Hotfix_Delegate9(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.CommonRewardData __Gen_Hotfix_Delegate26(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate27(object p0, IxdeZo.Data.CommonRewardType p1, int p2);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate28(object p0, IxdeZo.Data.CommonRewardType p1, object p2);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate29(object p0, IxdeZo.Data.CommonRewardType p1, object p2, int p3);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate30(object p0, IxdeZo.Data.CommonRewardType p1, int p2, int p3);
	[XLua.HotfixDelegateAttribute]
	public delegate CodeStage.AntiCheat.ObscuredTypes.ObscuredInt __Gen_Hotfix_Delegate31(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate32(object p0, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt p1);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<IxdeZo.Data.CommonRewardData> __Gen_Hotfix_Delegate33(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate CodeStage.AntiCheat.ObscuredTypes.ObscuredBool __Gen_Hotfix_Delegate34(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate35(object p0, CodeStage.AntiCheat.ObscuredTypes.ObscuredBool p1);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.TaskCompleteType __Gen_Hotfix_Delegate36(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.EDActivitySaveData __Gen_Hotfix_Delegate37(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat __Gen_Hotfix_Delegate38(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<IxdeZo.Data.CommonRewardData> __Gen_Hotfix_Delegate39(object p0, object p1);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<IxdeZo.Data.ActivityInfo> __Gen_Hotfix_Delegate40(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.ActivityInfo __Gen_Hotfix_Delegate41(object p0, object p1);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate42(object p0, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt p1, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt p2, bool p3);
	[XLua.HotfixDelegateAttribute]
	public delegate System.DateTime __Gen_Hotfix_Delegate43(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate44(object p0, System.DateTime p1);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.PlateRewardInfo __Gen_Hotfix_Delegate45(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.PlateRewardInfo __Gen_Hotfix_Delegate46(object p0, object p1);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.EquipSaveData __Gen_Hotfix_Delegate47(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.EquipInfo __Gen_Hotfix_Delegate48(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.SLAttribute __Gen_Hotfix_Delegate49(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate50(object p0, IxdeZo.Data.SLAttribute p1);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.EquipPos __Gen_Hotfix_Delegate51(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate52(object p0, IxdeZo.Data.EquipPos p1);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.MatchedHeroType __Gen_Hotfix_Delegate53(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate54(object p0, IxdeZo.Data.MatchedHeroType p1);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.FLAttribute __Gen_Hotfix_Delegate55(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate56(object p0, IxdeZo.Data.FLAttribute p1);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.EquipColor __Gen_Hotfix_Delegate57(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate58(object p0, IxdeZo.Data.EquipColor p1);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.HeroInfo __Gen_Hotfix_Delegate59(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.MakeEquipInfo __Gen_Hotfix_Delegate60(object p0, int p1);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.MakeEquipInfo __Gen_Hotfix_Delegate61(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.EquipInfo __Gen_Hotfix_Delegate62(object p0, int p1, IxdeZo.Data.EquipColor p2, bool p3);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.EquipInfo __Gen_Hotfix_Delegate63(object p0, int p1, IxdeZo.Data.EquipColor p2, bool p3, IxdeZo.Data.EquipPos p4);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.EquipInfo __Gen_Hotfix_Delegate64(object p0, int p1, IxdeZo.Data.EquipColor p2);
	[XLua.HotfixDelegateAttribute]
	public delegate int __Gen_Hotfix_Delegate65(object p0, int p1);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.MakeEquipInfo __Gen_Hotfix_Delegate66(object p0, object p1);
	[XLua.HotfixDelegateAttribute]
	public delegate float __Gen_Hotfix_Delegate67(object p0, IxdeZo.Data.EquipColor p1);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.EquipInfo __Gen_Hotfix_Delegate68(object p0, object p1);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<IxdeZo.Data.EquipInfo> __Gen_Hotfix_Delegate69(object p0, object p1);
	[XLua.HotfixDelegateAttribute]
	public delegate int __Gen_Hotfix_Delegate70(object p0, IxdeZo.Data.SLAttribute p1);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate71(object p0, IxdeZo.Data.HeroType p1);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<IxdeZo.Data.EquipInfo> __Gen_Hotfix_Delegate72(object p0, IxdeZo.Data.HeroType p1);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.SLAttribute __Gen_Hotfix_Delegate73(object p0, int p1, IxdeZo.Data.EquipPos p2, IxdeZo.Data.HeroType p3);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.SLAttribute __Gen_Hotfix_Delegate74(object p0, int p1, int p2, IxdeZo.Data.EquipPos p3, IxdeZo.Data.HeroType p4);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.SLAttribute __Gen_Hotfix_Delegate75(object p0, IxdeZo.Data.HeroType p1);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.Dictionary<IxdeZo.Data.RefineKey, IxdeZo.Data.SLAttribute> __Gen_Hotfix_Delegate76(object p0, IxdeZo.Data.HeroType p1);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.FashionPos __Gen_Hotfix_Delegate77(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate78(object p0, IxdeZo.Data.FashionPos p1);
	[XLua.HotfixDelegateAttribute]
	public delegate DamageType __Gen_Hotfix_Delegate79(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.FashionInfo __Gen_Hotfix_Delegate80(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.FashionSaveData __Gen_Hotfix_Delegate81(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.FashionInfo __Gen_Hotfix_Delegate82(object p0, IxdeZo.Data.FashionPos p1);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.FashionInfo __Gen_Hotfix_Delegate83(object p0, int p1);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.FashionInfo __Gen_Hotfix_Delegate84(object p0, IxdeZo.Data.HeroType p1, int p2, IxdeZo.Data.FashionPos p3);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.FashionCptData __Gen_Hotfix_Delegate85(object p0, object p1);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.FashionCptData __Gen_Hotfix_Delegate86(object p0, object p1, object p2);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate87(object p0, object p1, object p2, IxdeZo.Data.HeroType p3, int p4, int p5, System.DateTime p6, bool p7, int p8, int p9, int p10, int p11, int p12);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate88(object p0, object p1, object p2, IxdeZo.Data.HeroType p3, int p4, int p5, System.DateTime p6, int p7, int p8, int p9);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate89(object p0, object p1, object p2, object p3, IxdeZo.Data.HeroType p4, int p5, int p6, System.DateTime p7, int p8, int p9, int p10);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate90(object p0, object p1, int p2);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.FriendInfo __Gen_Hotfix_Delegate91(object p0, object p1);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.FriendRequestInfo __Gen_Hotfix_Delegate92(object p0, object p1);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.GameStatisticsSaveData __Gen_Hotfix_Delegate93(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.GuildBossInfo __Gen_Hotfix_Delegate94(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate95(object p0, object p1, int p2, IxdeZo.Data.TermsOfEntry p3, int p4, object p5);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate96(object p0, int p1, IxdeZo.Data.TermsOfEntry p2, int p3, object p4);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate97(object p0, int p1, int p2, int p3);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate98(object p0, int p1, int p2, object p3, int p4);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.GuildTaskInfo __Gen_Hotfix_Delegate99(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate5(object p0, object p1, object p2);
	[XLua.HotfixDelegateAttribute]
	public delegate IxdeZo.Data.OfflineBonusInfo __Gen_Hotfix_Delegate250(object p0, double p1);
	[XLua.HotfixDelegateAttribute]
	public delegate UnityEngine.Camera __Gen_Hotfix_Delegate251(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate BestHTTP.WebSocket.WebSocket __Gen_Hotfix_Delegate252(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate253(object p0, object p1, ushort p2, object p3);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate254(object p0, bool p1, object p2);
	[XLua.HotfixDelegateAttribute]
	public delegate void __Gen_Hotfix_Delegate255(object p0, bool p1, bool p2);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<IxdeZo.Data.DailyTaskInfo> __Gen_Hotfix_Delegate256(object p0);
	[XLua.HotfixDelegateAttribute]
	public delegate System.Collections.Generic.List<IxdeZo.Data.AchievementTaskInfo> __Gen_Hotfix_Delegate257(object p0);
	
}
namespace XLua.TemplateEngine
{
	public enum TokenType
	{
		
		Code,

		Eval,

		Text
    }
}
