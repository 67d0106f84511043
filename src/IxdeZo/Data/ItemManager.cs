/*
 * Keeps a table of every item's static info keyed by ID and sends lookups, counts, additions and
 * uses to the current hero of User.Me. InitLocalData fills that table from LocalData and must run
 * before any ID-based call. Those calls index the dictionary directly and throw
 * KeyNotFoundException for an unknown ID. LoadChooseRewardList separately groups choose-box reward
 * rows by item ID into ChooseRewardDic.
 */
using System.Collections.Generic;
using UnityEngine;
using XLua;

namespace IxdeZo.Data
{
    [Hotfix]
    [LuaCallCSharp]
    public class ItemManager : Singleton<ItemManager>
    {
        //全部物品的静态信息
        public Dictionary<int, ItemInfo> AllItemDic;

        public ItemManager()
        {
            AllItemDic = new Dictionary<int, ItemInfo>();
            ChooseRewardDic = new Dictionary<int, List<CommonRewardData>>();            
        }

        public override void InitLocalData()
        {
            MonoSingleton<LocalData>.Instance.ItemDataList.ForEach(itemData => {
                // Add throws on an ID already present, so the item list must hold each ID once,
                // and a second call fails on its first row.
                AllItemDic.Add(itemData.ID, new ItemInfo(itemData));
            });
        }

        /// <summary>
        /// 获取道具信息
        /// </summary>
        public ItemInfo GetItemInfoByID(int id)
        {
            return AllItemDic[id];
        }

        /// <summary>
        /// 获取ID对应道具的数量
        /// </summary>
        public int GetItemNumById(int id)
        {
            // The hero's list is indexed with the ItemInfo object taken from AllItemDic, not with
            // the raw ID.
            return User.Me.CurHero.ItemInfoList[AllItemDic[id]];
        }

        /// <summary>
        /// 为英雄添加道具
        /// </summary>
        /// <param name="id">道具ID</param>
        /// <param name="num">数量</param>
        public void AddItemByID(int id, int num)
        {
            User.Me.CurHero.AddNewItem(AllItemDic[id], num);
        }

        /// <summary>
        /// 使用道具
        /// </summary>
        public void UseItem(ItemInfo item, int num = 1)
        {
            // ID 17 resets attribute points and ID 18 resets skill points, each before the items
            // are removed. The reset runs once whatever num is. ID 26 and every other ID only
            // remove the items.
            if(item.ID == 17)
            {
                //归属点重置卡
                User.Me.CurHero.ResetUserAttri();
                User.Me.CurHero.RemoveItem(item, num);
                MessageHelper.ShowShortMessage("重置成功！");
            }
            else if(item.ID == 18)
            {
                //技能点重置卡
                User.Me.CurHero.ResetAllSkill();
                User.Me.CurHero.RemoveItem(item, num);
                MessageHelper.ShowShortMessage("重置成功！");
            }
            else if(item.ID == 26)
            {
                // 绝释水晶使用
                User.Me.CurHero.RemoveItem(item, num);
            }
            else
            {
                User.Me.CurHero.RemoveItem(item, num);
            }
        }
        public void UseItem(int id, int num)
        {
            // Resolves the ID first, so an unknown ID throws before anything is removed.
            UseItem(AllItemDic[id], num);
        }

        #region choose item's reward
        /// <summary>
        /// key是道具ID，value：初始化的时候，全部加载
        /// </summary>
        public Dictionary<int, List<CommonRewardData>> ChooseRewardDic;

        public void LoadChooseRewardList()
        {
            foreach (var one in MonoSingleton<LocalData>.Instance.ChooseItemRewrdList)
            {
                // The first row for an ID creates its list and later rows append in source order.
                // For example, rows with Id 5, 5 and 7 give key 5 two rewards and key 7 one.
                // RewardType must name a CommonRewardType member or Enum.Parse throws.
                if (ChooseRewardDic.ContainsKey(one.Id))
                {
                    ChooseRewardDic[one.Id].Add(RewardHelper.GetCommonReward(
                        (CommonRewardType)System.Enum.Parse(typeof(CommonRewardType), one.RewardType), one.RewardId,
                        one.RewardNum));
                }
                else
                {
                    List<CommonRewardData> tempList = new List<CommonRewardData>();
                    tempList.Add(RewardHelper.GetCommonReward((CommonRewardType)System.Enum.Parse(typeof(CommonRewardType), one.RewardType), one.RewardId,
                        one.RewardNum));
                    ChooseRewardDic.Add(one.Id, tempList);
                }
            }
        }

        #endregion


    }    
}
