/// <summary>
/// A value type with hotfix signatures of its own (__Gen_Hotfix_Delegate5 and 6), which take it by
/// value as p0 instead of object.
/// </summary>
public struct StructTest
{
}
