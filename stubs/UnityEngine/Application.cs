// Stand-in for Unity's Application (UnityEngine): Quit asks the host's loop to stop, and the
// bundle identifier is the one Game.csproj declares (as Unity's player settings do).
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>Stand-in extra: set by Quit, read by the host loop and the frame driver.</summary>
        public static bool quitRequested;

        public static string bundleIdentifier
        {
            get
            {
                return typeof(Application).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
                    .Where(a => a.Key == "BundleIdentifier").Select(a => a.Value).FirstOrDefault();
            }
        }

        public static void Quit()
        {
            PlayerPrefs.Save();
            quitRequested = true;
        }

        internal static void Reset() { quitRequested = false; }
    }
}
