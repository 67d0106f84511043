/*
 * Holds the one account in play through the static User.Me: its id, its heroes' summaries and the
 * hero being played. Creating and selecting a hero both build CurHero from the base data for its
 * type, then reset the local data and apply that type's data. Creating also sets up the hero's
 * local cache and finishes by announcing the new data.
 */
using System.Collections.Generic;
using IxdeZo.Data;

/// <summary>
/// 当前登录的账号：账号 ID、账号下的英雄列表和正在游戏的英雄。
/// </summary>
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class User
{
    public static User Me = new User();

    public string UserId;

    /// <summary>登录时服务器发来的英雄简要信息。</summary>
    public List<HeroBaseData> HeroBaseList = new List<HeroBaseData>();

    public HeroInfo CurHero;

    /// <summary>
    /// 新建英雄：重置各管理器，初始化新英雄的数据，保存并上传。
    /// </summary>
    public void CreateNewHero(HeroType type, string heroName, string heroUUID)
    {
        SetCurHero(type, heroName, heroUUID);
        LocalCacheDataManager.Instance.InitCacheDataForHero(heroUUID);
        LocalDataManager.Instance.ResetData();
        LocalDataManager.Instance.SetHeroBasedData(type);
        LocalDataManager.Instance.OnNewDataCreated();
    }

    /// <summary>
    /// 选择已有英雄：重置各管理器，之后由 AccountManager 从本地或服务器读入数据。
    /// </summary>
    public void SelectHero(HeroType type, string heroName, string heroUUID)
    {
        SetCurHero(type, heroName, heroUUID);
        LocalDataManager.Instance.ResetData();
        LocalDataManager.Instance.SetHeroBasedData(type);
    }

    private void SetCurHero(HeroType type, string heroName, string heroUUID)
    {
        // Matches the base data entry whose HeroType text equals the enum value's name.
        CurHero = new HeroInfo(LocalData.Instance.HeroDataList.Find(t => t.HeroType == type.ToString()));
        CurHero.HeroUUID = heroUUID;
        CurHero.UserHeroName = heroName;
    }
}
