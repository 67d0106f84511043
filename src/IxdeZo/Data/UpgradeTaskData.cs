/*
 * Holds one raw upgrade task row as loaded into LocalData, with its enum fields kept as strings
 * that UpgradeTaskInfo parses by name.
 */
using System;

namespace IxdeZo.Data
{
    [Serializable]
    public class UpgradeTaskData
    {
        public int Level;

        public int ID;

        public int Para2;

        public string TaskDataType;

        public int TargetValue;

        public string TaskName;

        public string DataString;

        public string DataGetType;

        public string TaskJumpKey;

        public string TaskTypeKey;
    }
}
