// Stand-in for Unity's player loop: one frame loop on a simulated clock with a fixed step, run by the start and by
// tests. Per frame: FixedUpdate, Start (before a behaviour's first Update), Update, coroutines, LateTick (tweens,
// Rewired's buttons), end of frame (WaitForEndOfFrame, Destroy, scene loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameTime = 1f / 30f;
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<Object> _destroys = new List<Object>();
        private static readonly List<Action> _endOfFrame = new List<Action>();

        /// <summary>Start order by type, as Unity's script execution order settings (lower first).</summary>
        public static readonly Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>();

        public static event Action LateTick;

        internal static bool LoadingScene;
        internal static bool InFrame;

        public static void Run(float seconds)
        {
            float end = Time.unscaledTime + seconds - FrameTime / 2;
            do
                Frame();
            while (Time.unscaledTime < end && !Application.HasQuit);
        }

        private static void Frame()
        {
            InFrame = true;
            Time.Advance(FrameTime);
            Input.BeginFrame();
            var behaviours = Ordered();
            foreach (var mb in behaviours)
                if (mb.Started && mb.isActiveAndEnabled)
                    Messages.Send(mb, "FixedUpdate");
            Resume(c => c.Waiting is WaitForFixedUpdate);
            foreach (var mb in behaviours)
                if (!mb.Started && mb.Awoken && mb.isActiveAndEnabled)
                {
                    mb.Started = true;
                    if (Messages.Send(mb, "Start") is IEnumerator routine)
                        mb.StartCoroutine(routine);
                }
            foreach (var mb in behaviours)
                if (mb.Started && mb.isActiveAndEnabled)
                    Messages.Send(mb, "Update");
            Resume(c => c.Waiting is WaitForSeconds w ? w.Due : c.Waiting is Coroutine d ? d.Done :
                c.Waiting is AsyncOperation a ? a.isDone : !(c.Waiting is WaitForEndOfFrame || c.Waiting is WaitForFixedUpdate));
            LateTick?.Invoke();
            Resume(c => c.Waiting is WaitForEndOfFrame);
            EndOfFrame();
            Input.EndFrame();
            InFrame = false;
        }

        private static List<MonoBehaviour> Ordered()
        {
            Behaviours.RemoveAll(b => b.Destroyed);
            return Behaviours.OrderBy(b => ExecutionOrder.TryGetValue(b.GetType(), out var order) ? order : 0).ToList();
        }

        internal static void AtEndOfFrame(Action action)
        {
            if (InFrame)
                _endOfFrame.Add(action);
            else
                action();
        }

        private static void EndOfFrame()
        {
            var destroys = _destroys.ToList();
            _destroys.Clear();
            foreach (var target in destroys)
                if (target)
                    target.DestroyNow();
            while (_endOfFrame.Count > 0)
            {
                var actions = _endOfFrame.ToList();
                _endOfFrame.Clear();
                InFrame = false;
                actions.ForEach(a => a());
                InFrame = true;
            }
        }

        internal static void ScheduleDestroy(Object target) => _destroys.Add(target);

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            _coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(Coroutine c)
        {
            if (c == null)
                return;
            c.Done = true;
            _coroutines.Remove(c);
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine) =>
            _coroutines.Where(c => c.Owner == owner && c.Routines.Contains(routine)).ToList().ForEach(Stop);

        internal static void StopAll(MonoBehaviour owner) => _coroutines.Where(c => c.Owner == (object)owner).ToList().ForEach(Stop);

        private static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (var c in _coroutines.ToList())
            {
                if (c.Done)
                    continue;
                if (!c.Owner)
                {
                    Stop(c);
                    continue;
                }
                if (c.StartedFrame != Time.frameCount && ready(c))
                    Step(c);
            }
        }

        private static void Step(Coroutine c)
        {
            c.StartedFrame = -1;
            while (!c.Done)
            {
                var top = c.Routines.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop(c);
                    return;
                }
                if (!more)
                {
                    c.Routines.Pop();
                    if (c.Routines.Count == 0)
                        Stop(c);
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested)
                {
                    c.Routines.Push(nested);
                    continue;
                }
                if (current is WaitForSeconds w)
                    w.Begin();
                c.Waiting = current;
                // what is yielded now is resumed in a later frame, but for the end of this frame
                c.StartedFrame = current is WaitForEndOfFrame ? -1 : Time.frameCount;
                return;
            }
        }

        /// <summary>Forgets every object, coroutine and pending action: a fresh engine for the next test.</summary>
        public static void Reset()
        {
            foreach (var go in GameObject.All.ToList())
                go.DestroyNow();
            GameObject.All.Clear();
            Behaviours.Clear();
            _coroutines.Clear();
            _destroys.Clear();
            _endOfFrame.Clear();
            Application.HasQuit = false;
            Time.timeScale = 1f;
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledTime += step;
            deltaTime = step * timeScale;
            time += deltaTime;
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour Owner;
        internal readonly Stack<IEnumerator> Routines = new Stack<IEnumerator>();
        internal object Waiting;
        internal bool Done;
        internal int StartedFrame = -1;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Routines.Push(routine);
        }
    }

    public class WaitForSeconds
    {
        private readonly float _seconds;
        private float _until;

        public WaitForSeconds(float seconds) => _seconds = seconds;

        internal void Begin() => _until = Time.time + _seconds;

        internal bool Due => Time.time >= _until - 0.0001f;
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public sealed class WaitForFixedUpdate
    {
    }
}
