// Stand-in for Unity's Animation and AnimationClip (UnityEngine): nothing moves; Play records
// and prints the clip it was asked to play, which then plays for its length.
using System;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length;
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        private float playEnd;

        /// <summary>Stand-in extra: the name of the last clip played.</summary>
        public string lastPlayed { get; private set; }

        /// <summary>True from Play until the clip's length has passed (until Stop when the played
        /// clip is not this Animation's clip).</summary>
        public bool isPlaying { get { return lastPlayed != null && Time.time < playEnd; } }

        public bool Play()
        {
            return clip != null && Play(clip.name);
        }

        public bool Play(string animation)
        {
            lastPlayed = animation;
            playEnd = clip != null && clip.name == animation ? Time.time + clip.length : float.PositiveInfinity;
            Console.Out.WriteLine("Animation: " + animation);
            Console.Out.Flush();
            return true;
        }

        public void Stop() { playEnd = 0f; }
    }
}
