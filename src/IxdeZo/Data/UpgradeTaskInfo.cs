/*
 * Converts an UpgradeTaskData row into a task tied to one upgrade level by parsing its string
 * fields into enums. UpgradeManager groups these tasks by Level and treats each one as received
 * once it is completed.
 */
using System;

namespace IxdeZo.Data
{
    public class UpgradeTaskInfo : BaseTaskInfo
    {
        public int Level;

        public override bool IsReceived
        {
            get
            {
                return this.IsCompleted;
            }
        }

        public UpgradeTaskInfo(UpgradeTaskData data)
        {
            this.Level = data.Level;
            ID = data.ID;
            Para2 = data.Para2;
            // Enum.Parse is case-sensitive here and throws if the string names no member, so a bad
            // row fails during construction.
            TaskTypeKey = (TaskType)Enum.Parse(typeof(TaskType), data.TaskTypeKey);
            TaskDataType = (DataSource)Enum.Parse(typeof(DataSource), data.TaskDataType);
            TargetValue = data.TargetValue;
            TaskName = data.TaskName;
            DataString = data.DataString;
            TheDataGetType = (DataGetType)Enum.Parse(typeof(DataGetType), data.DataGetType);
            TaskJumpKey = data.TaskJumpKey;
            GetdataKeystring(data.DataString);
        }

        /// <summary>
        /// Both arguments are ignored; the refresh goes through TaskDataHelper with this task.
        /// </summary>
        public override void GetData(object value, string key = "")
        {
            TaskDataHelper.SetRefreshTaskValue(this);
        }
    }
}
