/*
 * Draws count items with replacement, each draw choosing an item with a chance proportional to its
 * Weight. All calls share one static Random.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 按权重随机。
/// </summary>
public static class RandomHelper
{
    private static readonly Random random = new Random();

    /// <summary>
    /// 按权重抽 count 次（每次独立，可重复抽中同一项）。例如权重 1000 和 500 时前者被抽中的概率为 2/3。
    /// </summary>
    public static List<T> GetRandomList<T>(List<T> list, int count) where T : RandomObject
    {
        int totalWeight = 0;
        foreach (T item in list)
        {
            totalWeight += item.Weight;
        }
        List<T> result = new List<T>();
        for (int i = 0; i < count; i++)
        {
            if (totalWeight == 0)
            {
                // 权重都为 0（例如没填权重的一项）时等概率抽
                result.Add(list[random.Next(list.Count)]);
                continue;
            }
            // Each item owns a band as wide as its Weight, in list order, and the first item that
            // takes roll below zero wins. With weights 1000 and 500 and a roll of 1200, roll goes
            // to 200 and then -300, so the second item is drawn.
            int roll = random.Next(totalWeight);
            foreach (T item in list)
            {
                roll -= item.Weight;
                if (roll < 0)
                {
                    result.Add(item);
                    break;
                }
            }
        }
        return result;
    }
}
