// Stand-in for the Unity engine (UnityEngine.Events): UnityEvent with persistent (serialized, inspector-wired) calls and runtime listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    /// <summary>A call wired in a scene or prefab: a method of the target, found by name when the event is invoked;
    /// with an argument set (an int, a float, a string, a bool or an Object), that is passed instead of the event's.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        // Runtime listeners (AddListener) are not serialized, so Instantiate does not copy them.
        [NonSerialized] private List<Delegate> _runtimeCalls = new List<Delegate>();

        protected UnityEventBase()
        {
        }

        /// <summary>The argument types a persistent method may take (besides taking none).</summary>
        protected abstract Type[] ArgumentTypes { get; }

        protected void AddCall(Delegate call)
        {
            RuntimeCalls.Add(call);
        }

        /// <summary>Persistent calls first (a destroyed target is skipped), then the runtime listeners, each list as it was when Invoke began.</summary>
        protected void InvokeCalls(object[] args, Action<Delegate> invokeRuntime)
        {
            foreach (PersistentCall call in PersistentCalls.ToArray())
            {
                if (call == null || !call.target || string.IsNullOrEmpty(call.methodName))
                {
                    continue;
                }
                Object receiver;
                object[] callArgs = call.argument == null ? args : new[] { call.argument };
                MethodInfo method = FindMethod(call.target, call.methodName,
                    call.argument == null ? ArgumentTypes : new[] { call.argument.GetType() }, out receiver);
                if (method == null)
                {
                    throw new MissingMethodException(call.target.GetType().Name, call.methodName);
                }
                method.Invoke(receiver, BindingFlags.DoNotWrapExceptions, null,
                    method.GetParameters().Length == 0 ? null : callArgs, null);
            }
            foreach (Delegate call in RuntimeCalls.ToArray())
            {
                invokeRuntime(call);
            }
        }

        private List<PersistentCall> PersistentCalls
        {
            get { return m_PersistentCalls ?? (m_PersistentCalls = new List<PersistentCall>()); }
        }

        private List<Delegate> RuntimeCalls
        {
            get { return _runtimeCalls ?? (_runtimeCalls = new List<Delegate>()); }
        }

        /// <summary>
        /// The method on the target; a GameObject target (a prefab's "./" path) also offers the methods
        /// of its components, the GameObject's own first, then the components in order.
        /// </summary>
        private static MethodInfo FindMethod(Object target, string name, Type[] argumentTypes, out Object receiver)
        {
            receiver = target;
            MethodInfo method = FindMethod(target.GetType(), name, argumentTypes);
            GameObject gameObject = target as GameObject;
            if (method != null || gameObject == null)
            {
                return method;
            }
            foreach (Component component in gameObject.GetComponents<Component>())
            {
                method = FindMethod(component.GetType(), name, argumentTypes);
                if (method != null)
                {
                    receiver = component;
                    return method;
                }
            }
            return null;
        }

        /// <summary>A public instance method by name taking the event's arguments, else one taking none.</summary>
        private static MethodInfo FindMethod(Type type, string name, Type[] argumentTypes)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
            MethodInfo withArguments = null;
            MethodInfo withoutArguments = null;
            foreach (MethodInfo m in type.GetMethods(flags))
            {
                if (m.Name != name)
                {
                    continue;
                }
                ParameterInfo[] parameters = m.GetParameters();
                if (parameters.Length == 0)
                {
                    withoutArguments = withoutArguments ?? m;
                    continue;
                }
                if (parameters.Length != argumentTypes.Length)
                {
                    continue;
                }
                bool fits = true;
                for (int i = 0; i < parameters.Length; i++)
                {
                    if (!parameters[i].ParameterType.IsAssignableFrom(argumentTypes[i]))
                    {
                        fits = false;
                        break;
                    }
                }
                if (fits)
                {
                    withArguments = withArguments ?? m;
                }
            }
            return withArguments ?? withoutArguments;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private static readonly Type[] s_ArgumentTypes = new Type[0];

        protected override Type[] ArgumentTypes { get { return s_ArgumentTypes; } }

        public void AddListener(UnityAction call) { AddCall(call); }

        public void Invoke()
        {
            InvokeCalls(null, call => ((UnityAction)call)());
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        private static readonly Type[] s_ArgumentTypes = new Type[] { typeof(T0) };

        protected override Type[] ArgumentTypes { get { return s_ArgumentTypes; } }

        public void AddListener(UnityAction<T0> call) { AddCall(call); }

        public void Invoke(T0 arg0)
        {
            InvokeCalls(new object[] { arg0 }, call => ((UnityAction<T0>)call)(arg0));
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        private static readonly Type[] s_ArgumentTypes = new Type[] { typeof(T0), typeof(T1) };

        protected override Type[] ArgumentTypes { get { return s_ArgumentTypes; } }

        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }

        public void Invoke(T0 arg0, T1 arg1)
        {
            InvokeCalls(new object[] { arg0, arg1 }, call => ((UnityAction<T0, T1>)call)(arg0, arg1));
        }
    }
}
