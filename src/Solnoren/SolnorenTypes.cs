/*
 * Small enums numbered from 0; in both YES/NO enums YES is 0, so an unset value of either type
 * reads as YES.
 */
namespace Solnoren
{
    public enum COPYFILE_TYPE
    {
        YES,
        NO
    }

    public enum CREATEROBOT_TYPE
    {
        YES,
        NO
    }

    public enum DirectionD
    {
        None,
        Left,
        Right,
        Up,
        Down
    }

    internal enum LandFormEnum
    {
        Block,
        Flatground,
        Mountain
    }

    public enum NameNation
    {
        CHINA,
        JAPAN,
        KOREA
    }
}
