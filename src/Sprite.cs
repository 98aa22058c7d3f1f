/*
 * Draws a texture through the shared SpriteBatch, multiplying both position and scale by
 * ScreenAsset.ScaleRes so the sprite scales with the resolution. Construction takes the batch from
 * IxmeRio.spriteBatch and sets the texture, takes Width and Height from it, and centres the origin
 * when requested. Width and Height stay in unscaled units for SpriteCenter and GetCollision.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IxmeRio
{
	public class Sprite : ScreenAsset
	{
        protected SpriteBatch spriteBatch;
        protected Texture2D t2Texture;
        protected Vector2 v2Origin = Vector2.Zero;
        /// <summary>
        /// When set, the scaled position is truncated to whole pixels; for example, (10.7,3.2)
        /// becomes (10,3).
        /// </summary>
        public bool AlignToPixels = false;

        protected int iWidth;
        protected int iHeight;

        #region Accessor
        #region new accessor
        public SpriteBatch SpriteBatch { get { return spriteBatch; } set { spriteBatch = value; } }
        public Texture2D Texture { get { return t2Texture; } }
        public Vector2 Origin { get { return v2Origin; } set { v2Origin = value; } }
        public int Width { get { return iWidth; } set { iWidth = value; } }
        public int Height { get { return iHeight; } set { iHeight = value; } }
        #region additional Property
        /// <summary>
        /// Uses integer halves. For example, a width of 5, a height of 4 and a scale of 2 give
        /// Position + (4,4).
        /// </summary>
        public Vector2 SpriteCenter { get { return Position + (new Vector2(Width / 2, Height / 2) * Scale); } }
        #endregion
        #endregion
        #endregion
        
		public Sprite (Texture2D texture, bool ActivateOrigin)
		{
            spriteBatch = IxmeRio.spriteBatch;
            // A null texture leaves the texture unset and the size at 0, and Draw then skips the
            // texture.
            TextureSet(texture, ActivateOrigin, true);
		}
        public Sprite(Texture2D texture, bool ActivateOrigin, Vector2 position) : this(texture, ActivateOrigin)
        {
            Position = position;
        }
        public Sprite(Texture2D texture, bool ActivateOrigin, Vector2 position, int width, int height) : this(texture, ActivateOrigin, position)
        {
            // These replace the texture's dimensions, but an origin already centred from the
            // texture stays where it was.
            this.iWidth = width;
            this.iHeight = height;
        }
        public override void Draw(GameTime gameTime)
        {
            if (IsDraw)
            {
                if (t2Texture != null)
                {
                    // Position is in unscaled units; multiplying by ScaleRes converts it to screen
                    // pixels.
                    Vector2 scaledPosition = this.Position * ScreenAsset.ScaleRes;
                    if (AlignToPixels) { scaledPosition = new Vector2((int)scaledPosition.X, (int)scaledPosition.Y); }
                    spriteBatch.Draw(t2Texture, scaledPosition,
                        null, Color, Rotation, v2Origin, Scale * ScreenAsset.ScaleRes, SpriteEffects.None, Depth);
                }
                base.Draw(gameTime);
            }
        }
        public void CenterOrigin()
        {
            // Integer division: a 33x20 sprite gets origin (16,10).
            v2Origin = new Vector2(iWidth / 2, iHeight / 2);
        }
        public void TextureSet(Texture2D texture, bool ActivateOrigin, bool SetDimensionFromTexture)
        {
            if (texture != null)
            {
                t2Texture = texture;
                // A null texture is ignored and the old texture kept. The origin is only recentred
                // when dimensions are taken from the texture.
                if (SetDimensionFromTexture) { iWidth = t2Texture.Width; iHeight = t2Texture.Height; if (ActivateOrigin) { CenterOrigin(); } }
            }
        }
        
        public Texture2D TextureGet()
        {
            return t2Texture;
        }

        public Rectangle GetCollision()
        {
            // Places the rectangle's top-left corner at Position, using the unscaled Width and
            // Height and ignoring Origin and Scale.
            return new Rectangle((int)Position.X, (int)Position.Y, Width, Height);
        }
	}
}
