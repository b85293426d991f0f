// Stand-in for HOTween (Holoville.HOTween): tweens and sequences that move fields and properties with Time on the engine's frames and fire their callbacks.
using System;
using System.Collections.Generic;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
    public static class HOTween
    {
        private static readonly List<TweenComponent> s_tweens = new List<TweenComponent>();
        private static HOTweenDriver s_driver;

        public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
        {
            Tweener tweener = new Tweener(p_target, p_duration, p_parms);
            tweener.Play();
            return tweener;
        }

        public static int Kill()
        {
            int count = s_tweens.Count;
            foreach (TweenComponent tween in s_tweens.ToArray())
            {
                tween.Kill();
            }
            return count;
        }

        /// <summary>
        /// Kills the tweens of p_target, those inside sequences too.
        /// </summary>
        public static int Kill(object p_target)
        {
            int count = 0;
            foreach (TweenComponent tween in s_tweens.ToArray())
            {
                count += tween.KillTarget(p_target);
            }
            return count;
        }

        internal static void Add(TweenComponent tween)
        {
            if (!s_tweens.Contains(tween))
            {
                s_tweens.Add(tween);
            }
            if (s_driver == null)
            {
                GameObject go = new GameObject("HOTween");
                go.hideFlags = HideFlags.HideInHierarchy;
                UnityEngine.Object.DontDestroyOnLoad(go);
                s_driver = go.AddComponent<HOTweenDriver>();
            }
        }

        internal static void Remove(TweenComponent tween)
        {
            s_tweens.Remove(tween);
        }

        internal static void Update(float deltaTime)
        {
            foreach (TweenComponent tween in s_tweens.ToArray())
            {
                if (tween.m_killed)
                {
                    continue;
                }
                try
                {
                    if (tween.Step(deltaTime))
                    {
                        s_tweens.Remove(tween);
                        tween.Complete();
                    }
                }
                catch (Exception e)
                {
                    s_tweens.Remove(tween);
                    Debug.LogError(e);
                }
            }
        }
    }

    internal class HOTweenDriver : MonoBehaviour
    {
        private void Update()
        {
            HOTween.Update(Time.deltaTime);
        }
    }

    /// <summary>
    /// What Tweener and Sequence share: playing, loops (-1 repeats until killed), killing and the completion callback.
    /// </summary>
    public abstract class TweenComponent
    {
        public int loops = 1;

        internal bool m_killed;
        internal TweenDelegate.TweenCallback m_onComplete;
        internal TweenDelegate.TweenCallbackWParms m_onCompleteWParms;
        private float m_elapsed;
        private int m_loopsDone;

        internal abstract float Duration { get; }

        internal abstract void Goto(float time);

        internal abstract void Rewind();

        internal virtual int KillTarget(object target)
        {
            return 0;
        }

        public void Play()
        {
            if (!m_killed)
            {
                HOTween.Add(this);
            }
        }

        public void Kill()
        {
            m_killed = true;
            HOTween.Remove(this);
        }

        /// <summary>
        /// Advances by deltaTime; true once the last loop has ended.
        /// </summary>
        internal bool Step(float deltaTime)
        {
            m_elapsed += deltaTime;
            float duration = Duration;
            while (m_elapsed >= duration)
            {
                Goto(duration);
                m_loopsDone++;
                if ((loops >= 0 && m_loopsDone >= loops) || duration <= 0f)
                {
                    return loops >= 0 && m_loopsDone >= loops;
                }
                m_elapsed -= duration;
                Rewind();
            }
            Goto(m_elapsed);
            return false;
        }

        internal void Complete()
        {
            if (m_onComplete != null)
            {
                m_onComplete();
            }
            if (m_onCompleteWParms != null)
            {
                // The event carries nothing in this stub. In HOTween it gives the callback the
                // tween that completed.
                m_onCompleteWParms(new TweenEvent());
            }
        }
    }

    public class Tweener : TweenComponent
    {
        private readonly object m_target;
        private readonly float m_duration;
        private readonly List<PropTween> m_props = new List<PropTween>();
        private bool m_started;

        internal Tweener(object target, float duration, TweenParms parms)
        {
            m_target = target;
            m_duration = duration;
            foreach (KeyValuePair<string, object> prop in parms.m_props)
            {
                PropTween propTween = PropTween.Create(target, prop.Key, prop.Value);
                if (propTween != null)
                {
                    m_props.Add(propTween);
                }
            }
            m_onComplete = parms.m_onComplete;
            m_onCompleteWParms = parms.m_onCompleteWParms;
        }

        internal override float Duration
        {
            get { return m_duration; }
        }

        internal override void Goto(float time)
        {
            UnityEngine.Object engineObject = m_target as UnityEngine.Object;
            if (m_killed || (engineObject is object && engineObject == null))
            {
                return;
            }
            if (!m_started)
            {
                m_started = true;
                foreach (PropTween prop in m_props)
                {
                    prop.ReadStart();
                }
            }
            // Progress is linear in this stub. HOTween applies an easing curve by default and lets
            // TweenParms choose another, and neither exists here.
            float t = m_duration > 0f ? Mathf.Clamp01(time / m_duration) : 1f;
            foreach (PropTween prop in m_props)
            {
                prop.Apply(t);
            }
        }

        internal override void Rewind()
        {
            if (m_started)
            {
                Goto(0f);
            }
        }

        internal override int KillTarget(object target)
        {
            if (m_killed || !Equals(m_target, target))
            {
                return 0;
            }
            Kill();
            return 1;
        }
    }

    /// <summary>
    /// Tweeners placed on a timeline; each runs while the sequence's time is inside its span.
    /// </summary>
    public class Sequence : TweenComponent
    {
        private readonly List<Item> m_items = new List<Item>();
        private float m_duration;

        public Sequence()
        {
        }

        public Sequence(SequenceParms p_parms)
        {
            m_onComplete = p_parms.m_onComplete;
        }

        internal override float Duration
        {
            get { return m_duration; }
        }

        public float Append(Tweener p_twMember)
        {
            Insert(m_duration, p_twMember);
            return m_duration;
        }

        public float AppendInterval(float p_duration)
        {
            m_duration += p_duration;
            return m_duration;
        }

        /// <summary>
        /// Only a Tweener can be placed here. HOTween's Sequence also takes nested sequences.
        /// </summary>
        public float Insert(float p_time, Tweener p_twMember)
        {
            HOTween.Remove(p_twMember);
            m_items.Add(new Item { start = p_time, tween = p_twMember });
            m_duration = Math.Max(m_duration, p_time + p_twMember.Duration);
            return m_duration;
        }

        internal override void Goto(float time)
        {
            foreach (Item item in m_items)
            {
                if (item.done || time < item.start)
                {
                    continue;
                }
                float local = time - item.start;
                item.tween.Goto(Math.Min(local, item.tween.Duration));
                item.done = local >= item.tween.Duration;
            }
        }

        internal override void Rewind()
        {
            for (int i = m_items.Count - 1; i >= 0; i--)
            {
                m_items[i].done = false;
                m_items[i].tween.Rewind();
            }
        }

        internal override int KillTarget(object target)
        {
            int count = 0;
            foreach (Item item in m_items)
            {
                count += item.tween.KillTarget(target);
            }
            return count;
        }

        private class Item
        {
            public float start;
            public Tweener tween;
            public bool done;
        }
    }

    public class TweenParms
    {
        internal readonly List<KeyValuePair<string, object>> m_props = new List<KeyValuePair<string, object>>();
        internal TweenDelegate.TweenCallback m_onComplete;
        internal TweenDelegate.TweenCallbackWParms m_onCompleteWParms;

        public TweenParms Prop(string p_propName, object p_endVal)
        {
            m_props.Add(new KeyValuePair<string, object>(p_propName, p_endVal));
            return this;
        }

        public TweenParms OnComplete(TweenDelegate.TweenCallback p_function)
        {
            m_onComplete = p_function;
            return this;
        }

        public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms p_function)
        {
            m_onCompleteWParms = p_function;
            return this;
        }
    }

    public class SequenceParms
    {
        internal TweenDelegate.TweenCallback m_onComplete;

        public SequenceParms OnComplete(TweenDelegate.TweenCallback p_function)
        {
            m_onComplete = p_function;
            return this;
        }
    }

    public class TweenEvent
    {
        internal TweenEvent()
        {
        }
    }

    /// <summary>
    /// One field or property of the target, from the value it holds when the tween starts to the end value.
    /// </summary>
    internal class PropTween
    {
        private readonly object m_target;
        private readonly System.Reflection.PropertyInfo m_property;
        private readonly System.Reflection.FieldInfo m_field;
        private readonly object m_end;
        private object m_start;

        /// <summary>
        /// Null, with a warning, when the target has no such field or property.
        /// </summary>
        public static PropTween Create(object target, string name, object end)
        {
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            System.Reflection.PropertyInfo property = target.GetType().GetProperty(name, flags);
            System.Reflection.FieldInfo field = property == null ? target.GetType().GetField(name, flags) : null;
            if (property == null && field == null)
            {
                Debug.LogWarning("HOTween: " + target.GetType().Name + " has no field or property " + name);
                return null;
            }
            return new PropTween(target, property, field, end);
        }

        private PropTween(object target, System.Reflection.PropertyInfo property, System.Reflection.FieldInfo field, object end)
        {
            m_target = target;
            m_property = property;
            m_field = field;
            Type type = m_property != null ? m_property.PropertyType : m_field.FieldType;
            if (type == typeof(Quaternion) && end is Vector3)
            {
                end = Quaternion.Euler((Vector3)end);
            }
            else if (type.IsPrimitive && end is IConvertible)
            {
                end = Convert.ChangeType(end, type, System.Globalization.CultureInfo.InvariantCulture);
            }
            m_end = end;
        }

        public void ReadStart()
        {
            m_start = m_property != null ? m_property.GetValue(m_target, null) : m_field.GetValue(m_target);
        }

        public void Apply(float t)
        {
            object value = t >= 1f ? m_end : Lerp(m_start, m_end, t);
            if (m_property != null)
            {
                m_property.SetValue(m_target, value, null);
            }
            else
            {
                m_field.SetValue(m_target, value);
            }
        }

        private static object Lerp(object a, object b, float t)
        {
            if (a is float)
            {
                return Mathf.LerpUnclamped((float)a, (float)b, t);
            }
            if (a is double)
            {
                return (double)a + ((double)b - (double)a) * t;
            }
            if (a is int)
            {
                return (int)Math.Round((int)a + ((int)b - (int)a) * (double)t);
            }
            if (a is Vector3)
            {
                return Vector3.LerpUnclamped((Vector3)a, (Vector3)b, t);
            }
            if (a is Vector2)
            {
                Vector2 va = (Vector2)a;
                return va + ((Vector2)b - va) * t;
            }
            if (a is Color)
            {
                return Color.Lerp((Color)a, (Color)b, t);
            }
            if (a is Quaternion)
            {
                return Quaternion.Slerp((Quaternion)a, (Quaternion)b, t);
            }
            return t >= 1f ? b : a;
        }
    }
}

namespace Holoville.HOTween.Core
{
    public class TweenDelegate
    {
        public delegate void TweenCallback();

        public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
    }
}
