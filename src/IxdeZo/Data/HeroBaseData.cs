using System.Collections.Generic;

namespace IxdeZo.Data
{
    /// <summary>
    /// 选角列表里一个英雄的概要（登录回复 userHeroInfo 的一项，按字段名读入）。UserHeroLevel and
    /// UserHeroPower are text (the select window parses the level and shows the power as is).
    /// WearFashionData is the worn outfits as the hero last uploaded them ("heroFashionData"):
    /// a JSON array of {FashionId}.
    /// </summary>
    public class HeroBaseData
    {
        public string HeroUUID;
        public string HeroType;
        public string UserHeroName;
        public string UserHeroLevel;
        public string UserHeroPower;
        public float Strength;
        public float Agility;
        public float Spirit;
        public float Intelligence;
        public float Stamina;
        public float Luck;
        public string WearFashionData;

        /// <summary>身上穿的时装（选角界面的模型展示用）</summary>
        public List<FashionInfo> GetFashionInfo()
        {
            List<FashionInfo> result = new List<FashionInfo>();
            if (!string.IsNullOrEmpty(WearFashionData))
            {
                foreach (FashionSaveData data in JsonHelper.JsonToClasses<FashionSaveData>(WearFashionData))
                {
                    result.Add(Singleton<FashionManager>.Instance.GetFashionCopy(data.FashionId));
                }
            }
            return result;
        }
    }
}
