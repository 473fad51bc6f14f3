// Small working replacement of the HOTween tween library (not the library itself): only what the
// game's scripts call. A tween moves a named property of its target from its start value to the
// end value with an ease over its duration, and can loop, advanced each frame by Time.deltaTime.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
    public enum LoopType
    {
        Yoyo
    }

    public enum EaseType
    {
        EaseInOutQuad
    }

    public class TweenParms
    {
        internal string property;
        internal object value;
        internal bool relative;
        internal int loops = 1;
        internal LoopType? loopType;
        internal EaseType? ease;

        public TweenParms Prop(string name, object endValue, bool isRelative)
        {
            property = name;
            value = endValue;
            relative = isRelative;
            return this;
        }

        public TweenParms Loops(int count, LoopType type)
        {
            loops = count;
            loopType = type;
            return this;
        }

        public TweenParms Ease(EaseType type)
        {
            ease = type;
            return this;
        }
    }

    public class Tweener
    {
        readonly object target;
        readonly PropertyInfo property;
        readonly TweenParms parms;
        readonly float duration;
        readonly Vector3 from, to;
        float elapsed;

        internal Tweener(object target, float duration, TweenParms parms)
        {
            this.target = target;
            this.duration = duration;
            this.parms = parms;
            property = target.GetType().GetProperty(parms.property);
            // A rotation is given, and moved, as Euler angles.
            from = property.PropertyType == typeof(Quaternion) ? ((Quaternion)property.GetValue(target)).eulerAngles : (Vector3)property.GetValue(target);
            to = parms.relative ? from + (Vector3)parms.value : (Vector3)parms.value;
        }

        // Moves the property to where the tween stands after dt more seconds; false once done.
        internal bool Advance(float dt)
        {
            if (target is UnityEngine.Object o && !o) return false;
            elapsed += dt;
            bool done = parms.loops >= 0 && elapsed >= duration * parms.loops;
            float played = done ? duration * parms.loops : elapsed;
            int loop = (int)Math.Floor(played / duration);
            float t = (played - loop * duration) / duration;
            if (done && parms.loops > 0)
            {
                loop = parms.loops - 1;
                t = 1f;
            }
            if (parms.loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
            float eased = parms.ease == EaseType.EaseInOutQuad
                ? (t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t))
                : t * (2 - t);
            Vector3 value = from + (to - from) * eased;
            property.SetValue(target, property.PropertyType == typeof(Quaternion) ? (object)Quaternion.Euler(value) : value);
            return !done;
        }
    }

    public static class HOTween
    {
        static readonly List<Tweener> tweens = new List<Tweener>();
        static GameObject runner;

        // Makes the object whose Update runs the tweens, once per scene.
        public static void Init(bool permanentInstance, bool renameInstanceToCountTweens, bool allowOverwriteManager)
        {
            if (runner) return;
            tweens.Clear();
            runner = new GameObject("HOTween");
            runner.AddComponent<TweenRunner>();
        }

        public static Tweener To(object target, float duration, string property, object endValue)
        {
            return To(target, duration, new TweenParms().Prop(property, endValue, false));
        }

        public static Tweener To(object target, float duration, TweenParms parms)
        {
            Tweener tween = new Tweener(target, duration, parms);
            tweens.Add(tween);
            return tween;
        }

        internal static void Update()
        {
            foreach (Tweener tween in tweens.ToArray())
                if (!tween.Advance(Time.deltaTime)) tweens.Remove(tween);
        }
    }

    internal class TweenRunner : MonoBehaviour
    {
        void Update() { HOTween.Update(); }
    }
}
