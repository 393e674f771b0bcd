// Stand-in for the engine's console: each line is kept in Engine.Log and, while Engine.Echo is
// on, written out.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(string level, object message)
        {
            string line = level + ": " + (message ?? "Null");
            Engine.Log.Add(line);
            if (Engine.Echo) Console.WriteLine(line);
        }

        public static void Log(object message) => Write("Log", message);

        public static void LogWarning(object message) => Write("Warning", message);

        public static void LogError(object message) => Write("Error", message);

        public static void LogException(Exception exception) => Write("Exception", exception);
    }
}
