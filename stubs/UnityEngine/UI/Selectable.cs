// Stand-in for UnityEngine.UI.Selectable (Unity UI package): interactable flag and selection through the current EventSystem.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        private bool isInteractable = true;

        public bool interactable
        {
            get { return isInteractable; }
            set { isInteractable = value; }
        }

        public virtual bool IsInteractable()
        {
            return isInteractable;
        }

        /// <summary>Makes this object the current event system's selected object, if there is a current event system.</summary>
        public virtual void Select()
        {
            EventSystem system = EventSystem.current;
            if (system)
                system.SetSelectedGameObject(gameObject);
        }
    }
}
