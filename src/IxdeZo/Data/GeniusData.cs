namespace IxdeZo.Data
{
    /// <summary>
    /// One talent definition record; the fields hold configuration values only.
    /// </summary>
    [System.Serializable]
    public class GeniusData
    {
        public int ID;  //天赋ID
        public string NameString;   //LanguageGenius
        public string NameType;   //LanguageGenius
        public string EffectString; //效果
        public float EffectValue; //基础效果值
        public float DevelopValue;  //升级增幅值
        public int QualityLevel;    //品质等级
        public int InitLevel;       //初始等级
        public int GoldPrice;      //金币升级价格
        public int DiamondPrice;    //钻石升级价格
        public int ChangeFragNum;   //碎片数量
        /// <summary>
        /// Weight is a relative chance, so it only matters in comparison with the weights of other
        /// talents.
        /// </summary>
        public int Weight;  //使用概率权重，用于天赋升级使用
        public string CommonDescribe;   //天赋功能描述，完整功能描述参考GeniusEffect.cs中
        public int FirstOccurStage; //天赋出现章节场景  
        public string SourcesString; //获得天赋路径
        public int RequestNum;  //可进行请求次数
        public int GiftNum;  //好友赠送次数   
        public int GuildGoldGet;  //公会士兵贡献得金币数量    
        public string GeniusOccupationType; //天赋职业属性，治疗，物理，魔法，等
    }
}
