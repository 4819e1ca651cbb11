// Stand-in for the Unity engine (UnityEngine): Screen, Resolution, QualitySettings and Cursor, holding values the host and the scripts set.
namespace UnityEngine
{
    /// <summary>A display mode.</summary>
    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    /// <summary>The window: size, full-screen flag and the modes on offer (default 1920x1080).</summary>
    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
        public static bool fullScreen = true;

        /// <summary>The modes on offer, smallest first; the host may replace them.</summary>
        public static Resolution[] resolutions = new[]
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1366, height = 768, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };

        public static Resolution currentResolution
        {
            get { return new Resolution { width = width, height = height, refreshRate = 60 }; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    /// <summary>Graphics quality settings: vSyncCount only.</summary>
    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }

    /// <summary>The mouse cursor: visibility only.</summary>
    public static class Cursor
    {
        public static bool visible = true;
    }
}
