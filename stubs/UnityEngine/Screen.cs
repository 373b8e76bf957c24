// Stand-in for Unity's Screen (UnityEngine): the game's 320 x 480 portrait screen.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 320; } }
        public static int height { get { return 480; } }
    }
}
