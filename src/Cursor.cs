/*
 * Draws a sprite at the operating-system mouse position and tracks per-frame mouse movement and
 * left-button edges. Update reads the mouse once per frame and stores the left-button state for
 * edge detection. It measures movement against the screen centre, not the previous position, which
 * fits a mouse that is warped back to the centre each frame. If CentreMouse was requested since
 * the last Update, Update warps the mouse there. The first Cursor constructed is stored in the
 * static activeCursor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace IxmeRio
{
    /// <summary>
    /// a sprite that follows the mouse's coordinates and can get mouse related input data
    /// </summary>
    public class Cursor : Sprite
    {
        #region fields
        private bool bShow = true;
        private Vector2 v2MousePos;
        /// <summary>
        /// After the first Update this holds the screen centre, so movement is measured from the
        /// centre. Before that it is zero, which makes the first movement equal the raw mouse
        /// position.
        /// </summary>
        private Vector2 v2MousePosLast;
        private Point ScreenCentre;
        private Vector2 v2MouseMovement = Vector2.Zero;
        /// <summary>
        /// One-shot request set by CentreMouse and cleared by the next Update.
        /// </summary>
        private bool bCentreMouse = false;

        private bool bLeftClick;
        private bool bLeftClickLast = false;
        #endregion
        #region properties

        static Cursor activeCursor;

        #region accessors
        public bool Show { get { return bShow; } set { bShow = value; } }
        public Vector2 MouseMovement { get { return v2MouseMovement; } set { v2MouseMovement = value; } }
        #region general mouse button events
        /// <summary>
        /// LeftClick and RightClick query the mouse live at the moment they are read. LeftClicked
        /// uses the states stored by Update, so it is true only for the single Update in which the
        /// button went down.
        /// </summary>
        public bool LeftClick { get { return Mouse.GetState().LeftButton == ButtonState.Pressed ? true : false; } }
        public bool LeftClicked { get { return bLeftClick && !bLeftClickLast ? true : false; } }
        public bool RightClick { get { return Mouse.GetState().RightButton == ButtonState.Pressed ? true : false; } }
        #endregion
        #endregion
        #endregion
        public Cursor() : base(Data.GetTexture("cursor"), false)
        {
            if (activeCursor == null) { activeCursor = this; }
            Position = new Vector2(Mouse.GetState().X, Mouse.GetState().Y);
            // The centre is computed once here, so a later change of screen size leaves it at the
            // old value.
            ScreenCentre = new Point(Tools.GetScreenSizeAsPoint().X / 2, Tools.GetScreenSizeAsPoint().Y / 2);
        }

        public override void Update(GameTime gameTime)
        {
            MouseState mouseState = Mouse.GetState();
            v2MousePos = new Vector2(mouseState.X, mouseState.Y);
            // Example: with a centre of (640,360) and the mouse at (650,355), movement is (10,-5).
            v2MouseMovement = v2MousePos - v2MousePosLast;
            v2MousePosLast = new Vector2(ScreenCentre.X, ScreenCentre.Y);

            // The old state must be saved before the new one is read, or LeftClicked could never
            // see an edge.
            bLeftClickLast = bLeftClick;
            bLeftClick = mouseState.LeftButton == ButtonState.Pressed ? true : false;

            // The warp happens after this frame's position was read, so Position shows where the
            // mouse was before centring. The flag is cleared either way.
            if (bCentreMouse) { PlaceMouse(ScreenCentre.X, ScreenCentre.Y); }
            bCentreMouse = false;

            Position = v2MousePos;

            base.Update(gameTime);
        }
        public override void Draw(GameTime gameTime)
        {
            if (bShow && Texture != null)
            {
                // Draws at the raw mouse position, which is already in screen pixels, but scales
                // the texture size by ScaleRes.
                SpriteBatch.Draw(Texture, Position, null, Color, Rotation, Origin, ScreenAsset.ScaleRes, SpriteEffects.None, Depth);
            }
        }
        /// <summary>
        /// returns Cursor position and size
        /// </summary>
        /// <returns> returns Rectangle with Cursors position and size</returns>
        public Rectangle GetPositionRec()
        {
            // A 4x4 rectangle whose top-left corner is the mouse position from the last Update,
            // for overlap tests.
            return new Rectangle((int)v2MousePos.X, (int)v2MousePos.Y, 4, 4);
        }

        public float MouseX() { return v2MousePos.X; }
        public float MouseY() { return v2MousePos.Y; }
        public void PlaceMouse(int X, int Y)
        {
            Mouse.SetPosition(X, Y);
        }
        public void CentreMouse()
        {
            // Only requests centring while IxmeRio.This.IsActive is true, so the mouse is not
            // moved while the game is inactive.
            if (IxmeRio.This.IsActive) 
            { 
                bCentreMouse = true; 
            } 
        }
    }
}
