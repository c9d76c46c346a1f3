// Headless stand-in for the Unity engine (4.6 API shape): Animator and legacy Animation as parameter/state holders, AnimationCurve.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed = 1f;
        Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetTrigger(string name) { parameters[name] = true; }
        public void ResetTrigger(string name) { parameters[name] = false; }
        public void SetBool(string name, bool value) { parameters[name] = value; }

        // Also reads a trigger: true from SetTrigger until ResetTrigger (nothing consumes it here).
        public bool GetBool(string name)
        {
            object v;
            return parameters.TryGetValue(name, out v) && v is bool && (bool)v;
        }

        /// <summary>
        /// The body is empty, so the Animator never changes state here, whereas Unity's Play
        /// switches it to the named state.
        /// </summary>
        public void Play(string stateName) { }
    }

    public class AnimationState
    {
        public string name;
    }

    public class Animation : Behaviour
    {
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                // Any name gets a state, made on first use, whereas Unity's Animation indexer
                // gives null for a clip it does not hold.
                if (!states.TryGetValue(name, out s))
                {
                    states[name] = s = new AnimationState { name = name };
                }
                return s;
            }
        }

        /// <summary>
        /// Plays nothing and gives true for any name, whereas Unity gives false when the clip is
        /// not found.
        /// </summary>
        public bool Play(string animation) { return true; }
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    [System.Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }

        // Linear between keys, held before the first and after the last.
        public float Evaluate(float time)
        {
            if (keys.Length == 0)
            {
                return 0f;
            }
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    return b.time > a.time ? a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time) : b.value;
                }
            }
            return keys[keys.Length - 1].value;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }
    }
}
