/*
 * Serializable config row: fragments needed for each level and quality.
 */
namespace IxdeZo.Data
{
	using System;

	[Serializable]
	public class GeniusUpgradeData
	{
		public int Level;
		public int Quality;
		public int FragNeed;
	}
}
