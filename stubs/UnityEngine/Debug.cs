// Stand-in for Unity's engine (UnityEngine.Debug): the log prints to the console; debug rays draw nothing.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("{0}: {1}", exception.GetType().Name, exception.Message);
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}
