/*
 * Configuration contract listing the types for xLua GC optimization, plus extra property names for
 * each type.
 */
using System;
using System.Collections.Generic;
namespace XLua
{
    public interface GCOptimizeConfig
    {
        List<Type> TypeList { get; }
        Dictionary<Type, List<string>> AdditionalProperties { get; }
    }
}
