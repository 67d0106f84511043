/*
 * Saved per-genius state: its ID, current level, unlock and equip flags.
 */
namespace IxdeZo.Data
{
    [System.Serializable]
    public class GeniusSaveData
    {
        public int ID;  //天赋ID
        public int CurLevel;    //当前天赋等级
        public bool IsUnlocked; //天赋强化解锁状态
        public bool IsEquiped;  //天赋装备状态
    }
}
