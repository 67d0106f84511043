namespace IxdeZo.Data
{
    /// <summary>
    /// 当前关卡状态（普通、挑战 Boss、挑战副本 Boss）：战斗中由关卡设置，弹窗在挑战 Boss 时延后。
    /// </summary>
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class StageStateManager : Singleton<StageStateManager>
    {
        public StageState CurStageState = StageState.Normal;

        public override void InitNewHeroData()
        {
            CurStageState = StageState.Normal;
        }

        /// <summary>
        /// After a load or a hero switch no boss fight is running, so the state starts normal.
        /// </summary>
        public void Refresh()
        {
            CurStageState = StageState.Normal;
        }
    }
}
