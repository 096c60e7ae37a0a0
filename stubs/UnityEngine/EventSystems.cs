// Stand-in for the Unity engine's UI EventSystem: only whether the current touch is over the UI
// (the host or a test says so when it adds the touch with Input.AddTouch(pos, overUI: true)).
namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        private static readonly EventSystem _current = new EventSystem();

        public static EventSystem current
        {
            get { return _current; }
        }

        public bool IsPointerOverGameObject()
        {
            return Input.IsPointerOverUI;
        }
    }
}
