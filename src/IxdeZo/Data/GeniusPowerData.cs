/*
 * Serializable config row linking a quality level to its value.
 */
namespace IxdeZo.Data
{
	using System;

	[Serializable]
	public class GeniusPowerData
	{
		public int QualityLevel;
		public int Value;
	}
}
