// Stand-in for Unity's yield instructions (Unity engine): what a coroutine may wait on.
namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>A running coroutine; yielding it waits until it ends.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly System.Collections.Generic.Stack<System.Collections.IEnumerator> stack =
            new System.Collections.Generic.Stack<System.Collections.IEnumerator>();
        internal MonoBehaviour owner;
        internal string methodName;
        internal bool done, byName;
        internal object waitingOn;
        internal float resumeAt;
        internal int lastStepFrame;
    }
}
