// Stand-in for UnityEngine.MonoBehaviour (Unity engine): coroutines, Invoke and the life cycle
// flags that the engine's frame loop (Engine) drives.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enableCalled;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<Invocation> invocations = new List<Invocation>();

        internal sealed class Invocation
        {
            public string methodName;
            public float at;
        }

        public bool useGUILayout { get; set; } = true;

        /// <summary>Runs the routine at once up to its first yield; it goes on in later frames.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var match = Regex.Match(routine.GetType().Name, "^<(.+)>d__");
            return StartCoroutine(routine, match.Success ? match.Groups[1].Value : routine.GetType().Name);
        }

        /// <summary>Starts the script's coroutine method of that name; only such a coroutine stops by name.</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            var co = StartCoroutine((IEnumerator)Engine.Call(this, methodName, null), methodName);
            if (co != null) co.byName = true;
            return co;
        }

        private Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this, methodName = methodName };
            co.stack.Push(routine);
            coroutines.Add(co);
            Engine.Step(co);
            return co;
        }

        /// <summary>Stops the coroutines of this script that were started by that method name.</summary>
        public void StopCoroutine(string methodName)
        {
            foreach (var co in coroutines.Where(c => c.byName && c.methodName == methodName).ToList()) Engine.Stop(co);
        }

        /// <summary>Stops that coroutine.</summary>
        public void StopCoroutine(Coroutine routine) { if (routine != null) Engine.Stop(routine); }

        public void StopAllCoroutines() { foreach (var co in coroutines.ToList()) Engine.Stop(co); }

        public void Invoke(string methodName, float time)
        {
            invocations.Add(new Invocation { methodName = methodName, at = Time.time + time });
        }

        public void CancelInvoke() { invocations.Clear(); }

        public void CancelInvoke(string methodName) { invocations.RemoveAll(i => i.methodName == methodName); }
    }
}
