/*
 * Orders activity entries by completion state first and by ID second, giving each state a small
 * rank number.
 */
using System.Collections.Generic;

namespace IxdeZo.Data
{
    /// <summary>
    /// 活动条目排序：可领取的在前，未完成的其次，已领取的最后；同一状态按 ID。
    /// </summary>
    public class ActivityComparator<T> : IComparer<T> where T : BaseActivityInfo
    {
        public int Compare(T x, T y)
        {
            int order = Rank(x.ThisTaskCompleteType).CompareTo(Rank(y.ThisTaskCompleteType));
            return order != 0 ? order : x.ID.CompareTo(y.ID);
        }

        private static int Rank(TaskCompleteType type)
        {
            switch (type)
            {
                case TaskCompleteType.Complete: return 0;
                case TaskCompleteType.Uncomplete: return 1;
                // Every state other than the two above ranks 2 and sorts last. For example,
                // Complete (0) sorts before Uncomplete (1), which sorts before the rest.
                default: return 2;
            }
        }
    }
}
