// Stand-in for XLua's configuration attributes: markers that XLua's code generator and hotfix injector read.
using System;

namespace XLua
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HotfixAttribute : Attribute
    {
        public bool inject = true;

        public HotfixAttribute()
        {
        }

        public HotfixAttribute(HotfixFlag flag)
        {
        }

        public HotfixAttribute(object target, bool stateful, bool inject)
        {
            this.inject = inject;
        }
    }

    [AttributeUsage(AttributeTargets.Delegate)]
    public class HotfixDelegateAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class LuaCallCSharpAttribute : Attribute
    {
        public LuaCallCSharpAttribute()
        {
        }

        public LuaCallCSharpAttribute(GenFlag flag)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class CSharpCallLuaAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class BlackListAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class DoNotGenAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class GenCodeIgnoreAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a method for the hotfix injector; the number is the injection order (-1: default).
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class LuaHotfixAttribute : Attribute
    {
        public LuaHotfixAttribute(int order)
        {
        }
    }
}
