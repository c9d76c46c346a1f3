// Headless stand-in for the Unity engine (4.6 API shape): MonoBehaviour with coroutines, Invoke and print.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messages.Pick(GetType(), methodName, value, value != null);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = Messages.Invoke(this, m, value, value != null) as IEnumerator;
            return routine == null ? null : Coroutines.Start(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, routine, null); }
        public void StopCoroutine(string methodName) { Coroutines.Stop(this, null, methodName); }
        public void StopAllCoroutines() { Coroutines.StopAll(this); }
        public void Invoke(string methodName, float time) { Coroutines.AddInvoke(this, methodName, time); }
        public static void print(object message) { Debug.Log(message); }
    }
}
