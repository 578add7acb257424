// Stand-in for UnityEngine.EventSystems.EventSystem (Unity UI package): the current event system and its selected object.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        private static readonly List<EventSystem> enabledSystems = new List<EventSystem>();
        private static EventSystem currentSystem;

        private GameObject selected;

        /// <summary>The first event system enabled that is still enabled, or null.</summary>
        public static EventSystem current
        {
            get { return currentSystem; }
            set { currentSystem = value; }
        }

        /// <summary>The selected object; compares equal to null once it is destroyed.</summary>
        public GameObject currentSelectedGameObject
        {
            get { return selected; }
        }

        public void SetSelectedGameObject(GameObject selection)
        {
            selected = selection;
        }

        private void OnEnable()
        {
            enabledSystems.Add(this);
            if (!currentSystem)
                currentSystem = this;
        }

        private void OnDisable()
        {
            enabledSystems.Remove(this);
            if (ReferenceEquals(currentSystem, this))
                currentSystem = enabledSystems.FirstOrDefault(s => s);
        }

        /// <summary>Per-play state: no current event system.</summary>
        internal static void ResetState()
        {
            enabledSystems.Clear();
            currentSystem = null;
        }
    }
}
