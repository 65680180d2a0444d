// Stand-in for the Unity engine's input, screen, time, application and immediate-mode GUI
// members that the game's scripts call. The start sets the input and the screen size.
namespace UnityEngine
{
    public static class Input
    {
        internal static bool mouseButtonDown;
        internal static bool mouseButtonHeld;
        internal static bool keyDown;
        internal static bool keyHeld;

        public static Vector3 mousePosition { get; internal set; }

        /// <summary>A key or the mouse button is held.</summary>
        public static bool anyKey { get { return keyHeld || mouseButtonHeld; } }

        /// <summary>A key or the mouse button went down in this frame.</summary>
        public static bool anyKeyDown { get { return keyDown || mouseButtonDown; } }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseButtonDown;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && mouseButtonHeld;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 640;

        public static int height { get; set; } = 960;

        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Application
    {
        public static bool runInBackground { get; set; }
    }

    public static class Time
    {
        public static float deltaTime { get { return 0.02f; } }

        public static float fixedDeltaTime { get { return 0.02f; } }
    }

    public class Texture2D : Object
    {
    }

    public enum TextAnchor { UpperLeft, MiddleCenter }

    public enum FontStyle { Normal, Bold }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }

        public FontStyle fontStyle { get; set; }

        public int fontSize { get; set; }
    }

    public static class GUI
    {
        public static Color32 color { get; set; }

        /// <summary>True in the frame of a press inside the rect; GUI rects have their origin at
        /// the top left of the screen.</summary>
        public static bool Button(Rect position, Texture2D image, GUIStyle style)
        {
            return Input.GetMouseButtonDown(0) && position.Contains(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
        }
    }
}
