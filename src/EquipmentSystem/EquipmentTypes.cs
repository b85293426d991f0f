/*
 * Equipment slots plus screen, tab and research states; every enum except EquipmentType numbers
 * from 0 in declaration order.
 */
namespace EquipmentSystem
{
    public enum EquipmentType
    {
        /// <summary>
        /// -1 lies outside the slot values 0 to 5, so All can't be confused with a real slot.
        /// </summary>
        All = -1,
        weapon = 0,
        helmet = 1,
        armor = 2,
        gloves = 3,
        boots = 4,
        accessory = 5,
    }

    public enum EvoluteType
    {
        forge,
        equipment
    }

    public enum ResearchState
    {
        Idle,
        Studying
    }

    public enum StatusType
    {
        Idle,
        Studying,
        Reach,
        Lock
    }

    public enum TabType
    {
        none,
        Tab_Technology,
        Tab_Make,
        Tab_Upgrade
    }

    public enum TreeType
    {
        Tree,
        List
    }
}
