/*
 * Generic wrappers over Enum: they list all values of T, or parse a name into T, throwing on
 * unknown names.
 */
using System.Collections.Generic;
using System;
using XLua;

public class Enums
{
    public static IEnumerable<T> GetValues<T>()
    {
        return (T[])Enum.GetValues(typeof(T));
    }

    /// <summary>
    /// 字符串转换为枚举
    /// </summary>
    /// <param name="str"></param>
    public static T Str2Enum<T>(string str)
    {
        return (T)Enum.Parse(typeof(T), str);
    }
}
