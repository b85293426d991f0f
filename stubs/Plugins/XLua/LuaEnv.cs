// Stand-in for XLua's LuaEnv: one Lua 5.4 state (KeraLua) with the CS namespace, xlua.hotfix and the error handler.
using System;
using System.Collections.Generic;
using System.Text;
using KLua = KeraLua.Lua;

namespace XLua
{
    public class LuaException : Exception
    {
        public LuaException(string message) : base(message)
        {
        }
    }

    public class LuaEnv : IDisposable
    {
        public IntPtr L;
        public readonly object luaEnvLock = new object();
        public ObjectTranslator translator;
        internal int errorFuncRef;
        private KLua state;
        private readonly Queue<int> releasedRefs = new Queue<int>();

        public LuaEnv()
        {
            state = new KLua();
            state.Encoding = Encoding.UTF8;
            L = state.Handle;
            translator = new ObjectTranslator(this);
            errorFuncRef = translator.OpenLibs(L);
        }

        /// <summary>
        /// Runs a chunk and returns its results, or null when it returns none.
        /// </summary>
        public object[] DoString(string chunk, string chunkName = "chunk")
        {
            lock (luaEnvLock)
            {
                int oldTop = state.GetTop();
                int errFunc = LuaDLL.Lua.load_error_func(L, errorFuncRef);
                if (state.LoadString(chunk, chunkName) != KeraLua.LuaStatus.OK
                    || state.PCall(0, -1, errFunc) != KeraLua.LuaStatus.OK)
                {
                    ThrowExceptionFromError(oldTop);
                }
                int top = state.GetTop();
                object[] results = top > errFunc ? new object[top - errFunc] : null;
                for (int i = errFunc + 1; i <= top; i++)
                {
                    results[i - errFunc - 1] = translator.GetObject(L, i, typeof(object));
                }
                state.SetTop(oldTop);
                return results;
            }
        }

        /// <summary>
        /// Takes the error value from the top of the stack, resets the stack to oldTop and throws:
        /// a C# exception raised inside Lua is thrown again as it is.
        /// </summary>
        public void ThrowExceptionFromError(int oldTop)
        {
            object err = translator.GetObject(L, -1, typeof(object));
            state.SetTop(oldTop);
            Exception e = err as Exception;
            if (e != null)
            {
                throw e;
            }
            throw new LuaException(err == null ? "unknown Lua error" : err.ToString());
        }

        internal void ReleaseLater(int reference)
        {
            lock (releasedRefs)
            {
                releasedRefs.Enqueue(reference);
            }
        }

        internal void ReleaseRefs()
        {
            lock (releasedRefs)
            {
                while (releasedRefs.Count > 0 && state != null)
                {
                    state.Unref(KeraLua.LuaRegistry.Index, releasedRefs.Dequeue());
                }
            }
        }

        public void Dispose()
        {
            lock (luaEnvLock)
            {
                if (state != null)
                {
                    state.Close();
                    state = null;
                    translator.Close();
                    L = IntPtr.Zero;
                }
            }
        }
    }
}
