// Stand-in for UnityEngine's serialization attribute. Views set fields by name (see View), so it
// only marks a field as one that a view may set.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
}
