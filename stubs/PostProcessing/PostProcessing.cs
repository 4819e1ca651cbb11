// Stand-in for Unity's post-processing stack (UnityEngine.PostProcessing): behaviour, profile, vignette (state only).

namespace UnityEngine.PostProcessing
{
    /// <summary>Camera component that applies a profile.</summary>
    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }

    /// <summary>A post-processing asset holding the effect models.</summary>
    public class PostProcessingProfile : Object
    {
        public VignetteModel vignette = new VignetteModel();
    }

    /// <summary>Vignette effect settings.</summary>
    public class VignetteModel
    {
        public struct Settings
        {
            public float intensity;
            public float smoothness;
        }

        public Settings settings { get; set; }
    }

    /// <summary>Helpers of the stack.</summary>
    public static class GraphicsUtils
    {
        public static void Destroy(Object obj)
        {
            if (obj != null) Object.Destroy(obj);
        }
    }
}
