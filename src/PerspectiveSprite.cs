/*
 * Draws a sprite offset and shrunk by its depth relative to the current viewport camera, giving a
 * parallax look. The offset grows with camera distance and shrinks toward zero as Depth nears
 * 1/1.1.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace IxmeRio
{
    public class PerspectiveSprite : Sprite
    {
        public Vector2 PerspectiveAmount = Vector2.Zero;

        #region Constructor Overloads

        public PerspectiveSprite(Texture2D texture, bool ActivateOrigin) : base(texture, ActivateOrigin) { }

        public PerspectiveSprite(Texture2D texture, bool ActivateOrigin, Vector2 position) : base(texture, ActivateOrigin, position) { }

        public PerspectiveSprite(Texture2D texture, bool ActivateOrigin, Vector2 position, int width, int height) : base(texture, ActivateOrigin, position, width, height) { }

        #endregion

        #region Basic Draw

        public override void Draw(GameTime gameTime)
        {
            if (Texture != null)
            {
                if (Camera2D.ActiveCameras != null)
                {
                    // Example: Depth 0.5 gives 1/0.5 − 1.1 = 0.9, so a camera 100 units right
                    // gives an offset of 100 × 10 × 0.9 = 900, and the scale factor 1 − 0.5 halves
                    // the size. Without active cameras the previous offset is kept.
                    PerspectiveAmount = (ViewportManager.CurrentViewportCam.Camera.Position - Position) * 10f * (1 / Depth - 1.1f);
                }

                /*Draw Sprite*/
                SpriteBatch.Draw(Texture, (Position - PerspectiveAmount) * ScreenAsset.ScaleRes, null, Color, Rotation, Origin, Scale * ScreenAsset.ScaleRes * (1f - Depth), SpriteEffects.None, Depth);
            }
        }

        #endregion
    }
}
