/*
 * A non-generic set contract built on ICollection. It offers single and bulk add and remove from
 * any IEnumerable, plus emptiness and mutability flags.
 */
namespace Org.BouncyCastle.Utilities.Collections
{
    public interface ISet : System.Collections.ICollection, System.Collections.IEnumerable
    {
        void Add(object o);
        /// <summary>
        /// AddAll and RemoveAll take any IEnumerable, so arrays, lists or other sets can be passed.
        /// </summary>
        void AddAll(System.Collections.IEnumerable e);
        void Clear();
        bool Contains(object o);
        bool IsEmpty { get; }
        bool IsFixedSize { get; }
        bool IsReadOnly { get; }
        void Remove(object o);
        void RemoveAll(System.Collections.IEnumerable e);
    }
}
