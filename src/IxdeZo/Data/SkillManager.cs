/*
 * Holds the template list of every configured skill, filled from local data by InitLocalData and
 * read by SkillInfo's save-data constructor, and answers queries about the current hero's skills.
 */
using System.Collections.Generic;

namespace IxdeZo.Data
{
	[XLua.Hotfix(XLua.HotfixFlag.Stateless)]
	[XLua.LuaCallCSharp(XLua.GenFlag.No)]
	public class SkillManager : Singleton<SkillManager>
	{
		public List<SkillInfo> AllSkillList;

		public SkillManager()
		{
			AllSkillList = new List<SkillInfo>();
		}

		public int GetAllSkillFightPower()
		{
			var sum = 0;
			foreach (var item in User.Me.CurHero.SkillSlotInfo)
			{
				if (item.Value != null)
				{
					// Each filled slot adds 175 per skill level, so slotted skills at levels 2 and
					// 3 give 350 + 525 = 875.
					sum += 175 * (int)item.Value.CurrentLevel;
				}
			}
			return sum;
		}

		public override void InitLocalData()
		{
			foreach (var skill in MonoSingleton<LocalData>.Instance.SkillDataList)
			{   
				var skillInfo = new SkillInfo(skill);
				AllSkillList.Add(skillInfo);
			}           
		}

		public List<SkillInfo> GetHeroAllSkillList(HeroType theHeroType)
		{
			return AllSkillList.FindAll(skill => skill.SkillHeroType == theHeroType);
		}

		public int GetSkillNumByLevel(int level)
		{
			var skills = User.Me.CurHero.SkillList.FindAll(t => (int)t.CurrentLevel >= level);
			return skills == null ? 0 : skills.Count;
		}
	}
}
