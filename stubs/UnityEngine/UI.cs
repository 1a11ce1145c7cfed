// Stand-in of the Unity engine: the UI components the scripts use, holding their text and colour.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic { }

    public class InputField : Behaviour
    {
        public string text = "";
    }
}
