/*
 * Contract for objects that can be disposed and can report whether they already are.
 */
namespace com.alriro.lib.core
{
	public interface IDisposableObj
	{
		bool IsDisposed{get;}

		void Dispose();
	}
}
