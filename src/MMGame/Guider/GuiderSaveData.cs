using System;

namespace MMGame.Guider
{
    /// <summary>
    /// 引导存档: a guide step (GuiderTag name) and whether it is done.
    /// </summary>
    [Serializable]
    public class GuiderSaveData
    {
        public string Tag;
        public bool IsFinished;
    }
}
