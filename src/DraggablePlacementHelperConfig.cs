/*
 * Holds no settings; its constructor takes nothing and stores nothing.
 */
using XLua;

[LuaCallCSharp]
public class DraggablePlacementHelperConfig {
    public DraggablePlacementHelperConfig() {
    }
}
