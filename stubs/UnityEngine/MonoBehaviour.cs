// Stand-in of the Unity engine (not the engine): MonoBehaviour, coroutines and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal List<Coroutine> Routines = new List<Coroutine>();

        public bool useGUILayout { get; set; }

        internal override object CloneComponent()
        {
            var copy = (MonoBehaviour)base.CloneComponent();
            copy.Routines = new List<Coroutine>();
            return copy;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            Routines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Messages.Invoke(this, methodName));

        public void StopCoroutine(Coroutine routine) { if (routine != null) { routine.Done = true; Routines.Remove(routine); } }

        public void StopCoroutine(IEnumerator routine) => StopCoroutine(Routines.FirstOrDefault(r => r.Routine == routine));

        /// <summary>
        /// Does nothing in this stub, whereas Unity stops the coroutines started under that method
        /// name.
        /// </summary>
        public void StopCoroutine(string methodName) { }

        public void StopAllCoroutines()
        {
            foreach (var r in Routines) r.Done = true;
            Routines.Clear();
        }

        public void Invoke(string methodName, float time) => StartCoroutine(InvokeLater(methodName, time, -1));

        public void InvokeRepeating(string methodName, float time, float repeatRate) => StartCoroutine(InvokeLater(methodName, time, repeatRate));

        /// <summary>
        /// Stops every coroutine of this behaviour, not only the pending Invoke calls as Unity
        /// does.
        /// </summary>
        public void CancelInvoke() => StopAllCoroutines();

        /// <summary>
        /// Ignores the name and stops every coroutine, whereas Unity cancels only the Invoke calls
        /// of that method.
        /// </summary>
        public void CancelInvoke(string methodName) => StopAllCoroutines();

        IEnumerator InvokeLater(string methodName, float time, float repeatRate)
        {
            yield return new WaitForSeconds(time);
            do
            {
                Messages.Invoke(this, methodName);
                if (repeatRate >= 0) yield return new WaitForSeconds(repeatRate);
            } while (repeatRate >= 0);
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        readonly MonoBehaviour _owner;
        Func<bool> _waitingFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            Routine = routine;
            _stack.Push(routine);
        }

        internal IEnumerator Routine { get; }
        internal bool Done { get; set; }

        /// <summary>Runs the routine up to its next yield whose wait has not passed yet.</summary>
        internal void Step()
        {
            while (!Done)
            {
                if (_waitingFor != null)
                {
                    if (_waitingFor()) return;
                    _waitingFor = null;
                }

                if (_stack.Count == 0) { Finish(); return; }
                var top = _stack.Peek();
                if (!top.MoveNext()) { _stack.Pop(); continue; }

                switch (top.Current)
                {
                    case null:
                    // WaitForEndOfFrame resumes on the next frame here, while Unity resumes it at
                    // the end of the current frame. WaitForFixedUpdate likewise waits one whole
                    // frame, since there is no separate fixed step.
                    case WaitForEndOfFrame _:
                    case WaitForFixedUpdate _:
                        var frame = Time.frameCount;
                        _waitingFor = () => Time.frameCount == frame;
                        return;
                    case WaitForSeconds w:
                        var until = Time.time + w.Seconds;
                        _waitingFor = () => Time.time < until;
                        break;
                    case WaitForSecondsRealtime w:
                        var real = Time.realtimeSinceStartup + w.Seconds;
                        _waitingFor = () => Time.realtimeSinceStartup < real;
                        break;
                    case CustomYieldInstruction c:
                        _waitingFor = () => c.keepWaiting;
                        break;
                    case Coroutine other:
                        _waitingFor = () => !other.Done;
                        break;
                    case AsyncOperation op:
                        _waitingFor = () => !op.isDone;
                        break;
                    case IEnumerator nested:
                        _stack.Push(nested);
                        break;
                    default:
                        var f = Time.frameCount;
                        _waitingFor = () => Time.frameCount == f;
                        return;
                }
            }
        }

        void Finish()
        {
            Done = true;
            _owner.Routines.Remove(this);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Starts out done and stays done, so an awaited scene load never waits and progress reads
        /// 1 at once. Unity reports loading over several frames.
        /// </summary>
        public bool isDone { get; internal set; } = true;
        public float progress => isDone ? 1f : 0f;
        public bool allowSceneActivation { get; set; } = true;
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        internal readonly float Seconds;
        readonly float _until;
        public WaitForSecondsRealtime(float time) { Seconds = time; _until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < _until;
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitWhile(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => _predicate();
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => !_predicate();
    }

    /// <summary>
    /// The host's handle on the frame loop: each Step runs Start (once), Update, the coroutines
    /// and LateUpdate of every active MonoBehaviour, then advances Time.
    /// </summary>
    public static class PlayerLoop
    {
        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            var behaviours = Live().ToList();
            foreach (var b in behaviours.Where(b => !b.started && Alive(b)))
            {
                b.started = true;
                Messages.Invoke(b, "Start");
            }
            foreach (var b in behaviours.Where(b => b.started && Alive(b))) Messages.Invoke(b, "Update");
            foreach (var b in behaviours.Where(Alive))
                foreach (var r in b.Routines.ToArray()) if (Alive(b)) r.Step();
            foreach (var b in behaviours.Where(b => b.started && Alive(b))) Messages.Invoke(b, "LateUpdate");
            Input.EndFrame();
        }

        /// <summary>Steps frames of deltaTime seconds until the condition holds or maxFrames have run.</summary>
        public static bool StepUntil(Func<bool> condition, float deltaTime, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !condition(); i++) Step(deltaTime);
            return condition();
        }

        /// <summary>Tells every active MonoBehaviour that the application pauses (or resumes).</summary>
        public static void Pause(bool paused)
        {
            foreach (var b in Live().ToList()) if (Alive(b)) Messages.Invoke(b, "OnApplicationPause", paused);
        }

        /// <summary>Tells every active MonoBehaviour that the application quits.</summary>
        public static void Quit()
        {
            foreach (var b in Live().ToList()) if (Alive(b)) Messages.Invoke(b, "OnApplicationQuit");
        }

        /// <summary>Destroys every object, as a fresh start of the program would find the engine.</summary>
        public static void Reset()
        {
            foreach (var go in GameObject.All.ToArray()) go.DestroyObject();
            SceneManagement.SceneManager.Reset();
            Time.Reset();
            Application.QuitRequested = false;
        }

        static IEnumerable<MonoBehaviour> Live() =>
            GameObject.All.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.Components.OfType<MonoBehaviour>().ToArray());

        static bool Alive(MonoBehaviour b) => !b._destroyed && b.enabled && b.gameObject.activeInHierarchy;
    }
}
