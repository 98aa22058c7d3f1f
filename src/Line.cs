/*
 * A 2D segment used for facing tests, angle, length and segment-against-segment intersection. Its
 * two endpoints are its only geometric state. The midpoint, bounding extremes and 3D forms are
 * recomputed on each read, so changing StartPoint or EndPoint updates all of them. Facing in
 * IsDirection depends on endpoint order unless DoubleSided is set, and Add returns a moved copy
 * rather than moving this line.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IxmeRio
{
    public class Line
    {
        private Vector2 v2StartPoint, v2EndPoint;
        private bool bDoubleSided = false;

        public Vector2 StartPoint { get { return v2StartPoint; } set { v2StartPoint = value; } }

        public Vector2 EndPoint { get { return v2EndPoint; } set { v2EndPoint = value; } }

        /// <summary>
        /// This is the average of the endpoints: start (0,0) and end (4,2) give (0,0) - (-4,-2)/2 =
        /// (2,1).
        /// </summary>
        public Vector2 Middlepoint { get { return v2StartPoint - (v2StartPoint - v2EndPoint) / 2; } }

        /// <summary>
        /// Places the point on the XZ plane with Y set to 0, so 2D Y becomes 3D Z.
        /// </summary>
        public Vector3 StartPointV3 { get { return new Vector3(v2StartPoint.X, 0, v2StartPoint.Y); } }

        public Vector3 EndPointV3 { get { return new Vector3(v2EndPoint.X, 0, v2EndPoint.Y); } }

        public bool DoubleSided { get { return bDoubleSided; } set { bDoubleSided = value; } }

        /// <summary>
        /// The four Far properties form an axis-aligned bounding box; FarUp is the smaller Y and
        /// FarDown the larger.
        /// </summary>
        public float FarLeft { get { return MathHelper.Min(v2StartPoint.X, v2EndPoint.X); } }

        public float FarRight { get { return MathHelper.Max(v2StartPoint.X, v2EndPoint.X); } }

        public float FarUp { get { return MathHelper.Min(v2StartPoint.Y, v2EndPoint.Y); } }

        public float FarDown { get { return MathHelper.Max(v2StartPoint.Y, v2EndPoint.Y); } }

        public Point ColPlace = Point.Zero;

        public Color Color = Color.Gray;

        public Line(Vector2 startPoint, Vector2 endPoint)
        {
            this.v2StartPoint = startPoint;
            this.v2EndPoint = endPoint;
        }

        public Line(Vector2 startPoint, Vector2 endPoint, bool doubleSided)
        {
            this.v2StartPoint = startPoint;
            this.v2EndPoint = endPoint;
            this.bDoubleSided = doubleSided;
        }

        public bool IsDirection(Direction direction)
        {
            // A double-sided line faces every direction except along itself. A horizontal line
            // (equal Y) is neither West nor East, a vertical line (equal X) is neither North nor
            // South, and any other enum value returns true.
            if (bDoubleSided)
            {
                if (direction == Direction.West || direction == Direction.East)
                {
                    if (v2StartPoint.Y == v2EndPoint.Y)
                    {
                        return false;
                    }
                }
                if (direction == Direction.North || direction == Direction.South)
                {
                    if (v2StartPoint.X == v2EndPoint.X)
                    {
                        return false;
                    }
                }
                return true;
            }
            switch (direction)
            {
                // West holds exactly when StartPoint.Y > EndPoint.Y, since both X branches test
                // the same thing; East mirrors it with StartPoint.Y < EndPoint.Y.
                case Direction.West:
                    if (v2StartPoint.X <= v2EndPoint.X)
                    {
                        if (v2StartPoint.Y > v2EndPoint.Y)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (v2StartPoint.Y > v2EndPoint.Y)
                        {
                            return true;
                        }
                    }
                    return false;
                case Direction.East:
                    if (v2StartPoint.X <= v2EndPoint.X)
                    {
                        if (v2StartPoint.Y < v2EndPoint.Y)
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (v2StartPoint.Y < v2EndPoint.Y)
                        {
                            return true;
                        }
                    }
                    return false;
                // North and South depend only on X order, so a vertical single-sided line faces
                // neither.
                case Direction.North:
                    if (v2StartPoint.X < v2EndPoint.X)
                    {
                        return true;
                    }
                    return false;
                case Direction.South:
                    if (v2StartPoint.X > v2EndPoint.X)
                    {
                        return true;
                    }
                    return false;
                default:
                    return false;
            }
        }

        public float Rotation()
        {
            // Gives the angle in degrees, from -90 to 90, using Atan of dy/dx, so reversed
            // endpoints give the same result. For start (0,0) and end (2,2), (0-2)/(0-2) = 1,
            // which is 45 degrees. Equal X makes the float division infinite and yields ±90; equal
            // endpoints give 0/0, which is NaN.
            return MathHelper.ToDegrees((float) Math.Atan((v2StartPoint.Y - v2EndPoint.Y) / (v2StartPoint.X - v2EndPoint.X)));
        }

        #region Collision

        public bool CheckCollisionLine(Line targetLine, out Vector2 intersectionPoint)
        {
            intersectionPoint = new Vector2();
            // This is the cross product of the two direction vectors. Zero means parallel,
            // collinear or zero-length segments, and all of these are reported as no hit.
            double determinant = (EndPoint.X - StartPoint.X) * (targetLine.EndPoint.Y - targetLine.StartPoint.Y) - (EndPoint.Y - StartPoint.Y) * (targetLine.EndPoint.X - targetLine.StartPoint.X);
            if (determinant == 0)
            {
                return false;
            }
            // lambda is the position along this line and gamma the position along targetLine; both
            // must lie in 0..1 inclusive, so touching endpoints count. For this (0,0)-(2,0) and
            // target (1,-1)-(1,1), the determinant is 4, lambda and gamma are both 0.5, and the
            // intersection is (1,0).
            double lambda = ((StartPoint.Y - targetLine.StartPoint.Y) * (targetLine.EndPoint.X - targetLine.StartPoint.X) - (StartPoint.X - targetLine.StartPoint.X) * (targetLine.EndPoint.Y - targetLine.StartPoint.Y)) / determinant;
            double gamma = ((StartPoint.Y - targetLine.StartPoint.Y) * (EndPoint.X - StartPoint.X) - (StartPoint.X - targetLine.StartPoint.X) * (EndPoint.Y - StartPoint.Y)) / determinant;
            if (lambda < 0 || lambda > 1 || gamma < 0 || gamma > 1)
            {
                return false;
            }
            intersectionPoint = new Vector2((float)(StartPoint.X + lambda * (EndPoint.X - StartPoint.X)), (float)(StartPoint.Y + lambda * (EndPoint.Y - StartPoint.Y)));
            return true;
        }

        #endregion

        #region Line Methods

        public static Line Add(Line source, Vector2 Amount)
        {
            // The new line gets default DoubleSided, Color and ColPlace instead of the values from
            // source.
            return new Line(new Vector2(source.StartPoint.X + Amount.X, source.StartPoint.Y + Amount.Y), new Vector2(source.EndPoint.X + Amount.X, source.EndPoint.Y + Amount.Y));
        }

        #endregion

        //returns the length of the line
        public float Length()
        {
            // Euclidean distance between the two endpoints.
            return Vector2.Distance(v2StartPoint, v2EndPoint);
        }

    }
}
