// Stand-in for the game engine's UI package (UnityEngine.UI Text, Image, RawImage): plain data.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Font font;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class RawImage : Behaviour
    {
        public Texture2D texture;
    }
}
