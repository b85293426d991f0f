/*
 * Holds no state; its only member is a constructor hidden from Lua bindings.
 */
using XLua;
using System.Runtime.CompilerServices;
public class SummonArmyMarkerHelperConfig {
	[XLua.BlackList]
	public SummonArmyMarkerHelperConfig() {
	}
}
