// Stand-in for the engine's random numbers: Range with an exclusive int maximum and an inclusive
// float maximum.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random source = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : source.Next(minInclusive, maxExclusive);

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)source.NextDouble() * (maxInclusive - minInclusive);
    }
}
