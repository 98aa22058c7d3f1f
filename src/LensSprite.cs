/*
 * Sprite that ignores its own position and size and stretches its texture over
 * ScreenAsset.FullScreenRec with its colour and depth; with no texture, it draws nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IxmeRio
{
    public class LensSprite : Sprite
    {
        public LensSprite(Texture2D texture)
            : base(texture, false)
        {
        }

        public override void Draw(GameTime gameTime)
        {
            if (Texture != null)
            {
                SpriteBatch.Draw(Texture, ScreenAsset.FullScreenRec, null, Color, 0f, Vector2.Zero, SpriteEffects.None, Depth);
            }
        }
    }
}
