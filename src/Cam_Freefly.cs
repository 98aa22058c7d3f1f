/*
 * Applies the keyboard and player one's gamepad to the inherited Position, ZoomUni and Rotation on
 * every Update, then hands over to the base Update so that frame's view matrix uses the new
 * values. Keys move the camera one unit per frame, the left stick adds scaled movement on top, and
 * zoom changes by a fraction of its current value, so zooming is multiplicative.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;


namespace IxmeRio
{
    /// <summary>
    /// Debug camera steered with WASD, Q/E zoom and player one's gamepad.
    /// </summary>
    public class Cam_Freefly : CameraController2D
    {
        #region fields
        float fInertia = 0.1f;
        #endregion
        #region properties
        #region accessors
        public float Inertia { get { return fInertia; } set { fInertia = value; } }
        #endregion
        #endregion
        #region constructor
        public Cam_Freefly()
        {
            // Turns off the base class's mouse recentring, so the cursor stays free while this
            // camera is active.
            CentreMouse = false;
        }
        #endregion
        #region methods
        public override void Update(GameTime gameTime)
        {
            #region variables
            GamePadState gamePad = GamePad.GetState(PlayerIndex.One);
            Vector2 heading = new Vector2((float)Math.Cos(Rotation), (float)Math.Cos(Rotation));
            // Normalizing a zero vector would produce NaN components, so the zero case is skipped.
            if (heading != Vector2.Zero) { heading.Normalize(); }
            // The else-if gives W priority over S, and A over D, when both are held. Each key
            // moves the camera one unit per frame.
            if (Input.KeyDown(Keys.W)) {Position -= Vector2.UnitY; } 
            else if(Input.KeyDown(Keys.S)) {Position += Vector2.UnitY; }
            if (Input.KeyDown(Keys.A)) {Position -= Vector2.UnitX; }
            else if(Input.KeyDown(Keys.D)) {Position += Vector2.UnitX;}
            // The zoom changes by 4% of itself per frame. For example, holding E takes 1.0 to 1.04
            // and then to 1.0816, and Q takes 1.0 to 0.96.
            if (Input.KeyDown(Keys.E)) { ZoomUni += ZoomUni * 0.04f; }
            else if (Input.KeyDown(Keys.Q)) { ZoomUni -= ZoomUni * 0.04f; }
            #endregion
            #region reaction to input
            // Multiplies the stick vector component-wise by heading and by 4, giving up to 4 units
            // of movement per frame on each axis.
            Position += Tools.V2InvertY(gamePad.ThumbSticks.Left) * heading * 4;
            // Trigger values run from 0 to 1, so a fully pulled right trigger grows the zoom by
            // 10% per frame. Both triggers apply one after another when held together.
            ZoomUni += ZoomUni * gamePad.Triggers.Right * 0.1f;
            ZoomUni -= ZoomUni * gamePad.Triggers.Left * 0.1f;
            // Rotates by 0.05 radians per frame while a shoulder button is held; holding both
            // cancels out.
            if (gamePad.Buttons.RightShoulder == ButtonState.Pressed) { Rotation += 0.05f; }
            if (gamePad.Buttons.LeftShoulder == ButtonState.Pressed) { Rotation -= 0.05f; }
            #endregion

            // Must come after the input handling, because the base Update builds the view matrix
            // from the current fields.
            base.Update(gameTime);
        }
        #endregion
    }
}
