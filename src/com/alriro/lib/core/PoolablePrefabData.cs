using UnityEngine;

namespace com.alriro.lib.core
{
	//grab all the data you need about a prefab for a pool in one compact struct
	public struct PoolablePrefabData 
	{
		public GameObject GO;
		/// <summary>
		/// Copying this struct shares the same array reference, not a copy.
		/// </summary>
		public IPoolableComponent[] PoolableComponents;
	}
}
