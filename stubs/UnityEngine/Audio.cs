// Stand-in for Unity's AudioSource (UnityEngine): the speaker is the console, where Play prints
// the sound's object name.
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        /// <summary>Prints "Sound: name", the object's name without "(Clone)".</summary>
        public void Play()
        {
            Console.Out.WriteLine("Sound: " + gameObject.name.Replace("(Clone)", ""));
            Console.Out.Flush();
        }

        public void Stop() { }
    }
}
