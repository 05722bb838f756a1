/*
 * Keeps a shared inflation factor that drifts by up to ±0.1 per update and is clamped to the range
 * 1 to 1.7. UpdateInflation prepares next week's value, seeding both values from the range 1 to
 * 1.35 while they still hold the -1 marker. NewWeekStarted then makes that prepared value current.
 */
using UnityEngine;
using Utils;

namespace Level
{
    public static class InflationState
    {
        private const float Min = 1;
        private const float Max = 1.7f;

        public static float Inflation = -1;
        public static float InflationNextWeek = -1;

        public static void UpdateInflation()
        {
            if (Inflation < 0)
            {
                Inflation = Random.Range(1f, 1.35f);
                InflationNextWeek = Inflation;
            }

            InflationNextWeek += Random.Range(-0.1f, 0.1f);
            // Example: a value of 1.68 plus a drift of 0.07 gives 1.75, which is clamped to 1.7.
            InflationNextWeek = Mathf.Clamp(InflationNextWeek, Min, Max);
        }

        public static void NewWeekStarted()
        {
            Utils.Console.PC.l($"Set Inflation Next Week: {InflationNextWeek}");
            Inflation = InflationNextWeek;
        }

        public static string ToString()
        {
            return $"Inflation: {Inflation}";
        }
    }
}
