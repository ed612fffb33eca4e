// Stand-in for Unity's events (UnityEngine.Events): UnityEvent and UnityAction, runtime listeners only.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] List<Delegate> calls;

        protected void Add(Delegate call)
        {
            if (call != null) (calls ??= new List<Delegate>()).Add(call);
        }

        protected void Remove(Delegate call) => calls?.RemoveAll(c => c.Equals(call));

        public void RemoveAllListeners() => calls?.Clear();

        // A snapshot, so listeners may add or remove listeners while being called.
        protected Delegate[] Calls => calls == null ? Array.Empty<Delegate>() : calls.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke()
        {
            foreach (var c in Calls) ((UnityAction)c)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0)
        {
            foreach (var c in Calls) ((UnityAction<T0>)c)(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);
        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (var c in Calls) ((UnityAction<T0, T1>)c)(arg0, arg1);
        }
    }
}
