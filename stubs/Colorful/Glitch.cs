// Stand-in for the Colorful image effects package: the Glitch camera effect (state only).

namespace Colorful
{
    /// <summary>Glitch image effect; only its enabled state matters here.</summary>
    public class Glitch : UnityEngine.MonoBehaviour
    {
    }
}
