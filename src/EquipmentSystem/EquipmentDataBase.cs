/*
 * Holds one base attribute row read from an equipmentData XML node.
 */
namespace EquipmentSystem
{
    public class EquipmentDataBase
    {
        public TagEnum type;
        public string findTag;
        public string name;
        public int baseValue;
        public string icon;
        public int nameID;
    }
}
