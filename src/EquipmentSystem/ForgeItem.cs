/*
 * One forge cost entry: item kind, tag, level and amount.
 */
using XLua;

namespace EquipmentSystem
{
    [LuaCallCSharp]
    public class ForgeItem
    {
        public TagEnum type;
        public int level;
        public TagEnum tag;
        public int amount;
    }
}
