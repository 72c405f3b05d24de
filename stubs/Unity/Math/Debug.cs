// Stand-in for Unity's Debug: log messages go to standard output, warnings and errors with a
// prefix. No console window, stack traces, contexts or drawing.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(Text(message));
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + Text(message));
        public static void LogError(object message) => Console.WriteLine("Error: " + Text(message));

        static string Text(object message) => message == null ? "Null" : message.ToString();
    }
}
