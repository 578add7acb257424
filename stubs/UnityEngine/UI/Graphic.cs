// Stand-in for UnityEngine.UI.Graphic, Image and Text (Unity UI package): colour, sprite and text holders; nothing is drawn.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        private Color tint = Color.white;

        public virtual Color color
        {
            get { return tint; }
            set { tint = value; }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic
    {
        private string content = "";

        public string text
        {
            get { return content; }
            set { content = value ?? ""; }
        }
    }
}
