// Stand-in for the Unity engine's player loop: script messages, frames, coroutines and animation
// events. Frames.Run and Frames.Pending are the stand-in's own calls, for the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> found = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Announces to every script below the object whether it is now active in the hierarchy.</summary>
        internal static void Refresh(GameObject gameObject)
        {
            foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                bool active = gameObject.activeInHierarchy;
                if (behaviour.destroyed || behaviour.enabledInScene == active)
                    continue;
                behaviour.enabledInScene = active;
                if (active && !behaviour.awoken)
                {
                    behaviour.awoken = true;
                    Send(behaviour, "Awake");
                }
                Send(behaviour, active ? "OnEnable" : "OnDisable");
            }
            foreach (var child in gameObject.transform.children.ToArray())
                if (!child.destroyed)
                    Refresh(child.gameObject);
        }

        /// <summary>Calls a method without parameters by name, as Unity sends its messages.</summary>
        internal static void Send(Component target, string name)
        {
            var key = (target.GetType(), name);
            if (!found.TryGetValue(key, out var method))
            {
                for (var type = target.GetType(); method == null && type != null; type = type.BaseType)
                    method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                found[key] = method;
            }
            Invoke(method, target, null);
        }

        /// <summary>Like Unity, an exception in a script is logged and the frame goes on.</summary>
        internal static void Invoke(MethodInfo method, object target, object[] arguments)
        {
            try
            {
                method?.Invoke(target, arguments);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }
    }

    public static class Frames
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public double resumeAt;
            public int frame;
        }

        class DueEvent
        {
            public Animator animator;
            public string function;
            public double dueAt;
            public int frame;
        }

        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<DueEvent> events = new List<DueEvent>();
        static int frame;
        static double now;

        /// <summary>Whether a coroutine or an animation event is still to run.</summary>
        public static bool Pending => routines.Count > 0 || events.Count > 0;

        /// <summary>Runs one frame: due Starts, every active Update, coroutines, animation events.</summary>
        public static void Run(float deltaTime)
        {
            frame++;
            now += deltaTime;
            Time.deltaTime = deltaTime;
            Input.BeginFrame();
            behaviours.RemoveAll(b => b.destroyed);
            var current = behaviours.ToArray();
            foreach (var behaviour in current)
                if (Live(behaviour) && !behaviour.started)
                {
                    behaviour.started = true;
                    Messages.Send(behaviour, "Start");
                }
            foreach (var behaviour in current)
                if (Live(behaviour) && behaviour.started)
                    Messages.Send(behaviour, "Update");
            foreach (var routine in routines.ToArray())
            {
                if (!Live(routine.owner))
                    routines.Remove(routine);
                else if (routine.frame < frame && routine.resumeAt <= now + 1e-6)
                    Step(routine);
            }
            foreach (var due in events.ToArray())
            {
                if (!Live(due.animator))
                    events.Remove(due);
                else if (due.frame < frame && due.dueAt <= now + 1e-6)
                {
                    events.Remove(due);
                    // Unlike Unity, which logs an error that the animation event has no receiver,
                    // a function that no script on the object has is skipped without a word.
                    foreach (var behaviour in due.animator.gameObject.components.OfType<MonoBehaviour>().ToArray())
                        Messages.Send(behaviour, due.function);
                }
            }
            Input.EndFrame();
        }

        static bool Live(Component component) => !component.destroyed && component.gameObject.activeInHierarchy;

        internal static void Register(MonoBehaviour behaviour) => behaviours.Add(behaviour);

        /// <summary>
        /// Unlike Unity, which logs an error and starts nothing, this stub runs the first step at
        /// once even when the owner's object is inactive; the routine is then dropped on the next
        /// frame.
        /// </summary>
        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps) => Step(new Routine { owner = owner, steps = steps });

        static void Step(Routine routine)
        {
            routines.Remove(routine);
            // An exception from the routine escapes Run here, while Unity logs it and ends only
            // that coroutine.
            if (!routine.steps.MoveNext())
                return;
            routine.frame = frame;
            // Any yielded value other than WaitForSeconds waits one frame, while Unity runs a
            // yielded IEnumerator or Coroutine to its end before resuming.
            routine.resumeAt = now + (routine.steps.Current is WaitForSeconds wait ? wait.seconds : 0);
            routines.Add(routine);
        }

        internal static void Schedule(Animator animator, string function, float time) =>
            events.Add(new DueEvent { animator = animator, function = function, dueAt = now + time, frame = frame });
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>Records triggers; the scene gives each trigger the animation events its clip calls.</summary>
    public class Animator : Component
    {
        [Serializable]
        class ClipEvent
        {
            public string trigger;
            public float time;
            public string function;
        }

        [SerializeField] List<ClipEvent> m_Events = new List<ClipEvent>();

        /// <summary>The stand-in's own: the last trigger set, for the host to show.</summary>
        public string lastTrigger { get; private set; }

        /// <summary>The stand-in's own: what the scene sets on the clip of a trigger.</summary>
        public void AddEvent(string trigger, float time, string function) =>
            m_Events.Add(new ClipEvent { trigger = trigger, time = time, function = function });

        public void SetTrigger(string name)
        {
            lastTrigger = name;
            // With no state machine, each call schedules the trigger's events again, so a trigger
            // set twice before they fire runs them twice; Unity keeps a set trigger until a
            // transition consumes it.
            foreach (var clipEvent in m_Events.Where(e => e.trigger == name))
                Frames.Schedule(this, clipEvent.function, clipEvent.time);
        }
    }
}
