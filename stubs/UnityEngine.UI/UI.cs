// Stand-in for UnityEngine.UI (headless .NET build): the uGUI components, nothing drawn.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Selectable : MonoBehaviour
    {
    }

    public class Button : Selectable
    {
    }

    public class Toggle : Selectable
    {
    }

    public class Slider : Selectable
    {
    }

    public class ScrollRect : MonoBehaviour
    {
    }

    public class CanvasScaler : MonoBehaviour
    {
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }
}
