/// <summary>
/// The object that TestOutDelegate passes to Lua as its first argument.
/// </summary>
public class HotfixCalc
{
}
