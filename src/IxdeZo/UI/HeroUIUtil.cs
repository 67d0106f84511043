using IxdeZo.Data;

namespace IxdeZo.UI
{
    /// <summary>
    /// 英雄相关的界面文字和图标。
    /// </summary>
    public static class HeroUIUtil
    {
        public static string GetHeroHeadIconName(HeroInfo hero)
        {
            return GetHeroHeadIconName(hero.HeroType.ToString());
        }

        /// <summary>Head icon sprite for a hero type name; the same sprites as the block-list rows.</summary>
        public static string GetHeroHeadIconName(string heroType)
        {
            switch (heroType)
            {
                case "Knight":
                    return "ding_2_1";
                case "Warrior":
                    return "ding_2_2";
                case "Archer":
                    return "ding_2_3";
                case "Mage":
                    return "ding_2_4";
            }
            return string.Empty;
        }

        /// <summary>职业名称（本地化键为职业枚举名）。</summary>
        public static string GetHeroTypeDes(HeroType type)
        {
            return Localization.Get(type.ToString());
        }
    }
}
