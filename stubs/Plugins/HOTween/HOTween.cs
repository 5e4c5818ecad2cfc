// Stand-in for the HOTween plug-in (Holoville.HOTween): HOTween.To animates fields or properties of an
// object by reflection, frame by frame, from a hidden MonoBehaviour made on first use.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
    public enum EaseType
    {
        Linear,
        EaseInQuad,
        EaseOutQuad,
        EaseInOutQuad
    }

    public static class HOTween
    {
        private static HOTweenRunner s_runner;

        public static Tweener To(object target, float duration, TweenParms parms)
        {
            if (!s_runner)
            {
                GameObject go = new GameObject("HOTween");
                go.hideFlags = HideFlags.HideAndDontSave;
                UnityEngine.Object.DontDestroyOnLoad(go);
                s_runner = go.AddComponent<HOTweenRunner>();
            }
            Tweener tweener = new Tweener(target, duration, parms);
            s_runner.tweeners.Add(tweener);
            return tweener;
        }
    }

    public class TweenParms
    {
        internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
        internal EaseType easeType = EaseType.EaseOutQuad;
        internal TweenDelegate.TweenCallback onComplete;

        public TweenParms Prop(string propName, object endVal)
        {
            props.Add(new KeyValuePair<string, object>(propName, endVal));
            return this;
        }

        public TweenParms Ease(EaseType easeType)
        {
            this.easeType = easeType;
            return this;
        }

        public TweenParms OnComplete(TweenDelegate.TweenCallback function)
        {
            onComplete = function;
            return this;
        }
    }

    public class Tweener
    {
        private readonly object _target;
        private readonly float _duration;
        private readonly TweenParms _parms;
        private readonly List<object> _from = new List<object>();
        private float _elapsed;

        internal Tweener(object target, float duration, TweenParms parms)
        {
            _target = target;
            _duration = duration;
            _parms = parms;
        }

        internal bool isComplete;

        /// <summary>Moves the tween on by dt seconds; the start values are read on the first step.</summary>
        internal void Advance(float dt)
        {
            UnityEngine.Object unityTarget = _target as UnityEngine.Object;
            if (!ReferenceEquals(unityTarget, null) && !unityTarget)
            {
                isComplete = true;
                return;
            }
            if (_from.Count == 0)
                foreach (KeyValuePair<string, object> prop in _parms.props)
                    _from.Add(GetValue(prop.Key));
            _elapsed += dt;
            float t = _duration > 0f ? Mathf.Clamp01(_elapsed / _duration) : 1f;
            float eased = Ease(_parms.easeType, t);
            for (int i = 0; i < _parms.props.Count; i++)
                SetValue(_parms.props[i].Key, Lerp(_from[i], _parms.props[i].Value, eased));
            if (t < 1f)
                return;
            isComplete = true;
            if (_parms.onComplete != null)
                _parms.onComplete();
        }

        private static float Ease(EaseType type, float t)
        {
            switch (type)
            {
                case EaseType.EaseInQuad:
                    return t * t;
                case EaseType.EaseOutQuad:
                    return t * (2f - t);
                case EaseType.EaseInOutQuad:
                    return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                default:
                    return t;
            }
        }

        /// <summary>
        /// Only Vector3 or numeric end values are tweened. Anything else is converted to a float
        /// and set back boxed as a float, so tweening an int member throws, unlike HOTween, whose
        /// plug-ins handle ints, colours, Vector2, quaternions and more.
        /// </summary>
        private static object Lerp(object from, object to, float t)
        {
            if (to is Vector3)
                return (Vector3)from + ((Vector3)to - (Vector3)from) * t;
            float a = Convert.ToSingle(from);
            return a + (Convert.ToSingle(to) - a) * t;
        }

        private object GetValue(string name)
        {
            PropertyInfo p = _target.GetType().GetProperty(name);
            return p != null ? p.GetValue(_target, null) : _target.GetType().GetField(name).GetValue(_target);
        }

        private void SetValue(string name, object value)
        {
            PropertyInfo p = _target.GetType().GetProperty(name);
            if (p != null)
                p.SetValue(_target, value, null);
            else
                _target.GetType().GetField(name).SetValue(_target, value);
        }
    }

    internal class HOTweenRunner : MonoBehaviour
    {
        internal readonly List<Tweener> tweeners = new List<Tweener>();

        private void Update()
        {
            foreach (Tweener tweener in tweeners.ToArray())
                tweener.Advance(Time.deltaTime);
            tweeners.RemoveAll(t => t.isComplete);
        }
    }
}

namespace Holoville.HOTween.Core
{
    public class TweenDelegate
    {
        public delegate void TweenCallback();
    }
}
