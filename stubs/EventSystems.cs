// Stand-in for Unity's event system (UnityEngine.EventSystems): it only tells whether this frame's
// press, set by the host, lies over the UI.
namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();
        public bool IsPointerOverGameObject() => Input.overUI;
        public bool IsPointerOverGameObject(int pointerId) => Input.overUI;
    }
}
