/*
 * Serializable pair of a genius ID and a count, set through either constructor.
 */
namespace IxdeZo.Data
{
	using System;

	[Serializable]
	public class ChestGenuisInfo
	{
		public int GeniusID;
		public int Num;
		public ChestGenuisInfo(int id, int num)
		{
			this.GeniusID = id;
			this.Num = num;
		}

		public ChestGenuisInfo()
		{
		}
	}
}
