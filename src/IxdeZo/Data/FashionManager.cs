/*
 * Keeps every outfit from LocalData keyed by id and hands out either the shared entry or a shallow
 * copy. It also dresses the scene's own character: RefreshMyselfRoleFashion finds the object named
 * MyselfRole, reads its FashionCpt and passes it the non-null outfits the current hero wears.
 */
using System.Collections.Generic;
using IxdeZo.Fashion;
using UnityEngine;

namespace IxdeZo.Data
{
    /// <summary>
    /// 时装表：编号 -> 时装；并把英雄身上的时装穿到场景里自己的角色模型上。
    /// </summary>
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class FashionManager : Singleton<FashionManager>
    {
        /// <summary>场景里自己角色模型的 GameObject 名字。</summary>
        public const string MyselfRoleName = "MyselfRole";

        public Dictionary<int, FashionInfo> AllFashionList = new Dictionary<int, FashionInfo>();

        public override void InitLocalData()
        {
            AllFashionList.Clear();
            // Dictionary.Add throws on a repeated ID, so table ids must be unique. Clearing first
            // lets this run again without hitting that throw on old keys.
            MonoSingleton<LocalData>.Instance.FashionDataList.ForEach(t => AllFashionList.Add(t.ID, new FashionInfo(t)));
        }

        /// <summary>表里的那一件（共用的，不要改它）。</summary>
        public FashionInfo GetFashionById(int id)
        {
            // The indexer throws KeyNotFoundException for an unknown id rather than returning
            // null.
            return AllFashionList[id];
        }

        public FashionInfo GetFashionCopy(int id)
        {
            return AllFashionList[id].GetCopy();
        }

        /// <summary>
        /// 穿上英雄身上的时装；没有自己角色模型的场景（选角、加载中）什么也不做。
        /// </summary>
        public void RefreshMyselfRoleFashion()
        {
            GameObject role = GameObject.Find(MyselfRoleName);
            FashionCpt cpt = role == null ? null : role.GetComponent<FashionCpt>();
            if (cpt == null)
            {
                return;
            }
            List<FashionInfo> worn = new List<FashionInfo>();
            // Null slot values are skipped, so the component receives only real outfits.
            foreach (FashionInfo fashion in User.Me.CurHero.BodyFashionList.Values)
            {
                if (fashion != null)
                {
                    worn.Add(fashion);
                }
            }
            cpt.SetFashion(worn);
        }
    }
}
