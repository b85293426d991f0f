/*
 * Delegate marked CSharpCallLua, returning int, with an out double and a ref string.
 */
using XLua;

[CSharpCallLua]
public delegate int TestOutDelegate(HotfixCalc calc, int a, out double b, ref string c);
