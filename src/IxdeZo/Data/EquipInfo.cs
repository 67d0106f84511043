/*
 * Models one equipment piece: fixed table stats plus a color and a first-level attribute roll,
 * which FinalAttribute combines by converting the roll for the wearer's hero type. One constructor
 * builds a table template from a row. The other rebuilds a saved piece by copying that template,
 * restoring the saved roll and binding the piece to a hero. A piece without a bound owner acts on
 * the current hero. Sell, Melten and the equip calls change that hero's bag and currencies but
 * leave saving to the caller.
 */
using System;

namespace IxdeZo.Data
{
    /// <summary>
    /// 一件装备：表里的基础二级属性，加上按颜色随机出的一级属性（ColorAttribute）。
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    public class EquipInfo
    {
        public int ID { get; private set; }
        public string EquipName { get; private set; }
        public EquipPos EquipPosition { get; private set; }
        public int QualityLevel { get; private set; }
        /// <summary>装备适用的职业</summary>
        public HeroType MatchedType { get; private set; }
        public SLAttribute BaseAttribute { get; private set; }
        public EquipColor EquipColor { get; private set; }
        public FLAttribute ColorAttribute { get; private set; }
        /// <summary>
        /// Holds the table price; SellPrice scales it by color.
        /// </summary>
        private int baseSellPrice;
        /// <summary>
        /// Null for table templates, in which case Owner falls back to the current hero.
        /// </summary>
        private HeroInfo owner;

        public EquipInfo(EquipData data)
        {
            ID = data.ID;
            EquipName = data.Name;
            // Enum.Parse throws on a position or hero type that is not a member name.
            EquipPosition = (EquipPos)Enum.Parse(typeof(EquipPos), data.Position);
            QualityLevel = data.QualityLevel;
            MatchedType = (HeroType)Enum.Parse(typeof(HeroType), data.HeroType);
            baseSellPrice = data.SellPrice;
            SLAttribute sl = new SLAttribute();
            sl.HP = data.HP;
            sl.PhyAttack = data.PhyAttack;
            sl.MagAttack = data.MagAttack;
            sl.Critical = data.Critical;
            sl.Armour = data.Armour;
            sl.MagicRes = data.MagicRes;
            sl.Dodge = data.Dodge;
            sl.Hit = data.Hit;
            sl.Tenacity = data.Tenacity;
            sl.Arp = data.Arp;
            sl.Mgp = data.Mgp;
            BaseAttribute = sl;
        }

        /// <summary>
        /// Rebuilds a saved piece from the hero's equipment table by ID, keeping the saved color
        /// roll. An ID missing from the table throws.
        /// </summary>
        public EquipInfo(EquipSaveData data, HeroInfo hero)
        {
            // The template is searched in the bound hero's table, so a saved piece loads only
            // under a hero of the type whose table contains its id.
            EquipInfo baseEquip = Singleton<EquipManager>.Instance.GetBaseEquipList(hero.HeroType).Find(t => t.ID == data.ID);
            ID = baseEquip.ID;
            EquipName = baseEquip.EquipName;
            EquipPosition = baseEquip.EquipPosition;
            QualityLevel = baseEquip.QualityLevel;
            MatchedType = baseEquip.MatchedType;
            baseSellPrice = baseEquip.baseSellPrice;
            BaseAttribute = baseEquip.BaseAttribute;
            // Enum.Parse throws on a saved color that is not an EquipColor name.
            EquipColor = (EquipColor)Enum.Parse(typeof(EquipColor), data.EquipColor);
            FLAttribute color = new FLAttribute();
            color.Strength = data.Strength;
            color.Agility = data.Agility;
            color.Spirit = data.Spirit;
            color.Intelligence = data.Intelligence;
            color.Stamina = data.Stamina;
            color.Luck = data.Luck;
            ColorAttribute = color;
            owner = hero;
        }

        private HeroInfo Owner
        {
            get { return owner ?? User.Me.CurHero; }
        }

        public bool MatchCurHero
        {
            // Compares with the current hero even when the piece is bound to a different owner.
            get { return MatchedType == User.Me.CurHero.HeroType; }
        }

        /// <summary>
        /// 最终属性：基础属性加上颜色属性按穿戴者职业换算的二级属性。
        /// </summary>
        public SLAttribute FinalAttribute
        {
            // The color roll converts differently for each hero type, so the same piece can show
            // different final stats for owners of different types.
            get { return BaseAttribute + ColorAttribute.GetSLAttri(Owner.HeroType); }
        }

        /// <summary>熔炼得到的熔炼值，按颜色取自 ColorRelateData</summary>
        public int MeltValue
        {
            // Throws KeyNotFoundException if the manager has no melt value for this color.
            get { return Singleton<EquipManager>.Instance.EquipColorMeltDic[EquipColor]; }
        }

        /// <summary>出售价格：表里的价格乘以颜色档位（白 1 倍 … 金 5 倍）</summary>
        public int SellPrice
        {
            // Example: a table price of 100 in Purple (value 3) sells for 100 * 4 = 400, and in
            // White for the table price.
            get { return baseSellPrice * ((int)EquipColor + 1); }
        }

        /// <summary>
        /// 是否比身上同部位的装备更好：it fits the current hero and scores higher than the worn
        /// piece (or the slot is empty). The "get better equipment" prompts read it.
        /// </summary>
        public bool IsNew
        {
            get
            {
                // A piece made for another hero type never counts as an upgrade.
                if (!MatchCurHero)
                {
                    return false;
                }
                EquipInfo worn;
                // TryGetValue leaves worn null for an empty slot, and an empty slot counts as an
                // upgrade.
                Owner.EquipedList.TryGetValue(EquipPosition, out worn);
                // A piece that only ties the worn piece's score does not count as an upgrade.
                return worn == null || Singleton<EquipManager>.Instance.GetPoint(this) > Singleton<EquipManager>.Instance.GetPoint(worn);
            }
        }

        /// <summary>
        /// 随机颜色属性：the color table's attributes for this quality level times the color's
        /// ratio with its ±0.05 roll.
        /// </summary>
        public void CreateColorAttribute(EquipColor color)
        {
            EquipColor = color;
            EquipManager manager = Singleton<EquipManager>.Instance;
            // A quality level with no color attribute entry throws KeyNotFoundException.
            ColorAttribute = manager.ColorAttriDic[QualityLevel] * manager.GetRandomRatio(color);
        }

        public EquipInfo GetCopy()
        {
            // MemberwiseClone is shallow, so reference-type fields of the copy point to the same
            // objects as the source.
            return (EquipInfo)MemberwiseClone();
        }

        /// <summary>穿上：从背包移到身上（EquipedList 由 HeroInfo 改）</summary>
        public void OnEquiped()
        {
            // List.Remove does nothing if the piece is not in the bag.
            Owner.BagEquipList.Remove(this);
        }

        /// <summary>脱下：回到背包，背包满了也放得下</summary>
        public void OnGetOff()
        {
            // The Contains check keeps a piece from being listed twice, and no capacity check is
            // made.
            if (!Owner.BagEquipList.Contains(this))
            {
                Owner.BagEquipList.Add(this);
            }
        }

        /// <summary>从背包卖出换金币；保存装备由调用方负责</summary>
        public void Sell()
        {
            Owner.BagEquipList.Remove(this);
            // Gold is read through a float conversion, so the price is added as a float before
            // being written back.
            Owner.Gold = (float)Owner.Gold + SellPrice;
        }

        /// <summary>从背包熔炼，得到熔炼值；保存装备由调用方负责</summary>
        public void Melten()
        {
            Owner.BagEquipList.Remove(this);
            // The hero's melt value is read as an int and this piece's melt value added to it.
            Owner.MeltValue = (int)Owner.MeltValue + MeltValue;
        }

        public EquipSaveData GetSaveData()
        {
            EquipSaveData data = new EquipSaveData();
            data.ID = ID;
            // The color is saved by name for the loading constructor to parse. Base stats are not
            // saved because that constructor restores them from the table by ID.
            data.EquipColor = EquipColor.ToString();
            data.Strength = ColorAttribute.Strength;
            data.Agility = ColorAttribute.Agility;
            data.Spirit = ColorAttribute.Spirit;
            data.Intelligence = ColorAttribute.Intelligence;
            data.Stamina = ColorAttribute.Stamina;
            data.Luck = ColorAttribute.Luck;
            return data;
        }
    }
}
