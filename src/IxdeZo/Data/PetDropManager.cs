/*
 * Picks random pet rewards in two weighted steps. First the event row for an SSId picks a group ID
 * using its own weights. Then one drop inside that group is picked by its ChanceInGroup weight.
 * InitLocalData rebuilds both lists from local table data and must run before GetRandomDrop.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using XLua;
using FensaVel;

namespace IxdeZo.Data
{
    [LuaCallCSharp]
    [Hotfix]
    public class PetDropManager : Singleton<PetDropManager>
    {
        public List<PetDropInfo> TheDropList = new List<PetDropInfo>();

        public List<PetDropEventInfo> AllDropEvent = new List<PetDropEventInfo>();


        /// <summary>
        /// Clears both lists before filling them, so calling it again reloads instead of adding
        /// duplicate entries.
        /// </summary>
        public override void InitLocalData()
        {
            TheDropList.Clear();
            AllDropEvent.Clear();

            MonoSingleton<LocalData>.Instance.PetDrawingDataList.ForEach(t =>
            {
                TheDropList.Add(new PetDropInfo(t));
            });

            MonoSingleton<LocalData>.Instance.PetRandomEventDataList.ForEach(t =>
            {
                AllDropEvent.Add(new PetDropEventInfo(t));
            });
        }

        /// <summary>
        /// 给掉落一个随机事件的游戏Id
        /// </summary>
        /// <param name="ssId"></param>
        /// <returns></returns>
        public PetDropInfo GetRandomDrop(int ssId)
        {
            // An unknown ssId, like an event with no groups, gives -1: no drop.
            int groupId = AllDropEvent.Find(t => { return t.SSId == ssId; })?.GetGroupID() ?? -1;
            if (groupId == -1)
            {
                // The error is logged and null is returned. AddPetEgg(int) and AddPetGift read
                // TheReward from this result without checking for null.
                Debug.LogError("没有指定的随机列表: 关卡" + ssId);
                return null;
            }

            return GetRandomDropInGroup(groupId);
        }

        /// <summary>
        /// Gathers every drop with this group ID, then wraps each one as a RandomObject so
        /// RandomHelper can pick by weight.
        /// </summary>
        private PetDropInfo GetRandomDropInGroup(int groupId)
        {
            List<PetDropInfo> groupDropList =
                TheDropList.FindAll(dropData => { return dropData.GroupId == groupId; });

            List<RandomObject> group = new List<RandomObject>();

            foreach (var item in groupDropList)
            {
                RandomObject theObject = new RandomObject();
                // The Id is the drop's position in groupDropList, so the chosen object maps back
                // to its drop. For example, drops A, B and C get Ids 0, 1 and 2.
                theObject.Id = groupDropList.IndexOf(item);
                theObject.Weight = item.Weight;

                group.Add(theObject);
            }


            //返回随机结果
            return groupDropList[RandomHelper.GetRandomList<RandomObject>(group, 1)[0].Id];
        }
    }

    public class PetDropInfo
    {
        public int GroupId;
        public int Weight;
        public int DrawingWeight;

        /// <summary>
        /// data.Type must exactly match a CommonRewardType name, because Enum.Parse is
        /// case-sensitive here; otherwise it throws ArgumentException.
        /// </summary>
        public PetDropInfo(PetDrawingRewardPoolData data)
        {
            TheReward = RewardHelper.GetCommonReward((CommonRewardType)Enum.Parse(typeof(CommonRewardType), data.Type),
                data.RealId, data.Num);

            GroupId = data.GroupId;
            Weight = data.ChanceInGroup;
            DrawingWeight = data.Weight;
        }

        public CommonRewardData TheReward { get; private set; }
    }

    public class PetDropEventInfo
    {
        public int SSId;

        public List<RandomObject> DropDic = new List<RandomObject>();

        /// <summary>
        /// Traced on "1#1000,2#500", the loop below yields group 1 with weight 1000 and group 2
        /// with weight 500. A pair without '#' throws IndexOutOfRangeException, and a part that is
        /// not a number throws FormatException.
        /// </summary>
        public PetDropEventInfo(PetRandomEventData data)
        {
            SSId = data.SSId;

            DropDic.Clear();

            var SplitValue = data.PDropData.Split(','); //1#1000,2#500

            for (int i = 0; i < SplitValue.Length; i++)
            {
                int groupId = int.Parse(SplitValue[i].Split('#')[0]);
                int weight = int.Parse(SplitValue[i].Split('#')[1]);
                RandomObject theObject = new RandomObject();
                theObject.Id = groupId;
                theObject.Weight = weight;
                DropDic.Add(theObject);
            }
        }


        /// <summary>
        /// 在表内获取随机结果
        /// </summary>
        public int GetGroupID()
        {
            // -1 is the no-group signal that GetRandomDrop checks for, so no real group may use -1
            // as its ID.
            if (DropDic == null || DropDic.Count == 0)
            {
                return -1;
            }

            return RandomHelper.GetRandomList<RandomObject>(DropDic, 1)[0].Id;
        }
    }
}
