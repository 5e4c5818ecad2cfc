// Stand-in for the Unity 4 engine: a fixed-size screen, the sleep setting, OnGUI drawing (recorded, not rendered)
// and ScriptableObject.
namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// Always 1280 by 720 in this stub, unlike Unity, which reports the real screen or window
        /// size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum ScaleMode
    {
        StretchToFill,
        ScaleAndCrop,
        ScaleToFit
    }

    public static class GUI
    {
        public static void DrawTexture(Rect position, Texture image)
        {
            DrawTexture(position, image, ScaleMode.StretchToFill);
        }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
        {
            // Only records the rectangle and texture and ignores scaleMode, whereas Unity draws
            // the texture.
            PlayerLoop.GuiDraws.Add(new System.Collections.Generic.KeyValuePair<Rect, Texture>(position, image));
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(System.Type type)
        {
            return (ScriptableObject)System.Activator.CreateInstance(type, true);
        }
    }
}
