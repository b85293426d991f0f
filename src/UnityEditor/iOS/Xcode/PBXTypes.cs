/*
 * Two Xcode project enums with explicit values, PBXSourceTree 0 to 5 and the internal PBXFileType
 * 0 to 4, so reordering members won't change their numbers.
 */
namespace UnityEditor.iOS.Xcode
{
    public enum PBXSourceTree
    {
        Absolute = 0,
        Source = 1,
        Group = 2,
        Build = 3,
        Developer = 4,
        Sdk = 5,
    }
}

namespace UnityEditor.iOS.Xcode.PBX
{
    internal enum PBXFileType
    {
        NotBuildable = 0,
        Framework = 1,
        Source = 2,
        Resource = 3,
        CopyFile = 4,
    }
}
