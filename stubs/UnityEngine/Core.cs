// Stand-in for the Unity engine (not the engine): random numbers, time, log and attributes.
using System;

namespace UnityEngine
{
    public static class Random
    {
        /// <summary>
        /// Seeded the same at each start and Engine.Reset, so that a run can be repeated.
        /// </summary>
        internal static System.Random generator = new System.Random(0);

        /// <summary>
        /// Both ends included.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * (float)(generator.Next(int.MaxValue) / (double)(int.MaxValue - 1));

        public static int Range(int minInclusive, int maxExclusive) => generator.Next(minInclusive, maxExclusive);
    }

    public static class Time
    {
        public static float time => (float)Engine.now;

        public static float deltaTime => Engine.Step;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine("warning: " + message);

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}
