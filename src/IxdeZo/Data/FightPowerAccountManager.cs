/*
 * Keeps the current hero's fight power as five cached parts (attribute points from EquipManager,
 * skill, genius, pet and jewel power) and sums them into the hero's TotalPower. Messages reach
 * EventHandler, which either recomputes every part or parses the key as a PowerChangeTriggerEnum
 * and recomputes only the parts that trigger touches. After a refresh it casts "FinalAttriChange".
 * A single-trigger refresh may also cast "TotalPowerChange" with colour-marked text lines: the
 * power difference first, then one line per changed attribute in SLAttriOrder. The cached parts
 * start at zero, so the total covers every source only after each part has been computed once, for
 * example by RefreshAllPower.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace IxdeZo.Data
{
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    [XLua.Hotfix(XLua.HotfixFlag.Stateless)]
    public class FightPowerAccountManager : Singleton<FightPowerAccountManager>
    {
        #region Fields

        /// <summary>
        /// Attribute-based points, computed by EquipManager.GetPoint over the hero's final
        /// attribute. All five parts are anti-cheat ObscuredInt values; they convert implicitly to
        /// int where they are compared or summed.
        /// </summary>
        private ObscuredInt PowerFromAttribute;
        private ObscuredInt powerFromSkill;
        private ObscuredInt powerFromGenius;
        private ObscuredInt powerFromPet;
        private ObscuredInt powerFromJewel;

        /// <summary>
        /// Sets the display order of attribute lines in the change summary. A changed attribute
        /// that is not in this array gets no line.
        /// </summary>
        private SLAttri[] SLAttriOrder = new SLAttri[] { SLAttri.HP, SLAttri.Hit, SLAttri.Dodge, SLAttri.AttackSpeed, SLAttri.Critical, SLAttri.Tenacity,
            SLAttri.PhyAttack, SLAttri.Armour, SLAttri.Arp, SLAttri.MagAttack, SLAttri.MagicRes, SLAttri.Mgp, };

        #endregion

        #region Properties
        public ObscuredInt PowerFromAttri
        {
            get
            {
                return PowerFromAttribute;
            }
            set
            {
                PowerFromAttribute = value;
            }
        }

        public ObscuredInt PowerFromSkill
        {
            get
            {
                return this.powerFromSkill;
            }
            set
            {
                this.powerFromSkill = value;
            }
        }

        public ObscuredInt PowerFromGenius
        {
            get
            {
                return this.powerFromGenius;
            }
            set
            {
                this.powerFromGenius = value;
            }
        }

        public ObscuredInt PowerFromPet
        {
            get
            {
                return this.powerFromPet;
            }
            set
            {
                this.powerFromPet = value;
            }
        }

        public ObscuredInt PowerFromJewel
        {
            get
            {
                return this.powerFromJewel;
            }
            set
            {
                this.powerFromJewel = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Subscribes only to the "TotalPower" message type; EventHandler then dispatches on the
        /// key it is given.
        /// </summary>
        public override void InitEventListener()
        {
            //装备穿戴脱下后英雄面板数值会有改变
            Register("TotalPower");
        }

        public void Register(string type)
        {
            Singleton<MessageManager>.Instance.AddListener(EventHandler, type);
        }

        public void Obsolete()
        {
        }

        /// <summary>
        /// Key "RefreshAll" recomputes everything. Any other key must be the exact name of a
        /// PowerChangeTriggerEnum member, because Enum.Parse throws ArgumentException otherwise and
        /// that exception leaves this handler.
        /// </summary>
        public void EventHandler(string key, Hashtable hash)
        {
            switch (key)
            {
                case "RefreshAll":
                    RefreshAllPower();
                    break;

                default:

                    PowerChangeTriggerEnum type = (PowerChangeTriggerEnum)Enum.Parse(typeof(PowerChangeTriggerEnum), key);
                    TriggerRefreshPower(type);

                    break;
            }
            return;
        }

        /// <summary>
        /// Calls UpdateFinalAttribute first so that GetPoint reads the refreshed attributes, then
        /// recomputes all five parts and the total. Unlike TriggerRefreshPower, it builds no change
        /// summary.
        /// </summary>
        private void RefreshAllPower()
        {
            HeroInfo hero = User.Me.CurHero;
            hero.UpdateFinalAttribute();

            //先计算装备
            PowerFromAttri = Singleton<EquipManager>.Instance.GetPoint(hero.FinalAttribute);

            //从技能那边算
            PowerFromSkill = Singleton<SkillManager>.Instance.GetAllSkillFightPower();

            //从天赋那边算
            PowerFromGenius = Singleton<GeniusManager>.Instance.GetCurrentGeniusFightPower();

            //从宠物那里算
            PowerFromPet = Singleton<PetManager>.Instance.GetAllPetsFightPower();

            //从Jewel那里算
            PowerFromJewel = Singleton<JewelManager>.Instance.GetFightPower();

            hero.TotalPower = PowerFromAttri + PowerFromSkill + PowerFromGenius + PowerFromPet + PowerFromJewel;
            Singleton<MessageManager>.Instance.CastEvent("Data", "FinalAttriChange");
        }

        /// <summary>
        /// Recomputes only the parts the trigger touches, keeps the rest as cached, and builds a
        /// summary from before and after values. An enum member without a case leaves result null,
        /// so the total is only re-summed and no summary is cast.
        /// </summary>
        public void TriggerRefreshPower(PowerChangeTriggerEnum type)
        {
            List<string> result = null;
            int oldPower = 0;
            int newPower = 0;

            switch (type)
            {
                case PowerChangeTriggerEnum.Attri:

                    // The snapshot is read before UpdateFinalAttribute so that GetChangeDetail can
                    // compare the old and refreshed attributes.
                    SLAttribute last = User.Me.CurHero.FinalAttribute;
                    User.Me.CurHero.UpdateFinalAttribute();
                    SLAttribute cur = User.Me.CurHero.FinalAttribute;

                    result = GetChangeDetail(last, cur);

                    PowerFromAttri = Singleton<EquipManager>.Instance.GetPoint(User.Me.CurHero.FinalAttribute);
                    break;

                case PowerChangeTriggerEnum.Skill:
                    // The old value must be read before the setter overwrites it. If the power is
                    // unchanged, GetPointChange returns null and no summary is cast.
                    oldPower = PowerFromSkill;
                    PowerFromSkill = Singleton<SkillManager>.Instance.GetAllSkillFightPower();
                    newPower = PowerFromSkill;

                    result = GetPointChange(oldPower, newPower);
                    break;

                case PowerChangeTriggerEnum.Genius:
                    oldPower = PowerFromGenius;
                    PowerFromGenius = Singleton<GeniusManager>.Instance.GetCurrentGeniusFightPower();
                    newPower = PowerFromGenius;

                    result = GetPointChange(oldPower, newPower);
                    break;

                case PowerChangeTriggerEnum.Pet:

                    // Pets also change final attributes, so attribute points are recomputed
                    // together with pet power, and the summary's power line counts both.
                    SLAttribute petLast = User.Me.CurHero.FinalAttribute;
                    User.Me.CurHero.UpdateFinalAttribute();
                    SLAttribute petCur = User.Me.CurHero.FinalAttribute;
                    PowerFromAttri = Singleton<EquipManager>.Instance.GetPoint(User.Me.CurHero.FinalAttribute);

                    oldPower = PowerFromPet;
                    PowerFromPet = Singleton<PetManager>.Instance.GetAllPetsFightPower();
                    newPower = PowerFromPet;

                    result = GetPetChangeDetail(petLast, petCur, oldPower, newPower);
                    break;

                case PowerChangeTriggerEnum.Jewel:

                    // Follows the same pattern as the Pet case: the power line combines the change
                    // in attribute points with the change in jewel power.
                    oldPower = PowerFromJewel;
                    SLAttribute JewelLast = User.Me.CurHero.FinalAttribute;
                    User.Me.CurHero.UpdateFinalAttribute();
                    SLAttribute JewelCur = User.Me.CurHero.FinalAttribute;
                    PowerFromAttri = Singleton<EquipManager>.Instance.GetPoint(User.Me.CurHero.FinalAttribute);
                    PowerFromJewel = Singleton<JewelManager>.Instance.GetFightPower();
                    newPower = PowerFromJewel;

                    result = GetPetChangeDetail(JewelLast, JewelCur, oldPower, newPower);
                    break;
            }

            // Sums the freshly computed parts with the cached ones, so parts this trigger did not
            // touch keep their last values.
            User.Me.CurHero.TotalPower = PowerFromAttri + PowerFromSkill + PowerFromGenius + PowerFromPet + PowerFromJewel;
            Singleton<MessageManager>.Instance.CastEvent("Data", "FinalAttriChange");

            // An empty list from the detail methods (no power change) is still cast; only null
            // suppresses the event.
            if (result != null)
                Singleton<MessageManager>.Instance.CastEvent("Data", null, result, "TotalPowerChange");
        }

        /// <summary>
        /// Builds the summary for attribute-only changes: a power line from the difference in
        /// EquipManager points, then one line per changed attribute. If the points are equal, it
        /// returns an empty list before any attribute lines are built, even when attributes
        /// changed.
        /// </summary>
        private List<string> GetChangeDetail(SLAttribute lastValue, SLAttribute curValue)
        {
            Dictionary<SLAttri, float> last = lastValue.GetNonEmptyAttriList();
            Dictionary<SLAttri, float> cur = curValue.GetNonEmptyAttriList();
            Dictionary<SLAttri, float> changedAttriList = GetChangedAttriList(last, cur);

            int lastValuePower = Singleton<EquipManager>.Instance.GetPoint(lastValue);
            int curValuePower = Singleton<EquipManager>.Instance.GetPoint(curValue);

            // The points are ints, so a difference below 1 means they are equal.
            if (Math.Abs(curValuePower - lastValuePower) < 1) return new List<string>();

            List<string> result = new List<string>();
            if (curValuePower - lastValuePower >= 1)
            {
                // Example: points going from 480 to 500 give heroPower with a green "+20". Going
                // from 500 to 480 gives a red "-20", whose magnitude is taken as last minus
                // current.
                string str = FensaVel.UI.MMUIHelper.BuildString(Localization.Get("heroPower"), ":  [00FF00FF]+", (curValuePower - lastValuePower).ToString("0"));
                result.Add(str);
            }
            else if (curValuePower - lastValuePower <= 1)
            {
                string str = FensaVel.UI.MMUIHelper.BuildString(Localization.Get("heroPower"), ":  [FF0000FF]-", (lastValuePower - curValuePower).ToString("0"));
                result.Add(str);
            }

            //输出英雄属性面板按照属性顺序
            for (int i = 0; i < SLAttriOrder.Length; i++)
            {
                //SLAttribute属性枚举
                SLAttri ord = SLAttriOrder[i];
                if (changedAttriList.ContainsKey(ord))
                {
                    float value = changedAttriList[ord];
                    // A negative delta carries its own minus sign, so the red line adds none: an
                    // attribute going from 100 to 97 prints "-3".
                    if (value > 0)
                    {
                        string str = FensaVel.UI.MMUIHelper.BuildString(AttributeUIUtil.GetSLAttriString(ord), ":  [00FF00FF]+", value.ToString("0"));
                        result.Add(str);
                    }
                    else
                    {
                        string str = FensaVel.UI.MMUIHelper.BuildString(AttributeUIUtil.GetSLAttriString(ord), ":  [FF0000FF]", value.ToString("0"));
                        result.Add(str);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns null when the powers are equal and a one-line list otherwise, green for a gain
        /// and red for a loss.
        /// </summary>
        private List<string> GetPointChange(int oldPower, int newPower)
        {
            List<string> result = new List<string>();
            if (newPower - oldPower >= 1)
            {
                string str = FensaVel.UI.MMUIHelper.BuildString(Localization.Get("heroPower"), ":  [00FF00FF]+", (newPower - oldPower).ToString("0"));
                result.Add(str);
            }
            else if (newPower - oldPower <= 1)
            {
                if (newPower - oldPower == 0) return null;
                string str = FensaVel.UI.MMUIHelper.BuildString(Localization.Get("heroPower"), ":  [FF0000FF]-", (oldPower - newPower).ToString("0"));
                result.Add(str);
            }

            return result;
        }

        /// <summary>
        /// Works like GetChangeDetail, but the compared totals add a separate power part to the
        /// attribute points. For example, 500 + 200 before and 520 + 230 after yield "+50". The
        /// attribute lines still come only from the attribute difference.
        /// </summary>
        private List<string> GetPetChangeDetail(SLAttribute lastValue, SLAttribute curValue, int oldPower, int newPower)
        {
            Dictionary<SLAttri, float> last = lastValue.GetNonEmptyAttriList();
            Dictionary<SLAttri, float> cur = curValue.GetNonEmptyAttriList();
            Dictionary<SLAttri, float> changedAttriList = GetChangedAttriList(last, cur);

            int lastValuePower = Singleton<EquipManager>.Instance.GetPoint(lastValue) + oldPower;
            int curValuePower = Singleton<EquipManager>.Instance.GetPoint(curValue) + newPower;

            if (Math.Abs(curValuePower - lastValuePower) < 1) return new List<string>();

            List<string> result = new List<string>();
            if (curValuePower - lastValuePower >= 1)
            {
                string str = FensaVel.UI.MMUIHelper.BuildString(Localization.Get("heroPower"), ":  [00FF00FF]+", (curValuePower - lastValuePower).ToString("0"));
                result.Add(str);
            }
            else if (curValuePower - lastValuePower <= 1)
            {
                string str = FensaVel.UI.MMUIHelper.BuildString(Localization.Get("heroPower"), ":  [FF0000FF]-", (lastValuePower - curValuePower).ToString("0"));
                result.Add(str);
            }

            //输出英雄属性面板按照属性顺序
            for (int i = 0; i < SLAttriOrder.Length; i++)
            {
                //SLAttribute属性枚举
                SLAttri ord = SLAttriOrder[i];
                if (changedAttriList.ContainsKey(ord))
                {
                    float value = changedAttriList[ord];
                    if (value > 0)
                    {
                        string str = FensaVel.UI.MMUIHelper.BuildString(AttributeUIUtil.GetSLAttriString(ord), ":  [00FF00FF]+", value.ToString("0"));
                        result.Add(str);
                    }
                    else
                    {
                        string str = FensaVel.UI.MMUIHelper.BuildString(AttributeUIUtil.GetSLAttriString(ord), ":  [FF0000FF]", value.ToString("0"));
                        result.Add(str);
                    }
                }
            }
            
            return result;
        }

        /// <summary>
        /// Returns drops as negative deltas. An attribute missing from cur gives minus its whole
        /// old value, whatever its size. A kept attribute is listed only when it fell by at least
        /// 1, so 100 to 99.5 is left out.
        /// </summary>
        private Dictionary<SLAttri, float> GetLoweredAttriList(Dictionary<SLAttri, float> last, Dictionary<SLAttri, float> cur)
        {
            Dictionary<SLAttri, float> result = new Dictionary<SLAttri, float>();
            foreach (var kv in last)
            {
                SLAttri sla = kv.Key;
                float value = kv.Value;
                if (!cur.ContainsKey(sla))
                    result.Add(sla, -value);
                if (cur.ContainsKey(sla) && cur[sla] < value && value - cur[sla] >= 1)
                    result.Add(sla, cur[sla] - value);
            }
            return result;
        }

        /// <summary>
        /// Mirrors GetLoweredAttriList: an attribute new in cur gives its full value, and a kept
        /// one is listed only when it rose by at least 1.
        /// </summary>
        private Dictionary<SLAttri, float> GetRisedAttriList(Dictionary<SLAttri, float> last, Dictionary<SLAttri, float> cur)
        {
            Dictionary<SLAttri, float> result = new Dictionary<SLAttri, float>();
            foreach (var kv in cur)
            {
                SLAttri sla = kv.Key;
                float value = kv.Value;
                if (!last.ContainsKey(sla))
                    result.Add(sla, value);
                if (last.ContainsKey(sla) && value - last[sla] >= 1)
                    result.Add(sla, value - last[sla]);
            }
            return result;
        }

        /// <summary>
        /// Merges the lowered and risen deltas. Add cannot hit a duplicate key, because the
        /// conditions above never let one attribute both fall and rise.
        /// </summary>
        private Dictionary<SLAttri, float> GetChangedAttriList(Dictionary<SLAttri, float> last, Dictionary<SLAttri, float> cur)
        {
            Dictionary<SLAttri, float> result = GetLoweredAttriList(last, cur);
            Dictionary<SLAttri, float> risedAttriDict = GetRisedAttriList(last, cur);
            foreach (var kv in risedAttriDict)
            {
                result.Add(kv.Key, kv.Value);
            }
            return result;
        }

        #endregion
    }
}
