// Stand-in for the Unity engine: UnityEngine.Events (listeners added in code; a prefab's go with its copies), the pointer handlers of UnityEngine.EventSystems, and UnityEngine.SceneManagement (imported only).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> calls = new List<Delegate>();
        /// <summary>The listeners added at run time, in order (the host shows them).</summary>
        public IReadOnlyList<Delegate> Listeners => calls;
        public void RemoveAllListeners() => calls.Clear();

        // The listeners a prefab was wired with, given to its copy: those on an object of the copied tree call the copy's.
        internal void CopyListeners(UnityEventBase from, Dictionary<object, object> map)
        {
            foreach (Delegate call in from.calls)
                calls.Add(call.Target != null && map.TryGetValue(call.Target, out object target) ? Delegate.CreateDelegate(call.GetType(), target, call.Method) : call);
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void Invoke() { foreach (UnityAction call in calls.ToArray()) call(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in calls.ToArray()) call(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>What the pointer did; the host hands it to the handlers when a person presses or releases on an object.</summary>
    public class PointerEventData { }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement
{
    // nothing of it is used; a type makes the namespace exist for the code's using lines
    internal static class SceneManagementNamespace { }
}
