/*
 * Only public fields under [Serializable], which field-based serializers such as Unity's need to
 * save and restore it.
 */
using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 单个秘境的存档 (server "teamSecretData".AllTeamSecretData).
    /// </summary>
    [Serializable]
    public class SecretSaveData
    {
        public int ID;
        public int Star;
        public bool IsPassed;
    }
}
