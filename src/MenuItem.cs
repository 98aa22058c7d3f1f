/*
 * A menu entry built from an optional Text and an optional Sprite, with a click event. Which
 * constructor is used decides which of the two exist. Execute raises the event. Update positions
 * the children relative to the item, aligning the sprite to the text's alignment when both exist,
 * passes rotation, scale and colour on to the sprite, and updates them. Draw paints the sprite
 * first and then the text.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IxmeRio
{
    public class MenuItem : ScreenAsset
    {
        public delegate void ClickHandler(object sender, EventArgs e);

        /// <summary>
        /// The event uses this private delegate as its backing field, so Execute can invoke it
        /// directly.
        /// </summary>
        private ClickHandler Click;
        public event ClickHandler OnClick { add { Click += value; } remove { Click -= value; } }

        public Text text;
        public Sprite sprite;
        public Vector2 TextOffset = Vector2.Zero;
        public Vector2 SpriteOffset = Vector2.Zero;

        public MenuItem(ClickHandler execute, String displaytext, SpriteFont font)
        {
            text = new Text(displaytext, Vector2.Zero, font);
            // A null handler is skipped, leaving the item with no click action until one is added
            // through OnClick.
            if (execute != null) { Click += execute; }
        }
        public MenuItem(ClickHandler execute, String displaytext, SpriteFont font, Texture2D texture)
        {
            sprite = new Sprite(texture, true);
            text = new Text(displaytext, Vector2.Zero, font);

            // Only when both a sprite and text exist is the text's depth set relative to the
            // sprite's.
            text.Depth = sprite.Depth - 0.05f;
            if (execute != null) { Click += execute; }
        }
        public MenuItem(ClickHandler execute, Texture2D texture)
        {
            sprite = new Sprite(texture, true);
            if (execute != null) { Click += execute; }
        }
        public virtual void Execute(GameTime gameTime)
        {
            // Calls every subscribed handler with this item as sender; with no handlers the call
            // does nothing.
            if (Click != null) { Click(this, new EventArgs()); }
        }
        public override void Initialize()
        {
            if (text != null) { text.Initialize(); }
            if (sprite != null) { sprite.Initialize(); }
            base.Initialize();
        }
        public override void Update(GameTime gameTime)
        {
            if (IsUpdate)
            {
                if (text != null) 
                {
                    // The text follows the item on every Update, at TextOffset from it.
                    text.Position = Position + TextOffset;
                    text.Rotation = Rotation;
                    text.Update(gameTime);
                }
                if (sprite != null)
                {
                    if (text == null) 
                    { 
                        sprite.Position = Position + SpriteOffset;
                    }
                    else
                    {
                        // The text's origin is divided by ScaleRes.X to convert it to the item's
                        // position units. For example, an origin X of 100 at a ScaleRes.X of 2
                        // shifts the sprite by 50. An alignment other than these three leaves the
                        // sprite where it was.
                        switch (text.Alignment)
                        {
                            case TextAlignment.Left: sprite.Position = Position + SpriteOffset + new Vector2(text.Origin.X / ScreenAsset.ScaleRes.X, 0); break;
                            case TextAlignment.Center: sprite.Position = Position + SpriteOffset; break;
                            case TextAlignment.Right: sprite.Position = Position + SpriteOffset - new Vector2(text.Origin.X / ScreenAsset.ScaleRes.X, 0); break;
                        }
                    }
                    sprite.Rotation = Rotation;
                    // Scale and colour go to the sprite only; the text keeps its own.
                    sprite.Scale = Scale;
                    sprite.Color = Color;
                    sprite.Update(gameTime);
                }
            }
            base.Update(gameTime);
        }
        public override void Draw(GameTime gameTime)
        {
            if (IsDraw)
            {
                // The text is drawn after the sprite; nothing is drawn at all while IsDraw is
                // false.
                if (sprite != null) { sprite.Draw(gameTime); }
                if (text != null) { text.Draw(gameTime); }
                base.Draw(gameTime);
            }
        }
    }
}
