// Stand-in for the Unity engine (not Unity itself): UnityEvent with listeners set in the inspector
// (persistent) or added in code, the editor call that wires an inspector listener, and the pointer
// click interface.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        internal readonly List<UnityAction> persistent = new List<UnityAction>();
        internal readonly List<UnityAction> runtime = new List<UnityAction>();

        /// <summary> Listeners set in the inspector; ones added in code do not count. </summary>
        public int GetPersistentEventCount() => persistent.Count;

        /// <summary> A copy keeps the inspector's listeners only, as Instantiate does. </summary>
        internal UnityEventBase CopyPersistent()
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            copy.persistent.AddRange(persistent);
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => runtime.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in persistent.ToArray()) call();
            foreach (UnityAction call in runtime.ToArray()) call();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public Vector2 position;
    }
}

namespace UnityEditor.Events
{
    using UnityEngine.Events;

    /// <summary> What the inspector does when a listener is set on an event. </summary>
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) => unityEvent.persistent.Add(call);
    }
}
