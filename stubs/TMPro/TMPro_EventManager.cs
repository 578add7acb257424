// Stand-in for TMPro.TMPro_EventManager (TextMesh Pro package): the event sent when a text object is regenerated.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TMPro
{
    /// <summary>Listeners of one TextMesh Pro event; each gets the text component that changed.</summary>
    public class TMP_TextChangedEvent
    {
        private readonly List<Action<Object>> listeners = new List<Action<Object>>();

        public void Add(Action<Object> listener)
        {
            listeners.Add(listener);
        }

        public void Remove(Action<Object> listener)
        {
            listeners.Remove(listener);
        }

        /// <summary>Listeners added or removed during the call take effect from the next one.</summary>
        internal void Call(Object sender)
        {
            foreach (Action<Object> listener in listeners.ToArray())
                Runtime.Guard(() => listener(sender));
        }

        internal void Clear()
        {
            listeners.Clear();
        }
    }

    public static class TMPro_EventManager
    {
        public static readonly TMP_TextChangedEvent TEXT_CHANGED_EVENT = new TMP_TextChangedEvent();

        /// <summary>Per-play state: no listeners.</summary>
        internal static void ResetState()
        {
            TEXT_CHANGED_EVENT.Clear();
        }
    }
}
