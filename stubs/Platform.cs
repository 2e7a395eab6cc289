// Stand-in for Unity: the window, display, application settings, input and renderer, with no real
// window, screen or graphics behind them.
using System.Net.NetworkInformation;

namespace UnityEngine
{
    public enum FullScreenMode
    {
        FullScreenWindow,
        MaximizedWindow,
        Windowed
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1024;
        public static int height { get; private set; } = 768;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.Windowed;

        // As in Unity, switching full screen on or off picks the matching mode.
        public static bool fullScreen
        {
            get => fullScreenMode != FullScreenMode.Windowed;
            set { if (value != fullScreen) fullScreenMode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed; }
        }

        /// <summary>
        /// The size and mode change at once here; Unity applies a resolution switch when the
        /// current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreenMode = fullscreenMode;
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            SetResolution(width, height, fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed);
        }
    }

    public class Display
    {
        public static Display main = new Display();
        /// <summary>
        /// Fixed at 1920x1080, where Unity reports the monitor's native resolution.
        /// </summary>
        public int systemWidth = 1920;
        public int systemHeight = 1080;
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        public static NetworkReachability internetReachability =>
            NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;

        public static void Quit()
        {
            Player.HasQuit = true;
        }
    }

    public static class QualitySettings
    {
        public static int antiAliasing;
    }

    public static class Input
    {
        public static Vector3 mousePosition;
    }

    public class Renderer : Component
    {
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
        public bool receiveShadows = true;
    }

    public class Camera : Component
    {
    }

    public static class RectTransformUtility
    {
        // Only screen space is modelled: a null camera, as with an overlay canvas.
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? worldPoint : throw new System.NotSupportedException("The stand-in has no camera projection.");
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off,
        On
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Slider : Component
    {
        public float value;
    }
}
