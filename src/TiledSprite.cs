using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IxmeRio
{ //just a normal sprite that will draw repeated in a grid of TiledSize.X by TiledSize.Y
    /// <summary>
    /// The single sprite is moved and drawn once per cell, so Position ends each frame at the last
    /// cell rather than at originalPosition.
    /// </summary>
    public class TiledSprite : Sprite
    {
        //TiledSize is the amount of sprites drawn along each axis
        public Point TiledSize;
        /// <summary>
        /// Anchor of the top-left cell; Position is overwritten in Draw, so move the grid by
        /// changing this field instead.
        /// </summary>
        public Vector2 originalPosition;

        public TiledSprite(Texture2D texture, Vector2 position, Point size) :
            base(texture, false, position)
        {
            TiledSize = size;
            this.originalPosition = position;
        }

        public override void Draw(GameTime gameTime)
        {
            if (t2Texture != null)
            {
                for (int i = 0; i < TiledSize.X; i++)
                {
                    for (int o = 0; o < TiledSize.Y; o++)
                    {
                        // Cell pitch is the scaled texture size, e.g. 32 px at scale 2 puts cells
                        // 64 px apart.
                        float width = iWidth * v2Scale.X;
                        float height = iHeight * v2Scale.Y;

                        this.Position = originalPosition + new Vector2(i * width, o * height);
                        base.Draw(gameTime);
                    }
                }
            }
        }
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);        
        }
    }
}
