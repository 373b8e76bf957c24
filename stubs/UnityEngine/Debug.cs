// Stand-in for Unity's Debug (UnityEngine): the log goes to the console, one line a message.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Write(message); }

        public static void LogWarning(object message) { Write("Warning: " + Text(message)); }

        public static void LogError(object message) { Write("Error: " + Text(message)); }

        private static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        private static void Write(object message)
        {
            Console.Out.WriteLine(Text(message));
            Console.Out.Flush();
        }
    }
}
