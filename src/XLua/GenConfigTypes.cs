/*
 * XLua generation settings: interfaces listing types for generation, GC optimizing, reflection and
 * a blacklist, plus generation and hotfix flags and two delegates that check or cast a value at an
 * index.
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

    public interface GenConfig
    {
        List<Type> LuaCallCSharp { get; }

        List<Type> CSharpCallLua { get; }

        List<List<string>> BlackList { get; }
    }

    /// <summary>
    /// No and Stateless are each 0, so each is the default value of its enum.
    /// </summary>
    public enum GenFlag
    {
        No = 0,
        GCOptimize = 1,
    }

    public enum HotfixFlag
    {
        Stateless = 0,
        Stateful = 1,
    }

    public delegate object ObjectCast(IntPtr L, int idx, object target);

    public delegate bool ObjectCheck(IntPtr L, int idx);

    public interface ReflectionConfig
    {
        List<Type> ReflectionUse { get; }
    }
}
