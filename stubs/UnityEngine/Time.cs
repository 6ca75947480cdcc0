// Stand-in for UnityEngine.Time, Debug and Logger: frame clock advanced by the engine loop, and logging to the console (own code).
using System;
using System.Diagnostics;

namespace UnityEngine
{
    /// <summary>
    /// Advance counts a frame and adds the real time since its last call, capped at a third of a
    /// second; Debug prints to the console.
    /// </summary>
    public static class Time
    {
        private static readonly Stopwatch _clock = Stopwatch.StartNew();
        private static float _last;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }

        public static float realtimeSinceStartup
        {
            get { return (float)_clock.Elapsed.TotalSeconds; }
        }

        internal static void Advance()
        {
            float now = realtimeSinceStartup;
            deltaTime = Math.Min(now - _last, 1f / 3f);
            _last = now;
            time += deltaTime;
            frameCount++;
        }
    }

    public class Logger
    {
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("[warning] " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("[error] " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("[exception] " + exception);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f)
        {
        }
    }
}
