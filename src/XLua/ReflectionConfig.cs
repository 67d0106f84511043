/*
 * A configuration contract naming the types xLua should reach through reflection.
 */
using System;
using System.Collections.Generic;
namespace XLua
{
    public interface ReflectionConfig
    {
        List<Type> ReflectionUse { get; }
    }
}
