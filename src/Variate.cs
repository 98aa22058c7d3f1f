/*
 * Randomly scales a value by up to ±VariationPercent, given as a fraction, so f 50 with 0.1 lands
 * in [45, 55). Vector3 varies each component independently, and TimeSpan applies one such factor
 * to the ticks.
 */
using System;
using Microsoft.Xna.Framework;

namespace IxmeRio
{
    public class Variate
    {
        public static float Float(float f, float VariationPercent)
        {
            return f + (f * Randomize.Float(-VariationPercent, VariationPercent));
        }

        public static Vector3 Vector3(Vector3 v3, float VariationPercent)
        {
            return new Vector3(Float(v3.X, VariationPercent), Float(v3.Y, VariationPercent), Float(v3.Z, VariationPercent));
        }

        public static TimeSpan TimeSpan(TimeSpan ts, float VariationPercent)
        {
            return new System.TimeSpan(ts.Ticks + System.Convert.ToInt64(ts.Ticks * Randomize.Float(-VariationPercent, VariationPercent)));
        }
    }
}
