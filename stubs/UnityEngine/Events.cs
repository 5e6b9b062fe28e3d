// Stand-in for the Unity engine's events: persistent calls, which the scene sets and a clone
// keeps, and runtime listeners, which AddListener adds and Instantiate does not copy.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [Serializable]
        class PersistentCall
        {
            public Object target;
            public string methodName;
            public bool hasArgument;
            public object argument;
        }

        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        /// <summary>The stand-in's own: a call set in the scene, given the event's own arguments.</summary>
        public void AddPersistentListener(Object target, string methodName) =>
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName });

        /// <summary>The stand-in's own: a call set in the scene with a fixed argument.</summary>
        public void AddPersistentListener(Object target, string methodName, object argument) =>
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, hasArgument = true, argument = argument });

        protected void InvokePersistent(object[] eventArguments)
        {
            foreach (var call in m_PersistentCalls.ToArray())
            {
                if (call.target == null)
                    continue;
                var arguments = call.hasArgument ? new[] { call.argument } : eventArguments;
                var methods = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == call.methodName).ToArray();
                // The overload is chosen by parameter count alone, without the parameter-type
                // match that Unity makes, and falls back to a parameterless method of the same
                // name.
                var method = methods.FirstOrDefault(m => m.GetParameters().Length == arguments.Length) ?? methods.FirstOrDefault(m => m.GetParameters().Length == 0);
                Messages.Invoke(method, call.target, method?.GetParameters().Length == 0 ? null : arguments);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (var listener in listeners.ToArray())
                listener();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (var listener in listeners.ToArray())
                listener(arg0);
        }
    }
}
