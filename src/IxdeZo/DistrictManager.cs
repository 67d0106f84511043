/*
 * Loads the current district from the Settings text asset the first time it is read. A value set
 * through the setter replaces it, and setting null makes the next read reload Settings.
 */
using UnityEngine;

namespace IxdeZo
{
    /// <summary>
    /// 当前选择的区。默认读 Resources/Settings.json 里的 DisId、DisName、DisUrl。
    /// </summary>
    public static class DistrictManager
    {
        private static DistrictData curDistrict;

        public static DistrictData CurDistrict
        {
            get
            {
                if (curDistrict == null)
                {
                    curDistrict = JsonHelper.Deserialize<DistrictData>(Resources.Load<TextAsset>("Settings").text);
                }
                return curDistrict;
            }
            set { curDistrict = value; }
        }
    }
}
