/*
 * A serializable refine record that pairs an equipment position string and level limit with one
 * float per combat attribute, CriticalRate included.
 */
using System;
using UnityEngine;

namespace IxdeZo.Data
{
	//强化系统数据
	[Serializable]
	public class RefineAttriData
	{
		public string Position;
		public int LimitLevel;
		
		public float HP;
		public float PhyAttack;
		public float MagAttack;
		public float Critical;
		public float CriticalRate;
		public float Armour;
		public float MagicRes;
		public float Dodge;
		public float Hit;
		public float Tenacity;
		public float Arp;
		public float Mgp;	

		public RefineAttriData()
		{
		}
	}
}
