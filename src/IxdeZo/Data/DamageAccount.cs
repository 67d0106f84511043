/*
 * Listens on the Stage message channel for new combat logs. It sends the main hero's damage either
 * to a PvP damage event or into the guild boss damage total, depending on which fight flag the
 * stage shell has set. Damage from any other hero is ignored.
 */
namespace IxdeZo.Data
{
    using CodeStage.AntiCheat.ObscuredTypes;
    using IxdeZo.Role;
    using IxdeZo.Stage;
    using FensaVel.UI;
    using System;
    using System.Collections;
    using XLua;

    [LuaCallCSharp(GenFlag.No), Hotfix(HotfixFlag.Stateless)]
    public class DamageAccount : Singleton<DamageAccount>
    {
        public void EventHandler(string key, Hashtable hash)
        {
            if (key == "NewCombatLog")
            {
                // The combat log arrives in the hashtable under the newValue key.
                this.DealDamage(hash["newValue"]);
            }
        }

        public override void InitEventListener()
        {
            Singleton<MessageManager>.Instance.AddListener(new MessageDelegate(this.EventHandler), "Stage");
        }

        public void DealDamage(object value)
        {
            CombatLog log = value as CombatLog;
            Hero sourceRole = log.SourceRole as Hero;
            // Only a hero's damage counts; a monster's or another role's log is left alone.
            if (sourceRole == null)
            {
                return;
            }
            // PvP is checked first, so when both fight flags are set the damage goes only to the
            // PvP event.
            if (sourceRole.IsMainHero && Singleton<StageShell>.Instance.m_FightingPVPEnemey)
            {
                Singleton<MessageManager>.Instance.CastEvent("Data", "PvpDamageAccount", MMUIHelper.Hash(new object[] { 
                    "newValue", log.DamageValue
                 }));
            }
            else if (sourceRole.IsMainHero && Singleton<StageShell>.Instance.m_FightingGuildBoss)
            {
                // The damage is added to a running total, and nothing here resets it.
                Singleton<GuildDataManager>.Instance.FightDamageCount += log.DamageValue;
            }
        }
    }
}
