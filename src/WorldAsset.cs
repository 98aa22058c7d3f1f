using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace IxmeRio
{
    /// <summary>
    /// Base for every placeable world object. Each instance registers itself in AllWorldAssets on
    /// construction and is never removed by this class, so the pool keeps every asset alive.
    /// </summary>
    public abstract class WorldAsset
    {
        private static List<WorldAsset> allWorldAssets = new List<WorldAsset>();
        private Vector3 v3Position = Vector3.Zero;
        private Vector3 v3Scale = Vector3.One;
        private Matrix mRotation = Matrix.Identity;
        private Point pWorldGridPosition = Point.Zero;
        private AssetState state;

        public WorldAsset()
        {
            // Runs before any derived constructor body, so the pool can hold an object whose own
            // fields are not yet set.
            WorldAsset.AllWorldAssets.Add(this);//add this item to the global pool
        }

        /// <summary>
        /// Replacing this list drops the old pool; assets built afterwards go only into the new
        /// one.
        /// </summary>
        public static List<WorldAsset> AllWorldAssets
        {
            get { return WorldAsset.allWorldAssets; }
            set { WorldAsset.allWorldAssets = value; }
        }

        public AssetState State
        {
            get { return state; }
            set { state = value; }
        }

        /// <summary>
        /// Draw and update are two flags packed into one AssetState. Setting one flag keeps the
        /// other, e.g. UpdateOnly with IsDraw = true becomes UpdateAndDraw.
        /// </summary>
        public bool IsDraw
        {
            get
            {
                if (state == AssetState.DrawOnly || state == AssetState.UpdateAndDraw)
                    return true;
                else
                    return false;
            }
            set
            {
                if (value == true)//if we are checking draw = true
                {
                    if (state == AssetState.UpdateOnly)//if its set to update only, set it to both
                        state = AssetState.UpdateAndDraw;
                    else if (state == AssetState.DontDrawOrUpdate)//else if its set to dont draw or update, set to draw only
                        state = AssetState.DrawOnly;
                }
                else//if we are checking draw = false
                {
                    if (state == AssetState.UpdateAndDraw)//if its set to both, set to update only
                        state = AssetState.UpdateOnly;
                    else if (state == AssetState.DrawOnly)//if its set to draw only, set to dont draw or update
                        state = AssetState.DontDrawOrUpdate;
                }

            }
        }

        /// <summary>
        /// Mirror of IsDraw: changes only the update half of the state and leaves the draw half as
        /// it was.
        /// </summary>
        public bool IsUpdate
        {
            get
            {
                if (state == AssetState.UpdateOnly || state == AssetState.UpdateAndDraw)
                    return true;
                else
                    return false;
            }
            set
            {
                if (value == true)//if we are checking update = true
                {
                    if (state == AssetState.DrawOnly)//if its set to draw only, set it to both
                        state = AssetState.UpdateAndDraw;
                    else if (state == AssetState.DontDrawOrUpdate)//else if its set to dont draw or update, set to update only
                        state = AssetState.UpdateOnly;
                }
                else//if we are checking update = false
                {
                    if (state == AssetState.UpdateAndDraw)//if its set to both, set to draw only
                        state = AssetState.DrawOnly;
                    else if (state == AssetState.UpdateOnly)//if its set to update only, set to dont draw or update
                        state = AssetState.DontDrawOrUpdate;
                }

            }
        }


        public virtual Vector3 Position
        {
            get { return v3Position; }
            set { v3Position = value; }
        }

        public float PositionX
        {
            get {
            return v3Position.X;
            }
            set {
                v3Position.X = value;
            }
        }

        public float PositionY
        {
         get {
         return v3Position.Y;
         }
            set {
                v3Position.Y = value;
            }
        }

        public float PositionZ
        {
         get {
            return v3Position.Z;
            }
            set {
                v3Position.Z = value;
            }
        }

        /// <summary>
        /// Maps the ground plane to 2D: X stays X and Z becomes Y. Height Y is kept on set, so (3,
        /// 7) on a position of (0, 5, 0) gives (3, 5, 7).
        /// </summary>
        public Vector2 PositionV2
        {
            get
            {
                return new Vector2(this.v3Position.X, this.v3Position.Z);
            }
            set
            {
                this.v3Position = new Vector3(value.X, this.v3Position.Y, value.Y);
            }
        }
        public Matrix Rotation
        {
            get { return mRotation; }
            set { mRotation = value; }
        }

        /// <summary>
        /// Write-only; read the result through Scale.
        /// </summary>
        public float ScaleUniform
        {
            set { v3Scale = new Vector3(value, value, value); }
        }
        public Vector3 Scale
        {
            get { return v3Scale; }
            set { v3Scale = value; }
        }

        /// <summary>
        /// Order is scale, then rotation, then translation, so scaling happens in local space
        /// before the object is turned and moved.
        /// </summary>
        public Matrix Transform
        {
            get { return Matrix.CreateScale(v3Scale) * mRotation * Matrix.CreateTranslation(Position); }
            // Splits a matrix into position and rotation. Scale is not pulled out, so any scale in
            // the matrix stays inside Rotation; Scale is reset to one so it is not applied again
            // on read.
            set
            {
                v3Position = value.Translation;
                v3Scale = Vector3.One;
                mRotation = value;
                // Clears translation and the projective column so Rotation holds only the 3x3 part
                // and Transform does not move the object twice.
                mRotation.Translation = Vector3.Zero;
                mRotation.M14 = 0;
                mRotation.M24 = 0;
                mRotation.M34 = 0;
            }
        }

        public Point WorldGridPosition
        {
            get { return pWorldGridPosition; }
            set { pWorldGridPosition = value; }
        }


        public virtual void Initialize()
        {

        }

        public virtual void Update(GameTime gametime)
        {
        }

        public  virtual void Draw(GameTime gametime)
        {
        }
    }
}
