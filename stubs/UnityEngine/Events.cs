// Stand-in for the engine's UnityEvent types (UnityEngine.Events), with persistent (scene-data) listeners that Instantiate re-points.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal sealed class Persistent
        {
            public object target;
            public MethodInfo method;
            public object[] args;
        }

        [NonSerialized] internal List<Delegate> runtime = new List<Delegate>();
        internal List<Persistent> persistent = new List<Persistent>();

        // Stand-in only: the scene-data form of a listener (target component + method + optional fixed arguments).
        public void AddPersistentListener(Delegate method, params object[] args)
        {
            persistent.Add(new Persistent { target = method.Target, method = method.Method, args = args != null && args.Length > 0 ? args : null });
        }

        public void RemoveAllListeners() => runtime.Clear();

        protected void AddCall(Delegate d) { if (d != null) runtime.Add(d); }

        protected void InvokeAll(object[] eventArgs)
        {
            // Each listener's exception is caught and logged, so the remaining listeners still
            // run. In Unity, an exception thrown by a listener propagates out of Invoke and the
            // listeners after it are skipped.
            foreach (var p in persistent.ToArray())
            {
                if (p.target is Object o && o == null) continue;
                object[] a = p.method.GetParameters().Length == 0 ? null : p.args ?? eventArgs;
                try { p.method.Invoke(p.method.IsStatic ? null : p.target, a); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                catch (Exception e) { Debug.LogException(e); }
            }
            foreach (var d in runtime.ToArray())
            {
                try { d.DynamicInvoke(eventArgs); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        // Used by Instantiate: a copy with persistent targets mapped through `map`; runtime listeners are not copied.
        internal void CopyPersistentFrom(UnityEventBase src, Func<object, object> map)
        {
            persistent = new List<Persistent>();
            foreach (var p in src.persistent)
                persistent.Add(new Persistent { target = map(p.target), method = p.method, args = p.args });
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void Invoke() => InvokeAll(new object[0]);
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void Invoke(T0 arg0) => InvokeAll(new object[] { arg0 });
    }
}
