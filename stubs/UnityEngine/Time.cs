// Stand-in for Unity's Time (UnityEngine): the frame driver advances it by each frame's step.
namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Scaled seconds since start: the sum of the frames' deltaTime.</summary>
        public static float time { get; private set; }

        /// <summary>This frame's step times timeScale.</summary>
        public static float deltaTime { get; private set; }

        public static float timeScale { get; set; } = 1f;

        /// <summary>Unscaled seconds since start: the sum of the frames' steps.</summary>
        public static float realtimeSinceStartup { get; private set; }

        internal static void Advance(float dt)
        {
            deltaTime = dt * timeScale;
            time += deltaTime;
            realtimeSinceStartup += dt;
        }

        internal static void Reset()
        {
            time = 0f;
            deltaTime = 0f;
            timeScale = 1f;
            realtimeSinceStartup = 0f;
        }
    }
}
