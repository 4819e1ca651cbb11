// Stand-in for the Unity engine (UnityEngine): MonoBehaviour, coroutines, yield instructions and Time.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // While Host.building is set, a coroutine starts even on an inactive object, whereas
            // Unity refuses to start one on any inactive object and logs instead.
            if (!gameObject.activeInHierarchy && !Host.building)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            Host.coroutines.Add(co);
            co.Step();
            return co;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in Host.coroutines) if (c.owner == this && c.root == routine) c.done = true; }
        public void StopAllCoroutines() { foreach (Coroutine c in Host.coroutines) if (c.owner == this) c.done = true; }
        public void Invoke(string methodName, float time) { StartCoroutine(InvokeLater(methodName, time)); }
        IEnumerator InvokeLater(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Host.Call(this, methodName, null);
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    /// <summary>
    /// Here this class derives from YieldInstruction and Coroutine.Step handles it directly; in
    /// Unity, WaitForSecondsRealtime is a CustomYieldInstruction, which is itself an IEnumerator.
    /// </summary>
    public class WaitForSecondsRealtime : YieldInstruction { internal float seconds; public WaitForSecondsRealtime(float time) { seconds = time; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, atEndOfFrame;
        internal int resumeFrame;
        internal float resumeTime, resumeRealtime;
        internal Coroutine waitFor;
        internal AsyncOperation waitOp;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; root = routine; stack.Push(routine); }

        internal bool Ready(bool endOfFrame)
        {
            if (done || atEndOfFrame != endOfFrame) return false;
            if (endOfFrame) return true;
            if (Time.frameCount < resumeFrame || Time.time < resumeTime || Time.unscaledTime < resumeRealtime) return false;
            if (waitFor != null && !waitFor.done) return false;
            if (waitOp != null && !waitOp.isDone) return false;
            return true;
        }

        internal void Step()
        {
            atEndOfFrame = false; waitFor = null; waitOp = null; resumeTime = 0; resumeRealtime = 0;
            while (!done)
            {
                if (owner.destroyed) { done = true; return; }
                IEnumerator top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (System.Exception e) { Host.Report(owner, "coroutine", e); done = true; return; }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                object y = top.Current;
                resumeFrame = Time.frameCount + 1;
                switch (y)
                {
                    case IEnumerator nested: stack.Push(nested); continue;
                    case WaitForSeconds w: resumeTime = Time.time + w.seconds; break;
                    case WaitForSecondsRealtime r: resumeRealtime = Time.unscaledTime + r.seconds; break;
                    case WaitForEndOfFrame _: atEndOfFrame = true; break;
                    case Coroutine c: waitFor = c; break;
                    case AsyncOperation op: waitOp = op; break;
                }
                return;
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; internal set; }
        public static int frameCount { get; internal set; }
        static float scale = 1f;
        public static float timeScale { get { return scale; } set { scale = Mathf.Max(0f, value); } }
    }
}
