/*
 * Base class for anything shown on screen: it carries a position, rotation, scale, color and layer
 * depth, plus a state that says whether the asset is updated, drawn, both or neither. Derived
 * classes override the empty Initialize, Update and Draw hooks and read these values when they
 * draw. Static fields hold the resolution scale shared by all assets. ChangeResolutionScale
 * recomputes that scale from the graphics back buffer, and DrawingPosition uses it to turn logical
 * coordinates into screen pixels. Clone makes shallow copies through MemberwiseClone.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IxmeRio
{
    using SA = ScreenAsset;
    public class ScreenAsset:ICloneable
    {
        #region Properties
        public AssetState State
        {
            get { return state; }
            set { state = value; }
        }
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
                // Setting the flag moves between paired states and keeps the update half as it
                // was. For example, UpdateOnly plus IsDraw = true gives UpdateAndDraw. Setting a
                // value the state already has leaves it unchanged.
                if (value)
                {
                    if (state == AssetState.UpdateOnly)
                        state = AssetState.UpdateAndDraw;
                    else if (state == AssetState.DontDrawOrUpdate)
                        state = AssetState.DrawOnly;
                }
                else
                {
                    if (state == AssetState.UpdateAndDraw)
                        state = AssetState.UpdateOnly;
                    else if (state == AssetState.DrawOnly)
                        state = AssetState.DontDrawOrUpdate;
                }
            }
        }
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
                // Mirrors the IsDraw setter on the update half. For example, DrawOnly plus
                // IsUpdate = true gives UpdateAndDraw, and UpdateAndDraw plus false gives
                // DrawOnly.
                if (value)
                {
                    if (state == AssetState.DrawOnly)
                        state = AssetState.UpdateAndDraw;
                    else if (state == AssetState.DontDrawOrUpdate)
                        state = AssetState.UpdateOnly;

                }
                else
                {
                    if (state == AssetState.UpdateAndDraw)
                        state = AssetState.DrawOnly;
                    else if (state == AssetState.UpdateOnly)
                        state = AssetState.DontDrawOrUpdate;
                }
            }
        }
        public Vector2 Position
        {
            get { return v2Position; }
            set { v2Position = value; }
        }
        /// <summary>
        /// Vector2 is a struct, so a single axis is changed by building a new vector that keeps the
        /// other axis.
        /// </summary>
        public float PositionY
        {
            get { return v2Position.Y; }
            set { v2Position = new Vector2(v2Position.X, value); }
        }
        public float PositionX
        {
            get { return v2Position.X; }
            set { v2Position = new Vector2(value, v2Position.Y); }
        }
        public float Rotation
        {
            get { return fRotation; }
            set { fRotation = value; }
        }
        public Vector2 Scale
        {
            get { return v2Scale; }
            set { v2Scale = value; }
        }
        public float ScaleUni
        {
            // Reads the mean of the two axes, so a scale of (2, 4) reads as 3. Writing sets both
            // axes to the same value.
            get { return ((v2Scale.X + v2Scale.Y) / 2); }
            set { v2Scale = new Vector2(value, value); }
        }
        public Color Color
        {
            get { return cColor; }
            set { cColor = value; }
        }
        public float Depth
        {
            get { return fDepth; }
            set { fDepth = value; }
        }
        #endregion

        #region Variables
        /// <summary>
        /// Ratio of back buffer size to the standard resolution, shared by every asset; it starts
        /// at One.
        /// </summary>
        public static Vector2 ScaleRes = Vector2.One;
        /// <summary>
        /// Static initializers run in textual order, so ScaleRes is already One here and the
        /// rectangle starts at the standard resolution.
        /// </summary>
        public static Rectangle FullScreenRec = new Rectangle(0, 0,
                    (int)(Settings.Opt_Vid_ResolutionStandard.Value.X * ScaleRes.X),
                    (int)(Settings.Opt_Vid_ResolutionStandard.Value.Y * ScaleRes.Y)
                    ); 
        public static bool ScreenHasChanged = false;
        public static Vector2 backBufferSize = Vector2.One;

        protected AssetState state = AssetState.UpdateAndDraw;

        protected Vector2 v2Position = Vector2.Zero;
        protected float fRotation = 0f;
        protected Vector2 v2Scale = Vector2.One;
        protected Color cColor = Color.White;
        /// <summary>
        /// Derived classes such as Text pass this as the SpriteBatch layer depth.
        /// </summary>
        protected float fDepth = 0.5f;
        #endregion

        #region Constructors
        public ScreenAsset() { }
        public ScreenAsset(Vector2 position)
        {
            v2Position = position;
        }
        #endregion

        #region Functions
        public virtual void Initialize(){}
        public virtual void Update(GameTime gameTime){}
        public virtual void Draw(GameTime gameTime) { }
        #endregion

        #region CloneMethod
        /// <summary>
        /// The explicit interface method forwards to the virtual Clone, so overrides in derived
        /// classes also apply when cloning through ICloneable.
        /// </summary>
        object ICloneable.Clone()
        {
            return this.Clone();
        }

        /// <summary>
        /// MemberwiseClone copies field by field. The value-type fields here become independent,
        /// but reference fields added by derived classes, such as a font or an array, are shared
        /// between the original and the copy.
        /// </summary>
        public virtual ScreenAsset Clone()
        {
            return (ScreenAsset)this.MemberwiseClone();
        }
        #endregion
        /// <summary>
        /// Call after the preferred back buffer size has been set. Example: a 1920x1080 buffer
        /// against a 1280x720 standard gives ScaleRes (1.5, 1.5), and FullScreenRec comes back to
        /// 1920x1080, with the int casts dropping any fraction.
        /// </summary>
        public static void ChangeResolutionScale()
        {
            backBufferSize = new Vector2(IxmeRio.graphics.PreferredBackBufferWidth, IxmeRio.graphics.PreferredBackBufferHeight);
            ScaleRes = new Vector2(backBufferSize.X / Settings.Opt_Vid_ResolutionStandard.Value.X,
                                   backBufferSize.Y / Settings.Opt_Vid_ResolutionStandard.Value.Y);

            FullScreenRec = new Rectangle(0, 0,
                (int)(Settings.Opt_Vid_ResolutionStandard.Value.X * ScaleRes.X),
                (int)(Settings.Opt_Vid_ResolutionStandard.Value.Y * ScaleRes.Y)
                );
                        // Signals the change to other code; nothing in this class sets it back to
                        // false.
                        ScreenHasChanged = true;   
        }
        public static Vector2 DrawingPosition(Vector2 Position)
        {
            // Scales, then truncates toward zero. For example, (100.7, 50) with ScaleRes (1.5,
            // 1.5) gives (151, 75).
            return new Vector2((int)(SA.ScaleRes.X * Position.X), (int)(SA.ScaleRes.Y * Position.Y));
        }

    }
}
