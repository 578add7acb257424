// Stand-in for UnityEngine.Application, Screen, Cursor, GUI and Resources (Unity engine).
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer,
        WindowsPlayer,
        LinuxPlayer
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            // Always LinuxPlayer here; Unity reports the real platform.
            get { return RuntimePlatform.LinuxPlayer; }
        }

        /// <summary>Ends the host's run after this frame.</summary>
        public static void Quit()
        {
            Runtime.Quit();
        }

        /// <summary>No browser here: the address is printed.</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Opening " + url);
        }
    }

    public static class Screen
    {
        private static readonly int[,] modes = { { 1024, 768 }, { 1152, 864 }, { 1280, 720 }, { 1280, 800 }, { 1280, 960 }, { 1360, 768 }, { 1366, 768 }, { 1400, 1050 }, { 1440, 900 }, { 1600, 900 }, { 1680, 1050 }, { 1920, 1080 } };

        public static Resolution currentResolution { get; private set; }
        public static bool fullScreen { get; set; }

        /// <summary>The display's modes, the largest last.</summary>
        public static Resolution[] resolutions
        {
            // A fixed list at 60 Hz; Unity reads the display's modes.
            get { return Enumerable.Range(0, modes.GetLength(0)).Select(i => new Resolution { width = modes[i, 0], height = modes[i, 1], refreshRate = 60 }).ToArray(); }
        }

        public static int width
        {
            get { return currentResolution.width; }
        }

        public static int height
        {
            get { return currentResolution.height; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // Applied at once here; Unity switches resolution only after the current frame.
            currentResolution = new Resolution { width = width, height = height, refreshRate = 60 };
            fullScreen = fullscreen;
        }

        internal static void ResetState()
        {
            currentResolution = new Resolution { width = 1920, height = 1080, refreshRate = 60 };
            fullScreen = true;
        }
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public static class GUI
    {
        /// <summary>
        /// Draws nothing here, unlike Unity.
        /// </summary>
        public static void Box(Rect position, string text) { }
    }

    public class TextAsset : Object
    {
        public string text { get; }

        public TextAsset(string text)
        {
            this.text = text;
        }
    }

    public static class Resources
    {
        /// <summary>Assets under a Resources folder, shipped as embedded resources of the loaded assemblies.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string suffix = "Resources." + path.Replace('/', '.') + ".";
            foreach (Assembly a in System.AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.IsDynamic)
                    continue;
                string name = a.GetManifestResourceNames().FirstOrDefault(n => n.Contains(suffix));
                // Any T other than TextAsset gives null here; Unity loads other asset types too.
                if (name != null && typeof(T) == typeof(TextAsset))
                {
                    using (var reader = new StreamReader(a.GetManifestResourceStream(name)))
                        return (T)(Object)new TextAsset(reader.ReadToEnd()) { name = path };
                }
            }
            return null;
        }
    }
}
