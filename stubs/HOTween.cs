// Replacement for the HOTween tweening plug-in (namespace Holoville.HOTween), written from what the
// game's scripts call: tweens of a float, Vector3 or Color property or field of any object, advanced
// every frame by unscaled time, so that they also run while the game is paused. Every ease is linear.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
    public enum EaseType
    {
        Linear
    }

    public enum LoopType
    {
        Restart,
        YoyoInverse
    }

    public class TweenParms
    {
        internal class Property
        {
            internal string mName;
            internal object mValue;
            internal bool mRelative;
        }

        internal List<Property> mProperties = new List<Property>();
        internal int mLoops = 1;
        internal LoopType mLoopType = LoopType.Restart;
        internal Action mOnComplete;

        public TweenParms Prop(string __name, object __value)
        {
            return Prop(__name, __value, false);
        }

        public TweenParms Prop(string __name, object __value, bool __relative)
        {
            mProperties.Add(new Property { mName = __name, mValue = __value, mRelative = __relative });
            return this;
        }

        /// <summary>
        /// Same as Prop, on a fresh list: the properties given before are dropped.
        /// </summary>
        public TweenParms NewProp(string __name, object __value, bool __relative)
        {
            mProperties.Clear();
            return Prop(__name, __value, __relative);
        }

        /// <summary>
        /// The ease is ignored and the same TweenParms is returned, so every tween stays linear;
        /// HOTween shapes the motion with the chosen ease.
        /// </summary>
        public TweenParms Ease(EaseType __ease)
        {
            return this;
        }

        public TweenParms Loops(int __loops)
        {
            return Loops(__loops, LoopType.Restart);
        }

        /// <summary>
        /// -1 loops forever. With YoyoInverse each way counts as one loop.
        /// </summary>
        public TweenParms Loops(int __loops, LoopType __loopType)
        {
            mLoops = __loops;
            mLoopType = __loopType;
            return this;
        }

        public TweenParms OnComplete(Action __callback)
        {
            mOnComplete = __callback;
            return this;
        }
    }

    public class Tweener
    {
        private class Channel
        {
            internal PropertyInfo mProperty;
            internal FieldInfo mField;
            internal object mStart;
            internal object mEnd;
        }

        private object mTarget;
        private float mDuration;
        private TweenParms mParms;
        private List<Channel> mChannels = new List<Channel>();
        private float mElapsed;
        private bool mPaused;

        internal Tweener(object __target, float __duration, TweenParms __parms)
        {
            mTarget = __target;
            mDuration = __duration;
            mParms = __parms;
            Type lType = __target.GetType();
            const BindingFlags kFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (TweenParms.Property lProperty in __parms.mProperties)
            {
                Channel lChannel = new Channel();
                lChannel.mProperty = lType.GetProperty(lProperty.mName, kFlags);
                if (lChannel.mProperty == null)
                    lChannel.mField = lType.GetField(lProperty.mName, kFlags);
                lChannel.mStart = Get(lChannel);
                lChannel.mEnd = lProperty.mRelative ? Add(lChannel.mStart, lProperty.mValue, 1) : lProperty.mValue;
                mChannels.Add(lChannel);
            }
        }

        internal object target
        {
            get { return mTarget; }
        }

        /// <summary>
        /// Time into the tween, loops included.
        /// </summary>
        public float position
        {
            get { return mElapsed; }
            set
            {
                mElapsed = value;
                Apply();
            }
        }

        public void Play()
        {
            mPaused = false;
        }

        public void Pause()
        {
            mPaused = true;
        }

        public void Restart()
        {
            mElapsed = 0;
            mPaused = false;
            Apply();
        }

        public void Kill()
        {
            HOTween.sTweeners.Remove(this);
        }

        internal bool dead
        {
            get
            {
                UnityEngine.Object lObject = mTarget as UnityEngine.Object;
                return (object)lObject != null && lObject == null;
            }
        }

        internal void Advance(float __delta)
        {
            if (mPaused)
                return;
            mElapsed += __delta;
            bool lFinished = mParms.mLoops >= 0 && mElapsed >= mDuration * Math.Max(mParms.mLoops, 1);
            if (lFinished)
                mElapsed = mDuration * Math.Max(mParms.mLoops, 1);
            Apply();
            if (lFinished)
            {
                Kill();
                try
                {
                    if (mParms.mOnComplete != null)
                        mParms.mOnComplete();
                }
                catch (Exception lException)
                {
                    Engine.Report(lException);
                }
            }
        }

        private void Apply()
        {
            float lFraction = 1;
            if (mDuration > 0)
            {
                int lLoop = (int)(mElapsed / mDuration);
                lFraction = (mElapsed - lLoop * mDuration) / mDuration;
                bool lLast = mParms.mLoops >= 0 && lLoop >= Math.Max(mParms.mLoops, 1);
                if (lLast)
                {
                    lLoop--;
                    lFraction = 1;
                }
                if (mParms.mLoopType == LoopType.YoyoInverse && lLoop % 2 == 1)
                    lFraction = 1 - lFraction;
            }
            foreach (Channel lChannel in mChannels)
                Set(lChannel, Add(lChannel.mStart, Add(lChannel.mEnd, lChannel.mStart, -1), lFraction));
        }

        private object Get(Channel __channel)
        {
            return __channel.mProperty != null ? __channel.mProperty.GetValue(mTarget) : __channel.mField.GetValue(mTarget);
        }

        private void Set(Channel __channel, object __value)
        {
            if (__channel.mProperty != null)
                __channel.mProperty.SetValue(mTarget, __value);
            else
                __channel.mField.SetValue(mTarget, __value);
        }

        /// <summary>
        /// __a + __b x __scale for a float, Vector3 or Color.
        /// </summary>
        private static object Add(object __a, object __b, float __scale)
        {
            if (__a is Vector3)
                return (Vector3)__a + (Vector3)__b * __scale;
            if (__a is Color)
            {
                Color lA = (Color)__a, lB = (Color)__b;
                return new Color(lA.r + lB.r * __scale, lA.g + lB.g * __scale, lA.b + lB.b * __scale, lA.a + lB.a * __scale);
            }
            // Any other value goes through Convert.ToSingle: a Vector2 or Quaternion throws there,
            // and an int comes back as a float that an int property cannot take. HOTween has its
            // own plug-in for each of these types.
            return Convert.ToSingle(__a) + Convert.ToSingle(__b) * __scale;
        }
    }

    public static class HOTween
    {
        internal static List<Tweener> sTweeners = new List<Tweener>();

        /// <summary>
        /// All three arguments are ignored and nothing is set up here, because the engine's frame
        /// loop drives the tweens; in HOTween, Init creates the manager object that updates them,
        /// with these options.
        /// </summary>
        public static void Init(bool __permanentInstance, bool __renameInstance, bool __allowOverloading)
        {
        }

        public static Tweener To(object __target, float __duration, TweenParms __parms)
        {
            Tweener lTweener = new Tweener(__target, __duration, __parms);
            sTweeners.Add(lTweener);
            return lTweener;
        }

        /// <summary>
        /// __includeNestedTweens is ignored, since no tween here holds others; in HOTween it also
        /// searches inside sequences.
        /// </summary>
        public static List<Tweener> GetTweenersByTarget(object __target, bool __includeNestedTweens)
        {
            return sTweeners.Where(t => ReferenceEquals(t.target, __target)).ToList();
        }

        /// <summary>
        /// Tweens on destroyed objects are dropped; a finished tween calls its callback and goes.
        /// </summary>
        internal static void Advance(float __delta)
        {
            // Every tween gets the same unscaled step. In HOTween the default update type follows
            // Time.timeScale, and only tweens set to TimeScaleIndependentUpdate keep running at a
            // time scale of zero.
            sTweeners.RemoveAll(t => t.dead);
            foreach (Tweener lTweener in sTweeners.ToArray())
            {
                if (sTweeners.Contains(lTweener))
                    lTweener.Advance(__delta);
            }
        }
    }
}
