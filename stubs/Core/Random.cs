// Stand-in for the engine's random numbers, UnityEngine.Random.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        // From min to max, both included.
        public static float Range(float min, float max)
        {
            double u = generator.Next(0, int.MaxValue) / (double)(int.MaxValue - 1);
            return (float)(min + u * (max - min));
        }

        // From min included to max excluded (min when they are equal).
        public static int Range(int min, int max)
        {
            return max <= min ? min : generator.Next(min, max);
        }
    }
}
