// Stand-in for UnityEngine.UI (Graphic, Text, Image) and UnityEngine.EventSystems (EventSystem).
// Nothing is drawn; the host sets the pointer state that the input module would.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        public bool pointerOverUI; // stand-in only: the pointer is pressed over a UI object
        public GameObject currentSelectedGameObject { get; private set; }

        public bool IsPointerOverGameObject() => pointerOverUI;
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;

        void Awake()
        {
            current = this;
        }
    }
}
