// Stand-in for the Unity engine's UI library (UnityEngine.UI): Graphic, Text and Image, state only.
namespace UnityEngine.UI
{
    /// <summary>Base of the drawn UI elements: tint colour.</summary>
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    /// <summary>A UI label.</summary>
    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    /// <summary>A UI picture.</summary>
    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }
}
