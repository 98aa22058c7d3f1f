/*
 * Collects stateless helpers used across the game: smoothing height grids, mixing and clamping
 * colors, converting directions and angles, moving points toward targets, intersecting line
 * segments, and formatting numbers, times and text. Most are pure functions of their arguments.
 * GetScreenSize, GetScreenSizeAsPoint and CursorRay read the shared graphics manager on IxmeRio,
 * and CursorRay also reads the active UI cursor. SmoothHeightPlane and its Fast variant replace
 * the caller's array through their ref parameter, and SetEffectOnModel changes the model it is
 * given.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace IxmeRio
{
    /// <summary>
    /// A bunch of useful functions I could reach from everywhere.
    /// </summary>
    public static class Tools
    {
        /// <summary>
        /// Smooths the heightplane 
        /// </summary>
        public static void SmoothHeightPlane(ref float[,] HeightData, int Iterations)
        {
            // Sized once from the input and reused for every iteration as the output buffer; each
            // pass ends by copying it, so the next pass reads only the finished previous one.
            float[,] HeightData2 = new float[HeightData.GetLength(0), HeightData.GetLength(1)];

            // Each cell becomes the mean of its eight neighbours, not counting itself. Neighbours
            // past the grid edge throw IndexOutOfRangeException, and the catches leave them out of
            // the count. An Iterations value of 0 leaves the array untouched.
            for (int it = 0; it < Iterations; it++)
            {
                for (int x = 0; x < HeightData.GetLength(0); x++)
                {
                    for (int y = 0; y < HeightData.GetLength(1); y++)
                    {
                        int succeeded = 8;
                        float result = 0;

                        try { result += HeightData[x - 1, y]; }
                        catch { succeeded -= 1; }

                        try { result += HeightData[x - 1, y - 1]; }
                        catch { succeeded -= 1; }

                        try { result += HeightData[x, y - 1]; }
                        catch { succeeded -= 1; }

                        try { result += HeightData[x + 1, y - 1]; }
                        catch { succeeded -= 1; }

                        try { result += HeightData[x + 1, y]; }
                        catch { succeeded -= 1; }

                        try { result += HeightData[x + 1, y + 1]; }
                        catch { succeeded -= 1; }

                        try { result += HeightData[x, y + 1]; }
                        catch { succeeded -= 1; }

                        try { result += HeightData[x - 1, y + 1]; }
                        catch { succeeded -= 1; }

                        // Corners have 3 neighbours and edges have 5: for corner (0,0) with
                        // neighbours 3, 5 and 7, the new value is 15 / 3 = 5. A 1x1 grid has no
                        // neighbours, giving 0 / 0, which is NaN.
                        HeightData2[x, y] = result / succeeded;
                    }
                }
                // Assigning through ref points the caller's variable at the new copy, not at the
                // array that was passed in.
                HeightData = (float[,])HeightData2.Clone();
            }
        }

        /// <summary>
        /// Uses the same scheme with only the four edge-sharing neighbours, so interior cells
        /// average 4 values, edge cells 3 and corner cells 2.
        /// </summary>
        public static void SmoothHeightPlaneFast(ref float[,] HeightData, int Iterations)
        {
            float[,] HeightData2 = new float[HeightData.GetLength(0), HeightData.GetLength(1)];

            for (int it = 0; it < Iterations; it++)
            {
                for (int x = 0; x < HeightData.GetLength(0); x++)
                {
                    for (int y = 0; y < HeightData.GetLength(1); y++)
                    {
                        int succeeded = 4;
                        float result = 0;

                        try { result += HeightData[x - 1, y]; }
                        catch { succeeded -= 1; }

                        try { result += HeightData[x, y - 1]; }
                        catch { succeeded -= 1; }

                        try { result += HeightData[x + 1, y]; }
                        catch { succeeded -= 1; }

                        try { result += HeightData[x, y + 1]; }
                        catch { succeeded -= 1; }

                        HeightData2[x, y] = result / succeeded;
                    }
                }
                HeightData = (float[,])HeightData2.Clone();
            }
        }

        public static Color ColorAlphaChange(Color SourceColor, byte AlphaValue)
        {
            return new Color(SourceColor.R, SourceColor.G, SourceColor.B, (byte)MathHelper.Clamp(AlphaValue, 0, 255));
        }

        /// <summary>
        /// Reports the preferred back-buffer size set on the graphics manager, which is the
        /// requested size rather than a value read from the device viewport.
        /// </summary>
        public static Vector2 GetScreenSize()
        {
            return new Vector2(IxmeRio.graphics.PreferredBackBufferWidth, IxmeRio.graphics.PreferredBackBufferHeight);
        }

        public static Point GetScreenSizeAsPoint()
        {
            return new Point(IxmeRio.graphics.PreferredBackBufferWidth, IxmeRio.graphics.PreferredBackBufferHeight);
        }

        public static Rectangle OffsetRectangle(Rectangle Source, Vector2 Offset)
        {
            // X is added but Y is subtracted, so a positive Offset.Y moves the rectangle up on
            // screen; each sum is truncated to int after the addition.
            return new Rectangle((int)(Source.X + Offset.X), (int)(Source.Y - Offset.Y), Source.Width, Source.Height);
        }

        public static float MakePositive(float number)
        {
            if (number > 0)
                return number;
            else
                return number * -1;
        }

        public static int MakePositive(int number)
        {
            if (number > 0)
                return number;
            else
                return number * -1;
        }

        public static float MakeNegative(float number)
        {
            if (number < 0)
                return number;
            else
                return number * -1;
        }

        public static int MakeNegative(int number)
        {
            if (number < 0)
                return number;
            else
                return number * -1;
        }

        public static Vector3 V3InvertY(Vector3 source)
        {
            return new Vector3(source.X, -source.Y, source.Z);
        }

        public static Vector2 V2InvertY(Vector2 source)
        {
            return new Vector2(source.X, -source.Y);
        }

        /// <summary>
        /// Steps Value toward Target by Amount without passing it: Value 10, Target 4 and Amount 3
        /// give 7, while Value 5 would reach 2, so 4 is returned instead. A Value equal to Target
        /// is returned as is.
        /// </summary>
        public static float TendTo(float Value, float Target, float Amount)
        {
            if (Value > Target)
                if ((Value -= Amount) < Target)
                    return Target;

            if (Value < Target)
                if ((Value += Amount) > Target)
                    return Target;


            return Value;
        }

        /// <summary>
        /// Transform direction to Vector2
        /// </summary>
        public static Vector2 DirectionToVector(Direction direction)
        {
            // North is negative Y. Diagonals use 0.5 components, so their length is about 0.71
            // rather than 1. All, None and any unlisted value give zero.
            switch (direction)
            {
                case Direction.West:
                    return new Vector2(-1, 0);
                case Direction.East:
                    return new Vector2(1, 0);
                case Direction.North:
                    return new Vector2(0, -1);
                case Direction.South:
                    return new Vector2(0, 1);
                case Direction.All:
                    return new Vector2(0, 0);
                case Direction.None:
                    return new Vector2(0, 0);
                case Direction.NorthWest:
                    return new Vector2(-0.5f, -0.5f);
                case Direction.NorthEast:
                    return new Vector2(0.5f, -0.5f);
                case Direction.SouthWest:
                    return new Vector2(-0.5f, 0.5f);
                case Direction.SouthEast:
                    return new Vector2(0.5f, 0.5f);
                default:
                    return new Vector2(0, 0);
            }
        }

        /// <summary>
        /// Transform direction to Rotation Matrix
        /// </summary>
        public static Matrix DirectionToRotationMatrix(Direction direction)
        {
            // Angles are measured from East, which maps to the identity: North is +90°, West 180°
            // and South -90°, and the diagonals sit at the 45° steps between them.
            switch (direction)
            {
                case Direction.West:
                    return Matrix.CreateRotationZ(MathHelper.ToRadians(180));
                case Direction.East:
                    return Matrix.Identity;
                case Direction.North:
                    return Matrix.CreateRotationZ(MathHelper.ToRadians(90));
                case Direction.South:
                    return Matrix.CreateRotationZ(MathHelper.ToRadians(-90));
                case Direction.All:
                    return Matrix.Identity;
                case Direction.None:
                    return Matrix.Identity;
                case Direction.NorthWest:
                    return Matrix.CreateRotationZ(MathHelper.ToRadians(135));
                case Direction.NorthEast:
                    return Matrix.CreateRotationZ(MathHelper.ToRadians(45));
                case Direction.SouthWest:
                    return Matrix.CreateRotationZ(MathHelper.ToRadians(-135));
                case Direction.SouthEast:
                    return Matrix.CreateRotationZ(MathHelper.ToRadians(-45));
                default:
                    return Matrix.Identity;
            }
        }

        /// <summary>
        /// Turns something towards something else
        /// </summary>
        public static float TurnToFace(Vector2 position, Vector2 faceThis, float currentAngle, float turnSpeed)
        {
            float x = faceThis.X - position.X;
            float y = faceThis.Y - position.Y;

            // Atan2 takes the offset's Y and then X, giving the heading from position to faceThis
            // in the range -π..π.
            float targetAngle = (float)Math.Atan2(y, x);

            // Wrapping the difference makes the turn go the shorter way round, and the clamp
            // limits each call to turnSpeed radians: current 0, target π/2 and speed 0.1 return
            // 0.1.
            float difference = WrapAngle(targetAngle - currentAngle);
            difference = MathHelper.Clamp(difference, -turnSpeed, turnSpeed);

            return WrapAngle(currentAngle + difference);
        }

        /// <summary>
        /// Adds or subtracts 2π until the angle lies in -π..π, so 4 becomes about 4 - 6.283 =
        /// -2.283.
        /// </summary>
        public static float WrapAngle(float radians)
        {
            while (radians < -MathHelper.Pi)
            {
                radians += MathHelper.TwoPi;
            }
            while (radians > MathHelper.Pi)
            {
                radians -= MathHelper.TwoPi;
            }
            return radians;
        }

        public static Vector2 Follow(Vector2 source, Vector2 target, float movespeed)
        {
            Vector2 offset = target - source;
            // A zero offset (source equals target) is not normalized, so the result is zero.
            if (offset != Vector2.Zero) { offset.Normalize(); }
           // The result has length equal to the magnitude of movespeed unless source equals
           // target, so a single step can carry past the target.
           return offset * movespeed;
        }

        /// <summary>
        /// Works the same as Follow in three dimensions, including the zero result when source
        /// equals target.
        /// </summary>
        public static Vector3 Follow3D(Vector3 source, Vector3 target, float movespeed)
        {
            Vector3 offset = (target - source);
            if (offset != Vector3.Zero) { offset.Normalize(); }
            return offset * movespeed;
        }

        /// <summary>
        /// Gives a direction from positions that are on the XZ-plane.
        /// </summary>
        public static float GetDirectionToCentre(Vector3 Position)
        {
            // Atan of X / Z gives an angle in -π/2..π/2, and the branches below choose the
            // quadrant. A Z of 0 makes X / Z infinite, so a is ±π/2, and an X and Z that are both
            // 0 give NaN.
            float a = (float)Math.Atan(Position.X / Position.Z);
            // Position (1, 0, 1) gives a = π/4 and returns -π/4, while (1, 0, -1) gives a = -π/4
            // and returns π + π/4.
            if (Position.X > 0)
                if (Position.Z > 0)
                    return (-a);
                else
                    return MathHelper.Pi - a;
            else
                if (Position.Z > 0)
                    return MathHelper.TwoPi - a;
                else
                    return MathHelper.Pi - a;
        }

        /// <summary>
        /// Clamps one color to within the limits
        /// </summary>
        public static Color ClampColor(Color Color, byte minValue, byte maxValue)
        {
            // Rebuilds the color from three channels only, so the result is opaque and the source
            // alpha is not kept.
            return new Color(
                Convert.ToByte(MathHelper.Clamp(Color.R, minValue, maxValue)),
                Convert.ToByte(MathHelper.Clamp(Color.G, minValue, maxValue)),
                Convert.ToByte(MathHelper.Clamp(Color.B, minValue, maxValue)));
        }

        /// <summary>
        /// Clamps one color to within the limits
        /// </summary>
        public static Color ClampColor(Color Color, int minValue, int maxValue)
        {
            // Convert.ToByte throws OverflowException when a clamped channel is outside 0..255,
            // which happens when minValue is above 255 or maxValue is below 0.
            return new Color(
                Convert.ToByte(MathHelper.Clamp(Color.R, minValue, maxValue)),
                Convert.ToByte(MathHelper.Clamp(Color.G, minValue, maxValue)),
                Convert.ToByte(MathHelper.Clamp(Color.B, minValue, maxValue)));
        }


        /// <summary>
        /// Clamps one color to within the limits
        /// </summary>
        public static Color ClampColor(Color Color, float minValue, float maxValue)
        {
            // Convert.ToByte rounds a fractional clamp bound to the nearest byte, with halves
            // going to the even neighbour, so a minValue of 10.5 turns a channel of 0 into 10.
            return new Color(
                Convert.ToByte(MathHelper.Clamp(Color.R, minValue, maxValue)),
                Convert.ToByte(MathHelper.Clamp(Color.G, minValue, maxValue)),
                Convert.ToByte(MathHelper.Clamp(Color.B, minValue, maxValue)));
        }

        /// <summary>
        /// Clamps one Vector2 with limits
        /// </summary>
        public static Vector2 ClampV2(Vector2 source, Vector2 min, Vector2 max)
        {
            return new Vector2(MathHelper.Clamp(source.X, min.X, max.X), MathHelper.Clamp(source.Y, min.Y, max.Y));
        }

        /// <summary>
        /// Clamps one Vector3 with limits
        /// </summary>
        public static Vector3 ClampV3(Vector3 source, Vector3 min, Vector3 max)
        {
            return new Vector3(MathHelper.Clamp(source.X, min.X, max.X), MathHelper.Clamp(source.Y, min.Y, max.Y), MathHelper.Clamp(source.Z, min.Z, max.Z));
        }

        /// <summary>
        /// 112 % 100 is 12, so 112 gives "112th". C# remainders keep the sign of the number, so
        /// every negative number gets "th": -1 gives "-1th".
        /// </summary>
        public static string GetPrefix(int Number)
        {          
            // 11, 12 and 13 take "th"; other numbers ending in 1, 2 or 3 take "st", "nd" or "rd".
            if (Number % 10 == 1 && Number % 100 != 11)
                return Number.ToString() + "st";
            else if (Number % 10 == 2 && Number % 100 != 12)
                return Number.ToString() + "nd";
            else if (Number % 10 == 3 && Number % 100 != 13)
                return Number.ToString() + "rd";
            else
                return Number.ToString() + "th";
        }

        /// <summary>
        /// Accepts exactly four dot-separated parts that each convert to 0..255. Any conversion
        /// failure, including an empty part or a null string, is caught and reported as false.
        /// Convert.ToInt32 tolerates leading zeros and surrounding spaces, so a part like " 007"
        /// passes as 7.
        /// </summary>
        public static bool IfStringIsIP(string ip)
        {
            try
            {
                string[] iplist = ip.Split('.');
                if (iplist.Length != 4)
                    return false;
                foreach (string s in iplist)
                {
                    if (Convert.ToInt32(s) > 255 || Convert.ToInt32(s) < 0)
                        return false;
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds the gap between the brightest channel and 255 to every channel, so the brightest
        /// becomes 255 and the others keep their differences: (100, 50, 20) gains 155 and becomes
        /// (255, 205, 175). No sum can exceed 255, since no channel is above the brightest.
        /// </summary>
        public static Color EnlightenColor(Color source)
        {
            var maxValue = source.R;

            if (source.G > maxValue) maxValue = source.G;
            if (source.B > maxValue) maxValue = source.B;

            return new Color((byte)(source.R + (255 - maxValue)), (byte)(source.G + (255 - maxValue)), (byte)(source.B + (255 - maxValue)), source.A);
        }

        /// <summary>
        /// Treats both lines as segments from StartPoint to EndPoint and solves for the fractions
        /// u1 and u2 along each segment where they cross. intersectionPoint is left at zero
        /// whenever false is returned.
        /// </summary>
        public static bool CheckCollisionLine(Line line1, Line line2, out Vector2 intersectionPoint)
        {
            intersectionPoint = new Vector2();
            double u1, u2;

            double denominator = (line1.EndPoint.X - line1.StartPoint.X) * (line2.EndPoint.Y - line2.StartPoint.Y) - (line1.EndPoint.Y - line1.StartPoint.Y) * (line2.EndPoint.X - line2.StartPoint.X);

            // A zero cross product means the segments are parallel or collinear, and both cases
            // count as no intersection, even when collinear segments overlap.
            if (denominator == 0)
                return false;

            var numerator1 = (line1.StartPoint.Y - line2.StartPoint.Y) * (line2.EndPoint.X - line2.StartPoint.X) - (line1.StartPoint.X - line2.StartPoint.X) * (line2.EndPoint.Y - line2.StartPoint.Y);
            u1 = numerator1 / denominator;

            var numerator2 = (line1.StartPoint.Y - line2.StartPoint.Y) * (line1.EndPoint.X - line1.StartPoint.X) - (line1.StartPoint.X - line2.StartPoint.X) * (line1.EndPoint.Y - line1.StartPoint.Y);
            u2 = numerator2 / denominator;

            // Fractions outside 0..1 put the crossing beyond an end of a segment, while touching
            // exactly at an endpoint (0 or 1) still counts.
            if (u1 < 0 || u1 > 1 || u2 < 0 || u2 > 1)
                return false;

            // The point is found on line1 alone, as its start plus u1 times its direction, so a u1
            // of 0.5 gives the midpoint of line1.
            intersectionPoint = new Vector2((float)(line1.StartPoint.X + u1 * (line1.EndPoint.X - line1.StartPoint.X)), (float)(line1.StartPoint.Y + u1 * (line1.EndPoint.Y - line1.StartPoint.Y)));
            return true;
        }

        /// <summary>
        /// Scans start positions from the last one that fits back to 0 and compares with string ==,
        /// which is ordinal. A searchfor longer than line returns -1 without any comparison, and an
        /// empty searchfor returns line.Length.
        /// </summary>
        public static int LastIndexOf(string line, string searchfor)
        {
            for (int i = line.Length - searchfor.Length; i >= 0; i--)
            {
                if (line.Substring(i, searchfor.Length) == searchfor)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Assigns the same Effect instance to every mesh part, so parameters set on it afterwards
        /// apply to all parts. The model is changed in place, and the same model is returned.
        /// </summary>
        public static Model SetEffectOnModel(Model model, Effect effect)
        {
            foreach (ModelMesh mm in model.Meshes)
            {
                foreach (ModelMeshPart mmp in mm.MeshParts)
                    mmp.Effect = effect;
            }

            return model;
        }

        /// <summary>
        /// The casts truncate toward zero, so (1.9, -0.5) becomes (1, 0).
        /// </summary>
        public static Point V2toPoint(Vector2 input)
        {
            return new Point((int)input.X, (int)input.Y);
        }

        public static Vector2 PointToV2(Point input)
        {
            return new Vector2(input.X, input.Y);
        }

        /// <summary>
        /// SmoothStep eases each component, so movement along lerpAmount starts and ends slowly
        /// instead of running at a constant rate.
        /// </summary>
        public static Vector2 SmoothLerpV2(Vector2 source, Vector2 target, float lerpAmount)
        {
            return new Vector2(MathHelper.SmoothStep(source.X, target.X, lerpAmount), MathHelper.SmoothStep(source.Y, target.Y, lerpAmount));
        }

        public static Vector3 SmoothLerpV3(Vector3 source, Vector3 target, float lerpAmount)
        {
            return new Vector3(MathHelper.SmoothStep(source.X, target.X, lerpAmount), MathHelper.SmoothStep(source.Y, target.Y, lerpAmount), MathHelper.SmoothStep(source.Z, target.Z, lerpAmount));
        }

        /// <summary>
        /// Unprojects the active UI cursor position at depths 0 and 1 through the given projection
        /// and view, with an identity world matrix, and casts a ray from the near point toward the
        /// far point.
        /// </summary>
        public static Ray CursorRay(Vector2 CursorPosition, Matrix projection, Matrix view)
        {
            Vector3 nearSource = new Vector3(UI.ActiveUI.Cursor.Position, 0f);
            Vector3 farSource = new Vector3(UI.ActiveUI.Cursor.Position, 1f);

            Vector3 nearPoint = IxmeRio.graphics.GraphicsDevice.Viewport.Unproject(nearSource, projection, view, Matrix.Identity);
            Vector3 farPoint = IxmeRio.graphics.GraphicsDevice.Viewport.Unproject(farSource, projection, view, Matrix.Identity);

            // Normalized so that the ray direction has unit length.
            Vector3 direction = farPoint - nearPoint;
            direction.Normalize();

            return new Ray(nearPoint, direction);
        }

        /// <summary>
        /// Each channel is interpolated separately and truncated by the byte cast, so halfway from
        /// 0 to 255 gives 127.
        /// </summary>
        public static Color ColorLerp(Color source, Color target, float phase)
        {
            return new Color((byte)MathHelper.Lerp(source.R, target.R, phase), (byte)MathHelper.Lerp(source.G, target.G, phase), (byte)MathHelper.Lerp(source.B, target.B, phase), (byte)MathHelper.Lerp(source.A, target.A, phase));
        }

        /// <summary>
        /// Integer averaging rounds down, so channels of 255 and 0 mix to 127.
        /// </summary>
        public static Color ColorMix(Color source, Color target)
        {
            return new Color((byte)((source.R + target.R) / 2), (byte)((source.G + target.G) / 2), (byte)((source.B + target.B) / 2), (byte)((source.A + target.A) / 2));
        }

        /// <summary>
        /// A phase of 0 returns source and 1 returns target; in between, each channel is weighted
        /// linearly and truncated to a byte.
        /// </summary>
        public static Color ColorMix(Color source, Color target, float phase)
        {
            return new Color((byte)(target.R * phase + source.R * (1 - phase)), (byte)(target.G * phase + source.G * (1 - phase)), (byte)(target.B * phase + source.B * (1 - phase)), (byte)(target.A * phase + source.A * (1 - phase)));
        }

        /// <summary>
        /// Keeps only the last NumberOfLines lines, split on '\n', so "a\nb\nc" with 2 gives
        /// "b\nc". Input with no more lines than that is returned unchanged.
        /// </summary>
        public static string LineClamp(string input, int NumberOfLines)
        {
            var allLines = input.Split('\n');

            if (allLines.Length <= NumberOfLines)
                return input;
            else
            {
                String output = "";

                for (var i = allLines.Length - NumberOfLines; i < allLines.Length; i++)
                    output += allLines[i] + "\n";

                // Drops the '\n' appended after the last kept line.
                output = output.Substring(0, output.Length - 1);

                return output;
            }
        }

        public static PlayerIndexExtended PItoPIE(PlayerIndex pi)
        {
            // Each player maps to the same player, the reverse of PIEtoPI.
            switch (pi)
            {
                case PlayerIndex.Four:
                    return PlayerIndexExtended.Four;
                case PlayerIndex.One:
                    return PlayerIndexExtended.One;
                case PlayerIndex.Three:
                    return PlayerIndexExtended.Three;
                case PlayerIndex.Two:
                    return PlayerIndexExtended.Two;
            }
            return PlayerIndexExtended.None;
        }

        public static PlayerIndex PIEtoPI(PlayerIndexExtended pie)
        {
            switch (pie)
            {
                case PlayerIndexExtended.One:
                    return PlayerIndex.One;
                case PlayerIndexExtended.Two:
                    return PlayerIndex.Two;
                case PlayerIndexExtended.Three:
                    return PlayerIndex.Three;
                case PlayerIndexExtended.Four:
                    return PlayerIndex.Four;
            }
            // Any value other than One to Four, such as None, falls back to PlayerIndex.One.
            return PlayerIndex.One;
        }

        public static string TimeFormat(TimeSpan time)
        {
            string result = "";
            if (time.Hours > 0)
                result += time.Hours.ToString("00") + "h ";
            if (time.Minutes > 0)
                result += time.Minutes.ToString("00") + "m ";
            // Hours and minutes appear only when nonzero, while seconds always show two digits
            // plus one tenths digit from milliseconds / 100: 1 minute 5.37 seconds gives "01m
            // 05.3s".
            result += time.Seconds.ToString("00") + "." + ((time.Milliseconds) / 100) + "s";

            return result;
        }
    }
}
