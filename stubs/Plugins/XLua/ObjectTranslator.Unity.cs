// Stand-in for XLua's generated value-type pushers of ObjectTranslator: engine structs go to Lua as C# objects.
using System;

namespace XLua
{
    public partial class ObjectTranslator
    {
        public void PushUnityEngineVector2(IntPtr L, UnityEngine.Vector2 v)
        {
            PushAny(L, v);
        }

        public void PushUnityEngineVector3(IntPtr L, UnityEngine.Vector3 v)
        {
            PushAny(L, v);
        }

        public void PushUnityEngineColor(IntPtr L, UnityEngine.Color c)
        {
            PushAny(L, c);
        }

        public void PushUnityEngineBounds(IntPtr L, UnityEngine.Bounds b)
        {
            PushAny(L, b);
        }
    }
}
