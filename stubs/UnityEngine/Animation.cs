// Stand-in for Unity's Animation and AnimationClip (UnityEngine): nothing moves; Play prints the
// clip it was asked to play.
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

        public bool Play()
        {
            return clip != null && Play(clip.name);
        }

        public bool Play(string animation)
        {
            Console.Out.WriteLine("Animation: " + animation);
            Console.Out.Flush();
            return true;
        }
    }
}
