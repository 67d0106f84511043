/*
 * A table row whose Module must parse as a ModuleEnum name.
 */
using System;

namespace MMGame.Guider
{
    /// <summary>
    /// 功能解锁表的一行：模块名（ModuleEnum）和解锁所需关卡。
    /// </summary>
    [Serializable]
    public class ModuleUnlockData
    {
        public string Module;
        public int UnlockStage;
    }
}
