/*
 * Declares three delegate types that xLua adapts so C# can invoke Lua functions.
 */
using System;

namespace XLuaTest
{
    [XLua.CSharpCallLua]
	public delegate void ArrayAccess(System.Array arr);
    [XLua.CSharpCallLua]
	public delegate MyStruct CustomValueTypeParam(MyStruct p);
    [XLua.CSharpCallLua]
	public delegate decimal DecimalParam(decimal p);
}
