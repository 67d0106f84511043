/*
 * A serializable saved refine level and rank for one position string.
 */
using System;

namespace IxdeZo.Data
{
	[Serializable]
	public class RefineAttriSaveData
	{
		public string Position;
		public int CurrentLevel;
		public int CurrentRank;

		public RefineAttriSaveData()
		{
		}
	}
}
