// Stand-in for UnityEngine.Random: seedable (Host.Seed) so that runs repeat.
namespace UnityEngine
{
    public static class Random
    {
        internal static System.Random rng = new System.Random();

        /// <summary>
        /// When max is below min this gives min, where Unity swaps the bounds.
        /// </summary>
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
        public static float Range(float min, float max) { return min + (max - min) * (float)rng.NextDouble(); }
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1) return v;
                }
            }
        }
    }
}
