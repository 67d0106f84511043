/*
 * Holds one monster's combat data, built from a monster table row and an attribute table row, and
 * serves it through the IRoleData interface. The constructor copies the plain fields, then fills
 * first-level attributes, drop chances, skills, genius slots and pet bonuses. Combat stats are not
 * stored: they are derived on each read from the first-level attributes, the HeroType and the pet
 * bonuses. Callers may then adjust the instance with SetAttribute, SetLevel, the scale setters or
 * the model-name setters, and call OnKilled to grant the drop, experience and gold to the current
 * hero.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq;
using IxdeZo.DataInterface;

namespace IxdeZo.Data
{
	[XLua.Hotfix(XLua.HotfixFlag.Stateless),  XLua.LuaCallCSharp(XLua.GenFlag.No)]
	public class MonsterInfo : IRoleData
	{
		/// <summary>
		/// Filled by the constructor from the three monster skill ids, followed by any pet skills;
		/// GetCopy clones only the MonsterSkillInfo entries.
		/// </summary>
		private List<ISkillData> mSkillList = new List<ISkillData> ();
		/// <summary>
		/// After construction this always has six slots, with null wherever no genius is
		/// configured.
		/// </summary>
		private List<GeniusInfo> myGeniusList = new List<GeniusInfo> ();//怪物只有ID和等级有用
		private List<JewelSkillInfo> myJewelSkillList = new List<JewelSkillInfo>();
		private List<IPetData> myPetList = new List<IPetData>();//怪物所携带的宠物信息

		private int materialID { get; set; }//主材料ID
		/// <summary>
		/// petHp is added to MaxHP and petAttack to Attack; both come straight from the attribute
		/// row.
		/// </summary>
		private float petHp = 0.0f;//宠物给的血量加成
		private float petAttack = 0.0f;//宠物给的攻击力加成

		#region IRoleData接口
		/// <summary>
		/// Starts at 1 and changes only through SetRandomScale or either SetBossScale overload.
		/// </summary>
		private float scaleValue = 1.0f;
		public string RoleName
		{ 
			get
			{ 
				return ModelName;
			} 
		}

		public RoleTypeEnum RoleType
		{ 
			get
			{ 
				return RoleTypeEnum.Monster;
			} 
		}

		public int RoleLevel
		{ 
			get
			{ 
				return (int)MonsterLevel; 
			} 
		}

		public List<ISkillData> MySkillList
		{ 
			get
			{ 
				return mSkillList; 
			} 
		}

		public List<GeniusInfo> MonsterGeniusList
		{ 
			get
			{ 
				return myGeniusList; 
			} 
		}

		/// <summary>
		/// Builds a new list on every read and skips the empty genius slots, so changes to the
		/// returned list do not reach the monster.
		/// </summary>
		public List<IGeniusData> MyGeniusList
		{ 
			get
			{ 
				List<IGeniusData> ret = new List<IGeniusData> ();
				foreach (var item in myGeniusList)
				{
					if (item != null)
					{
						ret.Add (item);
					}
				}
				return ret; 
			} 
		}

		public List<JewelSkillInfo> MyJewelSkillList
		{ 
			get
			{ 
				return myJewelSkillList; 
			} 
		}

		public List<IPetData> MyPetList
		{ 
			get
			{ 
				return myPetList; 
			} 
		}

		public int MaterialID
		{ 
			get
			{ 
				return materialID;
			} 
			private set
			{ 
				materialID = value;
			} 
		}

		public float Height
		{ 
			get
			{ 
				return 1.0f;
			} 
		}

		public float ColliderRadius
		{ 
			get
			{ 
				return 0.3f;
			} 
		}

		/// <summary>
		/// Any ShootRange above zero makes the monster a shooter; zero or a negative range leaves
		/// it melee.
		/// </summary>
		public RoleFightMode FightMode
		{ 
			get
			{ 
				RoleFightMode mode = RoleFightMode.Melee;//默认：近战
				if (ShootRange > 0)
				{
					mode = RoleFightMode.Shoot;
				}
				return mode;
			} 
		}

		public float MaxHP
		{ 
			get
			{ 
				return this.SLAttribute.HP + petHp;
			} 
		}

		/// <summary>
		/// Takes only one attack stat, chosen by DamageType. For example, a Warrior with PhyAttack
		/// 100 and petAttack 20 returns 120, and its MagAttack is ignored.
		/// </summary>
		public float Attack
		{ 
			get
			{ 
				float baseAttack = 0.0f;
				if (this.DamageType == DamageType.PhysicalDamage)
				{
					baseAttack = this.SLAttribute.PhyAttack;
				}
				else
				{
					baseAttack = this.SLAttribute.MagAttack;
				}
				baseAttack += this.petAttack;
				return baseAttack;
			} 
		}

		public float Armour
		{ 
			get
			{ 
				return this.SLAttribute.Armour;
			} 
		}

		public float MagicRes
		{ 
			get
			{ 
				return this.SLAttribute.MagicRes;
			} 
		}

		public float Dodge
		{ 
			get
			{ 
				return this.SLAttribute.Dodge;
			} 
		}

		public float Hit
		{ 
			get
			{ 
				return this.SLAttribute.Hit;
			} 
		}

		public float Tenacity
		{ 
			get
			{ 
				return this.SLAttribute.Tenacity;
			} 
		}

		public float Crit
		{ 
			get
			{ 
				return this.SLAttribute.Critical;
			} 
		}

		public float Arp
		{ 
			get
			{ 
				return this.SLAttribute.Arp;
			} 
		}

		public float Mgp
		{ 
			get
			{ 
				return this.SLAttribute.Mgp;
			} 
		}

		public float ScaleValue
		{ 
			get
			{ 
				return scaleValue;
			} 
		}
		#endregion

		#region 怪物独有属性
		private int id;
		private string name;
		private string showName;
		private string title;
		private bool isBoss;
		private float moveSpeed;
		private float attackInterval;
		private int roleId;
		private string modelName;
		private string showModelName;
		private int mSkill1_ID;
		private int mSkill2_ID;
		private int eSkill_ID;
		private float shootRange;
		private int exp_base;
		private int exp_grow;
		private int gold_base;
		private int gold_grow;

		public int ID
		{
			get 
			{
				return id;
			}
			private set
			{
				id = value;
			}
		}
		public string Name
		{
			get 
			{
				return name;
			}
			private set
			{
				name = value;
			}
		}
		public string ShowName
		{ 
			get
			{ 
				return showName;
			} 
			private set
			{ 
				showName = value;
			} 
		}
		public string Title
		{
			get 
			{
				return title;
			}
			private set
			{
				title = value;
			}
		}
		public bool IsBoss
		{
			get 
			{
				return isBoss;
			}
			private set
			{
				isBoss = value;
			}
		}
		public float MoveSpeed 
		{
			get 
			{
				return moveSpeed;
			}
			private set
			{
				moveSpeed = value;
			}
		}
		public float AttackInterval 
		{
			get 
			{
				return attackInterval;
			}
			private set
			{
				attackInterval = value;
			}
		}
		public int RoleID
		{
			get 
			{
				return roleId;
			}
			private set
			{
				roleId = value;
			}
		}
		public string ModelName
		{
			get 
			{
				return modelName;
			}
			private set
			{
				modelName = value;
			}
		}
		public string ShowModelName
		{
			get 
			{
				return showModelName;
			}
			private set
			{
				showModelName = value;
			}
		}

		public int MSkill1_ID
		{
			get 
			{
				return mSkill1_ID;
			}
			private set
			{
				mSkill1_ID = value;
			}
		}
		public int MSkill2_ID
		{
			get 
			{
				return mSkill2_ID;
			}
			private set
			{
				mSkill2_ID = value;
			}
		}
		public int ExSkill_ID
		{
			get 
			{
				return eSkill_ID;
			}
			private set
			{
				eSkill_ID = value;
			}
		}

		/// <summary>
		/// Archer and Warrior deal physical damage; every other HeroType deals magic damage, and
		/// this choice decides which attack stat Attack reads.
		/// </summary>
		public DamageType DamageType
		{ 
			get
			{ 
				if (this.HeroType == Data.HeroType.Archer || this.HeroType == Data.HeroType.Warrior)
				{
					return DamageType.PhysicalDamage;
				}
				else
				{
					return DamageType.MagicDamage;
				}
			} 
		}
		
		public float ShootRange 
		{
			get 
			{
				return shootRange;
			}
			private set
			{
				shootRange = value;
			}
		}

		public int Exp_base
		{ 
			get
			{ 
				return exp_base;
			} 
			private set
			{ 
				exp_base = value;
			} 
		}

		public int Exp_grow
		{ 
			get
			{ 
				return exp_grow;
			} 
			private set
			{ 
				exp_grow = value;
			} 
		}

		public int Gold_base
		{ 
			get
			{ 
				return gold_base;
			} 
			private set
			{ 
				gold_base = value;
			} 
		}

		public int Gold_grow
		{ 
			get
			{ 
				return gold_grow;
			} 
			private set
			{ 
				gold_grow = value;
			} 
		}
		#endregion

		#region 属性
		private FLAttribute flAttribute;
		private HeroType heroType;
		private ObscuredInt monsterLevel;

		public FLAttribute FLAttribute
		{ 
			get
			{ 
				return flAttribute;
			} 
		}

		/// <summary>
		/// Recomputed from FLAttribute and HeroType on every read, so there is no cached value to
		/// refresh after SetAttribute.
		/// </summary>
		public SLAttribute SLAttribute
		{ 
			get
			{ 
				return this.FLAttribute.GetSLAttri (this.HeroType);
			} 
		}

		public HeroType HeroType
		{
			get
			{
				return heroType;
			}
			private set
			{ 
				heroType = value;
			}
		}

		public ObscuredInt MonsterLevel
		{
			get
			{
				return monsterLevel;
			}
			private set
			{ 
				monsterLevel = value;
			}
		}

		/// <summary>
		/// Level 1 yields the base value. For example, Exp_base 10, Exp_grow 5 and level 3 give 10
		/// + 2 * 5 = 20; FinalGold follows the same formula.
		/// </summary>
		public ObscuredInt FinalExp
		{ 
			get
			{ 
				return Exp_base + ((int)MonsterLevel - 1) * Exp_grow;
			} 
		}

		public ObscuredInt FinalGold
		{ 
			get
			{ 
				return Gold_base + ((int)MonsterLevel - 1) * Gold_grow;
			} 
		}
		#endregion

		#region 通用方法
		/// <summary>
		/// Rates are fractions of 1, because TryGetDropEquip multiplies them by 10000 before
		/// rolling.
		/// </summary>
		public Dictionary<EquipColor,float> EquipDropChance = new Dictionary<EquipColor, float>();//怪物掉落各装备几率

		/// <summary>
		/// MAttriData.HeroType must match a HeroType member name, or Enum.Parse throws. Skill ids
		/// of 0 are skipped by AddMSkill.
		/// </summary>
		public MonsterInfo(MonsterData MData, MonsterAttriData MAttriData)
		{		
			//先赋值怪物相关数据
			this.ID = MData.ID;
			this.Name = MData.Name;
			this.ShowName = MData.ShowName;
            this.Title = MData.Title;

			this.IsBoss = MData.IsBoss;
			this.MoveSpeed = MData.MoveSpeed;
			this.AttackInterval = MData.AttackInterval;
			this.RoleID = MData.RoleID;
			this.ModelName = MData.ModelName;
			this.ShowModelName = MData.ShowModelName;
			this.MaterialID = MData.MatId;

			this.ShootRange = MData.ShootRange;

			this.Exp_base = MData.Exp_base;
			this.Exp_grow = MData.Exp_grow;
			this.Gold_base = MData.Gold_base;
			this.Gold_grow = MData.Gold_grow;

			//技能ID的赋值
			this.MSkill1_ID = MData.MSkill1_ID;
			this.MSkill2_ID = MData.MSkill2_ID;
			this.ExSkill_ID = MData.ExSkill_ID;

			//再赋值怪物属性数据
			this.HeroType = (HeroType)Enum.Parse(typeof(HeroType), MAttriData.HeroType);
			//属性
			this.flAttribute = FLAttribute.Empty ();
			// Starts from an empty attribute set and writes all six first-level values from the
			// attribute row.
			this.flAttribute.SetAttriValue (FLAttri.Strength, MAttriData.Strength);
			this.flAttribute.SetAttriValue (FLAttri.Agility, MAttriData.Agility);
			this.flAttribute.SetAttriValue (FLAttri.Spirit, MAttriData.Spirit);
			this.flAttribute.SetAttriValue (FLAttri.Intelligence, MAttriData.Intelligence);
			this.flAttribute.SetAttriValue (FLAttri.Stamina, MAttriData.Stamina);
			this.flAttribute.SetAttriValue (FLAttri.Luck, MAttriData.Luck);

			//掉落几率的赋值
			this.EquipDropChance.Add (EquipColor.White, MData.Drop_white);
			this.EquipDropChance.Add (EquipColor.Green, MData.Drop_green);
			this.EquipDropChance.Add (EquipColor.Blue, MData.Drop_blue);
			this.EquipDropChance.Add (EquipColor.Purple, MData.Drop_purple);
			this.EquipDropChance.Add (EquipColor.Gold, MData.Drop_gold);

			//技能赋值
			AddMSkill (MSkill1_ID);
			AddMSkill (MSkill2_ID);
			AddMSkill (ExSkill_ID);

			//天赋的赋值
			this.myGeniusList.Clear ();
			// Pre-filling six null slots lets the genius loop below assign by position;
			// MyGeniusList later hides the empty slots.
			for (int i = 1; i <= 6; i++)
			{
				this.myGeniusList.Add (null);
			}
			if (string.IsNullOrEmpty(MAttriData.GeniusId))
			{
			}
			else
			{
				// GeniusId and GeniusLevel are parallel comma lists. For example, "3,7" with "2,5"
				// puts genius 3 at level 2 in slot 0 and genius 7 at level 5 in slot 1, leaving
				// slots 2 to 5 null.
				string[] tId = MAttriData.GeniusId.Split (',');
				List<int> idList = new List<int> ();
				foreach (var item in tId)
				{
					idList.Add (int.Parse(item));
				}
				
				string[] tLevel = MAttriData.GeniusLevel.Split (',');
				List<int> levelList = new List<int> ();
				foreach (var item in tLevel)
				{
					levelList.Add (int.Parse(item));
				}
				
				for (int i = 0; i < idList.Count; i++)
				{
					// Takes a copy of the shared template from GeniusManager, so setting this
					// monster's level does not change the template.
					GeniusInfo info = Singleton<GeniusManager>.Instance.AllGeniusList.Find (t => t.Id == idList [i]).GetCopy ();
					info.SetCurrentLevel (levelList [i]);
					myGeniusList [i] = info;
				}				
			}

			//宠物属性的赋值
			petHp = MAttriData.PetLife;
			petAttack = MAttriData.PetAttack;
			// Only the first pet attribute entry is used; its skills are appended after the
			// monster's own skills.
			if (!string.IsNullOrEmpty (MAttriData.PetAttri1))
			{
				TempPetClass classPet = new TempPetClass (MAttriData.PetAttri1, MAttriData.AttriLevel1);
				for (int i = 0; i < classPet.MySkillList.Count; i++)
				{
					this.MySkillList.Add (classPet.MySkillList [i]);
				}
			}
		}
		#endregion

		#region 怪物不同属性处理
		public void SetAttribute(FLAttribute attri, float hpScale, float phyAttackScale, float magAttackScale, HeroType heroType)
		{
			// Strength, agility and luck are scaled by phyAttackScale, spirit and intelligence (the
			// magic main attributes) by magAttackScale. Only stamina uses hpScale.
			this.flAttribute.SetAttriValue (FLAttri.Strength, attri.Strength * phyAttackScale);
			this.flAttribute.SetAttriValue (FLAttri.Agility, attri.Agility * phyAttackScale);
			this.flAttribute.SetAttriValue (FLAttri.Spirit, attri.Spirit * magAttackScale);
			this.flAttribute.SetAttriValue (FLAttri.Intelligence, attri.Intelligence * magAttackScale);
			this.flAttribute.SetAttriValue (FLAttri.Luck, attri.Luck * phyAttackScale);

			this.flAttribute.SetAttriValue (FLAttri.Stamina, attri.Stamina * hpScale);

			// Assigned last because SLAttribute reads both the new first-level values and the
			// HeroType, and so does the DamageType choice.
			this.HeroType = heroType;
		}

		public MonsterInfo GetCopy()
		{
			// MemberwiseClone is shallow: the copy shares the genius, jewel and pet lists and the
			// drop chance dictionary with this instance. The monster skills are copied, so SetLevel
			// on the copy leaves the original's skills alone.
			MonsterInfo copy = (MonsterInfo)(this.MemberwiseClone ());
			// Entries that are not MonsterSkillInfo, such as the pet skills, are kept as the same
			// references in the copy.
			copy.mSkillList = this.mSkillList.ConvertAll (s => s is MonsterSkillInfo ? (s as MonsterSkillInfo).GetCopy () : s);
			return copy;
		}

		/// <summary>
		/// An id of 0 means no skill. Any other id must be a key in MSkillDic, or the dictionary
		/// indexer throws; a copy is stored so that per-monster leveling does not change the
		/// template.
		/// </summary>
		public void AddMSkill(int id)
		{
			if (id != 0)
			{
				this.mSkillList.Add (Singleton<MonsterSkillManager>.Instance.MSkillDic [id].GetCopy ());
			}
		}
		#endregion
		#region 怪物升级特有
		/// <summary>
		/// The stored level drives RoleLevel, FinalExp and FinalGold. It is also pushed into every
		/// MonsterSkillInfo; other skill types keep their level.
		/// </summary>
		public void SetLevel(int level)
		{
			this.MonsterLevel = level;
			foreach (var item in this.mSkillList)
			{
				if (item is MonsterSkillInfo)
				{
                    (item as MonsterSkillInfo).SetLevel(level);
				}
			}
		}
		#endregion

		#region 怪物掉落装备
		/// <summary>
		/// Whole-number multipliers applied to experience and gold in OnKilled; both default to 1.
		/// </summary>
		public int ExpRatio = 1;
		public int GoldRatio = 1;

		/// <summary>
		/// Takes the gold ratio first and the experience ratio second.
		/// </summary>
		public void SetRatio(int gRatio, int expRatio)
		{
			this.GoldRatio = gRatio;
			this.ExpRatio = expRatio;
		}
		public void SetModelName(string name)
		{
			this.ModelName = name;
		}
		//根据颜色返回一个掉落装备
		public EquipInfo TryGetDropEquip(EquipColor color)
		{
			//默认附加掉落装备率
			float addEquipDrop = 0.0f;
			// The pet bonus scales the base rate rather than adding to it.
			addEquipDrop += Singleton<PetManager>.Instance.AddEquipDrop;

			EquipInfo equipInfo = null;
			//掉落装备
			float rate = this.EquipDropChance [color];
			// t is uniform over 1 to 10000. For example, rate 0.05 with a 0.2 bonus gives
			// (int)(0.05 * 1.2 * 10000) = 600, so a drop happens when t is at most 600, a 6%
			// chance. A rate of 0 never drops and a rate of 1 or more always drops.
			int t = UnityEngine.Random.Range (1, 10001);
			if (t <= (int)(rate * (1 + addEquipDrop) * 10000))
			{
				// Picks uniformly from the current stage's drop list and gives the copy this
				// color's attributes.
				int index = UnityEngine.Random.Range (0, Singleton<StageManager>.Instance.CurDropList.Count);
				equipInfo = Singleton<StageManager>.Instance.CurDropList [index].GetCopy ();
				equipInfo.CreateColorAttribute (color);
			}
			return equipInfo;
		}
		//怪物死亡，返回装备（给创建者处理装备掉落）
		public EquipInfo OnKilled()
		{
			EquipInfo ret = null;
			// Rolls each color in the dictionary's enumeration order and stops at the first
			// success, so at most one item drops per kill, and it goes straight into the current
			// hero's bag.
			foreach (var key in this.EquipDropChance.Keys)
			{
				ret = TryGetDropEquip (key);
				if (ret != null)
				{
					User.Me.CurHero.AddNewEquipToBag (ret);
					break;
				}
			}
			//怪物掉落经验
			//加成相关
			User.Me.CurHero.AddExp((int)((int)this.FinalExp *  ExpRatio * (1f + BonusManager.BonusDic[BonusEnum.ExtraExp])));
			// Gold uses the same pattern: FinalGold times GoldRatio times one plus the ExtraGold
			// bonus.
			User.Me.CurHero.Gold = User.Me.CurHero.Gold + (int)this.FinalGold * GoldRatio * (1f + BonusManager.BonusDic[BonusEnum.ExtraGold]);
			//非boss信息推送挑战
			if (!this.IsBoss)
			{
				// Only kills of non-boss monsters raise this stage event.
				Singleton<MessageManager>.Instance.CastEvent ("Stage", "NormalMonsterKill");
			}
			return ret;
		}
		//设置随机模型名称
		public void SetRandomModelName(int index1, int index2)
		{
			//随机拿一个材质
			int i;
			// Range(0, 100) returns an integer from 0 to 99, so index1 and index2 are each chosen
			// in 50 of the 100 cases.
			if (UnityEngine.Random.Range (0, 100) >= 50)
			{
				i = index1;
			}
			else
			{
				i = index2;
			}
			// The same index selects both groups, and FightMode, which depends on ShootRange,
			// decides which group supplies the model.
			string[] mGroup = Singleton<MonsterManager>.Instance.MeleeGroup [i];
			string[] sGroup = Singleton<MonsterManager>.Instance.ShootGroup [i];
			//随机拿一个模型
			if (this.FightMode == RoleFightMode.Melee)
			{
				int t1 = UnityEngine.Random.Range (0, mGroup.Length);
				this.ModelName = mGroup [t1];
			}
			else
			{
				int t2 = UnityEngine.Random.Range (0, sGroup.Length);
				this.ModelName = sGroup [t2];
			}
		}
		//设置随机的Scale
		public void SetRandomScale()
		{
			// Gives a random size factor between 0.85 and 1.15.
			scaleValue = UnityEngine.Random.Range (0.85f, 1.15f);
		}

		//设置Boss的Scale
		public void SetBossScale()
		{
			// Only the listed model names get 1.8; any other name keeps its current scale, which
			// the float overload can set directly.
			switch (ModelName)
			{
			case "Monster_1_1":
				{
					scaleValue = 1.8f;
					break;
				}
			case "Monster_1_2":
				{
					scaleValue = 1.8f;
					break;
				}
			case "Monster_1_3":
				{
					scaleValue = 1.8f;
					break;
				}
			case "Monster_2_1":
				{
					scaleValue = 1.8f;
					break;
				}
			case "Monster_2_2":
				{
					scaleValue = 1.8f;
					break;
				}
			case "Monster_2_3":
				{
					scaleValue = 1.8f;
					break;
				}
			case "Monster_3_1":
				{
					scaleValue = 1.8f;
					break;
				}
			case "Monster_3_2":
				{
					scaleValue = 1.8f;
					break;
				}
			case "Monster_4_1":
				{
					scaleValue = 1.8f;
					break;
				}
			case "Monster_4_2":
				{
					scaleValue = 1.8f;
					break;
				}
			case "Monster_5_1":
				{
					scaleValue = 1.8f;
					break;
				}
			case "Monster_5_2":
				{
					scaleValue = 1.8f;
					break;
				}
			case "Monster_6_1":
				{
					scaleValue = 1.8f;
					break;
				}
			case "Monster_6_2":
				{
					scaleValue = 1.8f;
					break;
				}
			case "Monster_7_1":
				{
					scaleValue = 1.8f;
					break;
				}
			case "Monster_7_2":
				{
					scaleValue = 1.8f;
					break;
				}
			}
		}

		/// <summary>
		/// Sets the scale directly, whatever the model name is.
		/// </summary>
		public void SetBossScale(float scale)
		{
			scaleValue = scale;
		}
		#endregion
	}
}
