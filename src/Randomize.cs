/*
 * Wraps one shared System.Random in static helpers that return random ints, floats, colors,
 * vectors and collection elements. The float, vector and color helpers all draw through Int,
 * Double and Float, so they all consume the same generator. Upper bounds are exclusive throughout,
 * following Random.Next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IxmeRio
{
    public class Randomize
    {
        /// <summary>
        /// Shared by every helper in this class, so all draws advance the same sequence.
        /// </summary>
        public static Random random = new Random();

        public static Int32 Int()
        {
            return random.Next();
        }

        public static Int32 Int(int maxValue)
        {
            return random.Next(maxValue);
        }

        public static Int32 Int(int minValue, int maxValue)
        {
            return random.Next(minValue, maxValue);
        }

        public static double Double()
        {
            return random.NextDouble();
        }

        public static float Float()
        {
            return (float)Double();
        }

        public static float Float(float maxValue)
        {
            return Float() * maxValue;
        }

        /// <summary>
        /// Scales a [0,1) draw to the span and shifts it: min 2 and max 5 give 2 + 3·u, a value in
        /// [2,5).
        /// </summary>
        public static float Float(float minValue, float maxValue)
        {
            return Float(maxValue - minValue) + minValue;
        }
        
        /// <summary>
        /// Int(0, 255) excludes 255, so each channel lies in 0..254.
        /// </summary>
        public static Color Color()
        {
            return new Color((byte)Int(0, 255), (byte)Int(0, 255), (byte)Int(0, 255));
        }

        public static Color Color(int minValue, int maxValue)
        {
            return new Color((byte)Int(minValue, maxValue), (byte)Int(minValue, maxValue), (byte)Int(minValue, maxValue));
        }

        /// <summary>
        /// When any channel is below minHighValue, one channel is picked at random and set to
        /// exactly minHighValue, while the other two stay as drawn. Int(1, 4) yields 1, 2 or 3, so
        /// one of the three branches below always runs.
        /// </summary>
        public static Color Color(int minValue, int maxValue, int minHighValue)
        {
            Color ReturnValue = Color(minValue, maxValue);

            if (ReturnValue.R < minHighValue || ReturnValue.G < minHighValue || ReturnValue.B < minHighValue)
            {
                var strongSpot = Int(1, 4);
                if (strongSpot == 1)
                    ReturnValue = new Color((byte)minHighValue, ReturnValue.G, ReturnValue.B);
                else if (strongSpot == 2)
                    ReturnValue = new Color(ReturnValue.R, (byte)minHighValue, ReturnValue.B);
                else if (strongSpot == 3)
                    ReturnValue = new Color(ReturnValue.R, ReturnValue.G, (byte)minHighValue);
            }

            return ReturnValue;
        }

        public static Vector2 Vector2(float minValue, float maxValue)
        {
            return new Vector2(Float(minValue, maxValue), Float(minValue, maxValue));
        }

        public static Vector2 Vector2(float minX, float maxX, float minY, float maxY)
        {
            return new Vector2(Float(minX, maxX), Float(minY, maxY));
        }
        
        public static Vector3 Vector3(float minValue, float maxValue)
        {
            return new Vector3(Vector2(minValue, maxValue), Float(minValue, maxValue));
        }

        /// <summary>
        /// Leaves Y at zero and randomizes only X and Z, giving a point on the XZ plane.
        /// </summary>
        public static Vector3 Vector3D2(float minValue, float maxValue)
        {
            return new Vector3(Float(minValue, maxValue), 0, Float(minValue, maxValue));
        }
        
        /// <summary>
        /// An empty array makes Int(0) return 0, and indexing it throws IndexOutOfRangeException;
        /// FromList does the same with an empty list, throwing ArgumentOutOfRangeException.
        /// </summary>
        public static T FromArray<T>(T[] Array)
        {
            return Array[Int(Array.Length)];
        }

        public static T FromList<T>(List<T> List)
        {
            return List[Int(List.Count)];
            
        }
    }
}
