/*
 * Draws a string with a SpriteBatch as a screen asset. The position is in logical units and is
 * scaled by the shared ScaleRes at draw time. The origin is half the measured string size; it is
 * cached and recomputed only when the text or the scale changes. Alignment picks how that origin
 * is used, and an optional shadow or eight-way outline is drawn as extra copies in ShadowColor.
 * Initialize must run before Draw, because that is where the sprite batch is fetched.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IxmeRio
{
    public class Text : ScreenAsset
    {
        #region Properties
        public SpriteFont SpriteFont
        {
            get { return sfSpriteFont; }
            set { sfSpriteFont = value; }
        }
        public string DisplayText
        {
            get { return sDisplayText; }
            set
            {
                // Text set through this property is never empty or null. The constructors assign
                // the field directly and skip this check.
                if (value == "" || value == null)
                    sDisplayText = " ";
                else
                    sDisplayText = value;
            }
        }
        public Vector2 Origin
        {
            get 
            {
                // Re-measures lazily when the text has changed since the last measure, and the two
                // different starting strings make the first read measure. Unlike the path in
                // Update, this one keeps fractional values.
                if (sDisplayText != sDisplayTextOld)
                {
                    v2Origin = Measures() / 2;
                    sDisplayTextOld = sDisplayText;
                }
                return v2Origin;
            }
        }
        public TextAlignment Alignment
        {
            get { return alignment; }
            set { alignment = value; }
        }
        #endregion

        #region Variables
        SpriteBatch spriteBatch;
        /// <summary>
        /// Runs when the object is built, before any constructor body, so the third constructor
        /// replaces this font.
        /// </summary>
        SpriteFont sfSpriteFont = Data.GetFont("Default");
        string sDisplayText = "...";
        string sDisplayTextOld = "..";
        Vector2 v2Origin = Vector2.Zero;
        Vector2 myScaleRes = Vector2.Zero;

        TextAlignment alignment = TextAlignment.Left;
        public bool DrawShadow = false;
        public bool DrawOutline = false;
        public Color ShadowColor = Color.Black;

        /// <summary>
        /// Offsets are in logical units and are added to Position before scaling. The first offset,
        /// (3, 3), alone forms the drop shadow, and all eight together form the outline.
        /// </summary>
        Vector2[] ShadowOffsets = new Vector2[]
        {
            new Vector2(3, 3),
            new Vector2(5, 0),
            new Vector2(3, -3),
            new Vector2(0, 5),
            new Vector2(-3, -3),
            new Vector2(-5, 0),
            new Vector2(-3, 3),
            new Vector2(0, -5)
        };
        #endregion

        #region Constructors
        public Text(string Text)
        {
            sDisplayText = Text;
        }
        public Text(string Text, Vector2 position) : this(Text)
        {
            this.Position = position;
        }
        public Text(string Text, Vector2 position, SpriteFont spriteFont)
            : this(Text, position)
        {
            this.sfSpriteFont = spriteFont;
        }
        #endregion

        #region Functions
        public override void Initialize()
        {
            spriteBatch = IxmeRio.spriteBatch;
            // Copying the current scale here means Update re-measures only on a later resolution
            // change or a text change.
            myScaleRes = ScaleRes;
            base.Initialize();
        }
        public override void Update(GameTime gameTime)
        {
            // Example: text measuring (51, 21) gives an origin of (25.5, 10.5), which is truncated
            // to (25, 10).
            if (myScaleRes != ScaleRes || sDisplayText != sDisplayTextOld)
            {
                v2Origin = Measures() / 2;
                v2Origin = new Vector2((int)v2Origin.X, (int)v2Origin.Y);
                myScaleRes = ScaleRes;
                sDisplayTextOld = sDisplayText;
            }
            base.Update(gameTime);
        }
        public override void Draw(GameTime gameTime)
        {
            if (IsDraw)
            {
                Vector2 o = Origin;
                // Right uses the full width so the text ends at Position, and Left uses zero so it
                // starts there. Any other alignment keeps the half-width origin and centers
                // horizontally. Every case keeps the vertical center.
                switch (alignment)
                {
                    case TextAlignment.Right: o = new Vector2((int)Origin.X * 2, (int)Origin.Y); break;
                    case TextAlignment.Left: o = new Vector2(0, (int)Origin.Y); break;
                }
                // Same scaling and truncation as DrawingPosition.
                Vector2 pos = new Vector2((int)(Position.X * ScaleRes.X), (int)(Position.Y * ScaleRes.Y));
                spriteBatch.DrawString(sfSpriteFont, sDisplayText, pos , Color, Rotation, o, Scale, SpriteEffects.None, Depth);

                    // When both flags are set, only the outline is drawn. Copies get a layer depth
                    // 0.01 above the text, and whether that puts them behind depends on the sort
                    // mode the sprite batch was begun with. Offsets scale with Position, so (3, 3)
                    // becomes 4.5 pixels at ScaleRes 1.5 before truncation.
                    if (DrawOutline)
                    {
                        for (int i = 0; i < ShadowOffsets.Length; i++)
                        {
                            spriteBatch.DrawString(sfSpriteFont, sDisplayText,
                                AlignPositionToPixelsInput(DrawingPosition(Position + ShadowOffsets[i])), 
                                Tools.ColorAlphaChange(ShadowColor, Color.A),
                                Rotation, AlignPositionToPixelsInput(o), Scale, SpriteEffects.None, Depth + 0.01f);
                        }
                    }
                    else if(DrawShadow)
                    {
                        spriteBatch.DrawString(sfSpriteFont, sDisplayText,
                            AlignPositionToPixelsInput(DrawingPosition(Position + ShadowOffsets[0])),
                            Tools.ColorAlphaChange(ShadowColor, Color.A),
                            Rotation, AlignPositionToPixelsInput(o), Scale, SpriteEffects.None, Depth + 0.01f);
                    }                  
            }
            
            base.Draw(gameTime);
        }
        #endregion

        #region Public Functions
        public Vector2 Measures()
        {
            // The constructors can leave the text null or empty; in that case a fixed 2 by 2 size
            // is returned instead of measuring.
            if (sDisplayText != null && sDisplayText != "")
                return SpriteFont.MeasureString(sDisplayText);
            else
                return new Vector2(2f, 2f);

        }
        #endregion

        #region Private Methods
        private Vector2 AlignPositionToPixelsInput(Vector2 input)
        {
            // The casts truncate toward zero, so -2.7 becomes -2 and 2.7 becomes 2.
            return new Vector2((int)input.X, (int)input.Y);
        }
        #endregion
    }
}
