// Stands in for Unity's event system (UnityEngine.EventSystems), fed by the host.
namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        static EventSystem instance;

        public static EventSystem current => instance ??= new EventSystem();

        // Host-facing: whether the pointer is over a UI element.
        public bool pointerOverUI;

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
        public bool IsPointerOverGameObject() => pointerOverUI;

        internal static void ResetCurrent() => instance = null;
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}
