/*
 * One weighted slot of the pet draw pool, using RandomObject's Id and Weight. Its reward comes
 * from rolling its drop through PetDropManager or from a save. GetSaveData reads Reward, so one of
 * those must happen first.
 */
namespace IxdeZo.Data
{
    /// <summary>
    /// 宠物抽奖池的一个格子：按 Weight 被抽中，奖励在刷新时从它的掉落里随机。
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    public class PetDrawingItemInfo : RandomObject
    {
        public int DropId { get; private set; }
        public CommonRewardData Reward { get; private set; }

        /// <summary>奖励要等 ResetAllItem 刷新或读档后才有</summary>
        public PetDrawingItemInfo(PetDrawingItemData data)
        {
            Id = data.ID;
            DropId = data.DropId;
            Weight = data.Weight;
        }

        /// <summary>重新随机这个格子的奖励</summary>
        public void GetPetDrawingReward()
        {
            // Each call replaces the previous reward with a fresh roll from the same drop.
            Reward = Singleton<PetDropManager>.Instance.GetRandomDrop(DropId).TheReward;
        }

        public PetDrawingSaveData GetSaveData()
        {
            PetDrawingSaveData data = new PetDrawingSaveData();
            data.ID = Id;
            data.Reward = Reward.GetSaveData();
            return data;
        }

        public void LoadSaveData(PetDrawingSaveData data)
        {
            Reward = new CommonRewardData(data.Reward);
        }
    }
}
