// Stand-in for the Unity engine's player loop: Time, coroutines and their yield instructions, Invoke timers, deferred Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time, s_FixedTime, s_UnscaledTime;
        internal static float s_DeltaTime;
        internal const float MaximumDeltaTime = 1f / 3f;
        internal static bool s_InFixed;
        internal static int s_FrameCount;
        internal static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        private static float s_TimeScale = 1f;
        private static float s_FixedDeltaTime = 0.02f;

        public static float time { get { return (float)(s_InFixed ? s_FixedTime : s_Time); } }
        public static float deltaTime { get { return s_InFixed ? s_FixedDeltaTime : s_DeltaTime; } }
        public static float fixedDeltaTime { get { return s_FixedDeltaTime; } set { s_FixedDeltaTime = Math.Max(value, 0.0001f); } }
        public static int frameCount { get { return s_FrameCount; } }
        public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = Math.Max(0f, value); } }
        /// <summary>Wall-clock seconds in a real-time run; the loop's unscaled time in stepped runs (tests), so they stay deterministic.</summary>
        public static float realtimeSinceStartup
        {
            get { return EngineLoop.RealTime ? (float)s_Clock.Elapsed.TotalSeconds : (float)s_UnscaledTime; }
        }

        internal static void Reset()
        {
            s_Time = s_FixedTime = s_UnscaledTime = 0;
            s_DeltaTime = 0f;
            s_FrameCount = 0;
            s_TimeScale = 1f;
            s_FixedDeltaTime = 0.02f;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { None, Frame, Seconds, Fixed, EndOfFrame, Coroutine }

        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal readonly string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();
        internal Wait m_Wait;
        internal int m_ResumeFrame;
        internal double m_ResumeTime;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_MethodName = methodName;
            m_Stack.Push(routine);
        }

        internal void Stop()
        {
            if (m_Done) return;
            m_Done = true;
            m_Wait = Wait.None;
            m_Owner.m_Coroutines.Remove(this);
            EngineLoop.s_Coroutines.Remove(this);
        }
    }

    /// <summary>
    /// The engine's frame loop, driven by a host (the Player, tests). Step() runs one frame: pending Start,
    /// FixedUpdate (as many fixed steps as fit) with WaitForFixedUpdate, Update, Invoke timers, coroutines
    /// waiting on a frame or WaitForSeconds, LateUpdate, WaitForEndOfFrame, then deferred Destroy.
    /// A message or coroutine that throws is logged with Debug.LogException and the loop goes on.
    /// </summary>
    public static class EngineLoop
    {
        private sealed class InvokeEntry
        {
            public MonoBehaviour Target;
            public string Method;
            public double Due;
            public float Rate;
        }

        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        private static readonly List<Object> s_Destroys = new List<Object>();
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        private static bool s_InEndOfFrame;
        internal static bool s_QuitRequested;

        /// <summary>Seconds a frame lasts in Step() and Run(); default 1/30.</summary>
        public static float FrameTime = 1f / 30f;
        /// <summary>Time.realtimeSinceStartup follows the wall clock when true (RunRealTime sets it).</summary>
        public static bool RealTime;
        /// <summary>True once Application.Quit was called.</summary>
        public static bool QuitRequested { get { return s_QuitRequested; } }

        /// <summary>Runs one frame of FrameTime seconds.</summary>
        public static void Step() { Step(FrameTime); }

        /// <summary>Runs one frame lasting deltaTime seconds (scaled by Time.timeScale).</summary>
        public static void Step(float deltaTime)
        {
            Time.s_FrameCount++;
            Time.s_DeltaTime = Math.Min(deltaTime, Time.MaximumDeltaTime) * Time.timeScale;
            Time.s_UnscaledTime += deltaTime;
            Time.s_Time += Time.s_DeltaTime;

            RunStarts();
            while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-6)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_InFixed = true;
                try
                {
                    Broadcast("FixedUpdate");
                    Resume(c => c.m_Wait == Coroutine.Wait.Fixed);
                }
                finally
                {
                    Time.s_InFixed = false;
                }
            }
            Broadcast("Update");
            RunInvokes();
            Resume(c => (c.m_Wait == Coroutine.Wait.Frame || (c.m_Wait == Coroutine.Wait.Seconds && Time.s_Time >= c.m_ResumeTime)) && c.m_ResumeFrame <= Time.s_FrameCount);
            Broadcast("LateUpdate");
            s_InEndOfFrame = true;
            try
            {
                Resume(c => c.m_Wait == Coroutine.Wait.EndOfFrame && c.m_ResumeFrame <= Time.s_FrameCount);
            }
            finally
            {
                s_InEndOfFrame = false;
            }
            RunDestroys();
        }

        /// <summary>Runs frames of FrameTime seconds until the count is reached or Application.Quit is called; returns the frames run.</summary>
        public static int Run(int frames)
        {
            int n = 0;
            while (n < frames && !s_QuitRequested)
            {
                Step();
                n++;
            }
            return n;
        }

        /// <summary>As Run, paced by the wall clock at Application.targetFrameRate (30 when unset), each frame lasting the time it really took.</summary>
        public static int RunRealTime(int frames)
        {
            RealTime = true;
            Stopwatch sw = Stopwatch.StartNew();
            double last = 0;
            int n = 0;
            while (n < frames && !s_QuitRequested)
            {
                double frame = 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);
                double wait = last + frame - sw.Elapsed.TotalSeconds;
                if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
                double now = sw.Elapsed.TotalSeconds;
                Step((float)(n == 0 ? frame : now - last));
                last = now;
                n++;
            }
            return n;
        }

        /// <summary>Ends the run as the engine does on quit: OnApplicationQuit, then every object destroyed, PlayerPrefs saved.</summary>
        public static void Shutdown()
        {
            Broadcast("OnApplicationQuit", null);
            DestroyAll();
            PlayerPrefs.Save();
        }

        /// <summary>Destroys every object and clears timers, coroutines, Time and the quit flag (a fresh engine for the next test).</summary>
        public static void Reset()
        {
            DestroyAll();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            s_QuitRequested = false;
            RealTime = false;
            Time.Reset();
        }

        private static void DestroyAll()
        {
            foreach (GameObject go in GameObject.s_All.ToArray())
            {
                if (go.transform.parent == null) go.DestroyNow();
            }
        }

        internal static void Register(MonoBehaviour mb) { s_Behaviours.Add(mb); }

        private static void RunStarts()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                List<MonoBehaviour> pending = s_Behaviours.FindAll(mb => !mb.m_Started && mb.m_Awoken && mb.isActiveAndEnabled);
                if (pending.Count == 0) return;
                foreach (MonoBehaviour mb in pending)
                {
                    if (mb.m_Started || !mb.isActiveAndEnabled) continue;
                    mb.m_Started = true;
                    object r = Call(mb, "Start");
                    IEnumerator routine = r as IEnumerator;
                    if (routine != null && mb.isActiveAndEnabled) mb.StartCoroutine(routine);
                }
            }
        }

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Started && mb.isActiveAndEnabled) Call(mb, message);
            }
        }

        private static void Broadcast(string message, object arg)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.isActiveAndEnabled) mb.CallMessage(message, arg);
            }
        }

        /// <summary>Calls an engine message without arguments if the behaviour declares it; logs what it throws.</summary>
        internal static object Call(MonoBehaviour mb, string message)
        {
            MethodInfo m = FindMethod(mb.GetType(), message, null);
            if (m == null) return null;
            try
            {
                return m.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException, mb);
                return null;
            }
        }

        /// <summary>A method of the behaviour's class (any access, inherited too) taking no argument or the one given (preferred).</summary>
        internal static MethodInfo FindMethod(Type type, string name, object arg)
        {
            string key = arg == null ? name : name + "|" + arg.GetType().FullName;
            Dictionary<string, MethodInfo> cache;
            MethodInfo found;
            lock (s_Methods)
            {
                if (!s_Methods.TryGetValue(type, out cache)) s_Methods[type] = cache = new Dictionary<string, MethodInfo>();
                if (cache.TryGetValue(key, out found)) return found;
            }
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 || (ps.Length == 1 && arg != null && ps[0].ParameterType.IsInstanceOfType(arg)))
                    {
                        if (found == null || ps.Length == 1) found = m;
                    }
                }
            }
            lock (s_Methods)
            {
                cache[key] = found;
            }
            return found;
        }

        internal static void RunCoroutine(Coroutine c)
        {
            while (!c.m_Done)
            {
                IEnumerator top = c.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, c.m_Owner);
                    Finish(c);
                    return;
                }
                if (c.m_Done) return;
                if (!moved)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count == 0)
                    {
                        Finish(c);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                IEnumerator nested = y as IEnumerator;
                if (nested != null)
                {
                    c.m_Stack.Push(nested);
                    continue;
                }
                c.m_ResumeFrame = Time.s_FrameCount + 1;
                Coroutine other = y as Coroutine;
                WaitForSeconds ws = y as WaitForSeconds;
                if (other != null && !other.m_Done)
                {
                    c.m_Wait = Coroutine.Wait.Coroutine;
                    other.m_Waiters.Add(c);
                }
                else if (ws != null)
                {
                    c.m_Wait = Coroutine.Wait.Seconds;
                    c.m_ResumeTime = Time.s_Time + ws.m_Seconds;
                }
                else if (y is WaitForFixedUpdate)
                {
                    c.m_Wait = Coroutine.Wait.Fixed;
                }
                else if (y is WaitForEndOfFrame)
                {
                    c.m_Wait = Coroutine.Wait.EndOfFrame;
                    if (!s_InEndOfFrame) c.m_ResumeFrame = Time.s_FrameCount;
                }
                else
                {
                    // Any other yielded value, an AsyncOperation included, resumes the coroutine
                    // on the next frame in this stub, unlike Unity, where yielding an
                    // AsyncOperation waits until the operation has finished.
                    c.m_Wait = Coroutine.Wait.Frame;
                }
                if (!s_Coroutines.Contains(c)) s_Coroutines.Add(c);
                return;
            }
        }

        private static void Finish(Coroutine c)
        {
            c.Stop();
            foreach (Coroutine w in c.m_Waiters.ToArray())
            {
                if (!w.m_Done && w.m_Wait == Coroutine.Wait.Coroutine)
                {
                    w.m_Wait = Coroutine.Wait.None;
                    RunCoroutine(w);
                }
            }
            c.m_Waiters.Clear();
        }

        private static void Resume(Predicate<Coroutine> ready)
        {
            foreach (Coroutine c in s_Coroutines.FindAll(ready))
            {
                if (c.m_Done || !ready(c)) continue;
                c.m_Wait = Coroutine.Wait.None;
                RunCoroutine(c);
            }
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate)
        {
            if (rate == 0f) throw new UnityException("InvokeRepeating: repeat rate must be greater than 0");
            s_Invokes.Add(new InvokeEntry { Target = mb, Method = method, Due = Time.s_Time + time, Rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            s_Invokes.RemoveAll(e => e.Target == (object)mb && (method == null || e.Method == method));
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.FindAll(x => x.Due <= Time.s_Time))
            {
                while (s_Invokes.Contains(e) && e.Due <= Time.s_Time)
                {
                    if (e.Rate < 0f) s_Invokes.Remove(e);
                    else e.Due += e.Rate;
                    if (e.Target.m_Destroyed)
                    {
                        s_Invokes.Remove(e);
                        break;
                    }
                    MethodInfo m = FindMethod(e.Target.GetType(), e.Method, null);
                    if (m == null)
                    {
                        Debug.LogError("Trying to Invoke method: " + e.Target.GetType().Name + "." + e.Method + " couldn't be called.");
                        continue;
                    }
                    try
                    {
                        m.Invoke(e.Target, null);
                    }
                    catch (TargetInvocationException ex)
                    {
                        Debug.LogException(ex.InnerException, e.Target);
                    }
                }
            }
        }

        internal static void ScheduleDestroy(Object obj)
        {
            if (!s_Destroys.Exists(x => ReferenceEquals(x, obj))) s_Destroys.Add(obj);
        }

        private static void RunDestroys()
        {
            Object[] batch = s_Destroys.ToArray();
            s_Destroys.Clear();
            foreach (Object o in batch)
            {
                try
                {
                    Object.DestroyImmediate(o);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
            s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
        }
    }
}
