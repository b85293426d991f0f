/*
 * Declares extra delegate signatures for xLua's hotfix mechanism. The HotfixDelegate attribute
 * puts each one among the delegates xLua's code generator can use when it binds a Lua function to
 * a patched C# method of the same shape.
 */
namespace XLua
{
    /// <summary>
    /// Hotfix signatures the other generated files leave out, read off the hooks that use them. As
    /// there, p0 is the patched instance except for static methods, reference types go as object,
    /// and the names sort as text.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate658(BgAnalysis.PlayerResourcesAnalysis p0, int p1, int p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate659(int p0, BgAnalysis.PlayerResourcesAnalysis p1, int p2, int p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate660(int p0, object p1, int p2, int p3, int p4);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate661(BgAnalysis.PlayerAttributeAnalysis p0, object p1);
    /// <summary>
    /// This delegate and the next three share a leading TagEnum and int. Each different third
    /// parameter type, or the added bool, needs its own delegate, because a signature must match
    /// exactly.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate662(TagEnum p0, int p1, TagEnum p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate663(TagEnum p0, int p1, BgAnalysis.ChangeReason p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate664(TagEnum p0, int p1, BgAnalysis.GETRESON p2);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate665(TagEnum p0, int p1, BgAnalysis.ChangeReason p2, bool p3);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate666(int p0, int p1, object p2, object p3, int p4);
    /// <summary>
    /// Nine parameters, all reference types and so all passed as object.
    /// </summary>
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate667(object p0, object p1, object p2, object p3, object p4, object p5, object p6, object p7, object p8);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate682(object p0, object p1, EventConfig.SuggestedType p2);
    [HotfixDelegate]
    public delegate UILabel __Gen_Hotfix_Delegate692(object p0);
    /// <summary>
    /// The return type keeps its value type, a KeyValuePair of TagEnum and int, instead of going as
    /// object.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.Generic.KeyValuePair<TagEnum, int> __Gen_Hotfix_Delegate70(object p0);
    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate71(object p0);
    [HotfixDelegate]
    public delegate int __Gen_Hotfix_Delegate721(double p0, bool p1);
    [HotfixDelegate]
    public delegate void __Gen_Hotfix_Delegate722(BXmlNode p0);
    [HotfixDelegate]
    public delegate double __Gen_Hotfix_Delegate73(object p0);
    /// <summary>
    /// Returns an IEnumerator, the shape of a coroutine method that takes one bool besides its
    /// instance.
    /// </summary>
    [HotfixDelegate]
    public delegate System.Collections.IEnumerator __Gen_Hotfix_Delegate763(object p0, bool p1);
    [HotfixDelegate]
    public delegate TagEnum __Gen_Hotfix_Delegate79(object p0);
    [HotfixDelegate]
    public delegate string __Gen_Hotfix_Delegate80(object p0, object p1);
}
