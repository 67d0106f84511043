/*
 * Spawn and despawn hooks for pooled components; PoolablePrefabData keeps them beside their
 * GameObject.
 */
namespace com.alriro.lib.core
{
	public interface IPoolableComponent 
	{
		void Spawned();
		void Despawned();
	}
}
