// Stand-in for the Unity 4 engine: Resources reads the game's Resources/ folder (shipped beside the
// assemblies); art that is missing comes back as a blank placeholder.
using System;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
        public byte[] bytes { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>The folder read: the RESOURCES_PATH setting, else Resources/ beside the assemblies.</summary>
        public static string Root
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("RESOURCES_PATH");
                return string.IsNullOrEmpty(path) ? Path.Combine(AppContext.BaseDirectory, "Resources") : path;
            }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string basePath = Path.Combine(Root, path);
            foreach (string ext in new[] { ".txt", ".json", ".bytes", ".xml" })
            {
                if (File.Exists(basePath + ext) && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
                {
                    byte[] data = File.ReadAllBytes(basePath + ext);
                    return new TextAsset { name = Path.GetFileName(path), bytes = data, text = System.Text.Encoding.UTF8.GetString(data) };
                }
            }
            if (systemTypeInstance == typeof(Texture2D) || systemTypeInstance == typeof(Texture))
                return new Texture2D(1, 1) { name = Path.GetFileName(path) };
            return null;
        }
    }
}
