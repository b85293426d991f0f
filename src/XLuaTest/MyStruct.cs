namespace XLuaTest
{
    /// <summary>
    /// A user value type that CustomValueTypeParam passes to Lua and back.
    /// </summary>
    public struct MyStruct
    {
    }
}
