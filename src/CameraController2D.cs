/*
 * Holds a 2D camera's position, rotation, zoom and orbit radius and turns them into the view
 * matrix in View. Update, called once per frame after any subclass has changed those fields, takes
 * the screen centre from the public viewport field. It places an offset on a circle of radius
 * fRadius at angle fRotation, adds any shake jitter, optionally recentres the UI cursor, and then
 * rebuilds the matrix. Shake arms a timed jitter that Update decays, and both steps depend on the
 * camera-shake setting. The viewport must be assigned before Update, or the screen centre is
 * (0,0).
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace IxmeRio
{
    public class CameraController2D
    {
        #region preset standard fields
		/// <summary>
		/// Distance of the offset from Position; at rotation 0 the default gives an offset of
		/// (10,0).
		/// </summary>
		float fRadius = 10.0f;
        Vector2 v2Position = Vector2.Zero;
        float fRotation;
        Vector2 v2Zoom = Vector2.One;
        Matrix mView = Matrix.Identity;
        Vector2 v2Offset;
        Vector2 v2ScreenCentre;
        /// <summary>
        /// Only the Position setter moves this rectangle, centring it on position plus offset by
        /// its own Width and Height.
        /// </summary>
        Rectangle rScreenArea;
        bool bCentreMouse = false;
        #endregion

        #region anticipated standard fields
        /// <summary>
        /// Read in Update to find the screen centre; the matrix only lines up with the screen once
        /// this matches the real viewport.
        /// </summary>
        public Viewport viewport;
        /// <summary>
        /// Largest jitter per axis for the current shake; Update shrinks it while the shake runs.
        /// </summary>
        public float fShakeStrength = 0.0f;
        public TimeSpan ShakeTimeLeft = TimeSpan.Zero;
        TimeSpan ShakeDuration;
        #endregion

        #region properties
        #region accessor
        /// <summary>
        /// Setting Position also moves rScreenArea, using the offset left by the last Update.
        /// </summary>
        public Vector2 Position { get { return v2Position; } set { v2Position = value; UpdateScreenRectangle(); } }
        public float Rotation { get { return fRotation; } set { fRotation = value; } }
        public float Radius { get { return fRadius; } set { fRadius = value; } }
		public Vector2 Zoom { get { return v2Zoom; } set { v2Zoom = value; } }
        /// <summary>
        /// Reads the mean of the two zoom axes and writes the same value to both. For example, Zoom
        /// (1,3) reads as 2, and setting 2 makes it (2,2).
        /// </summary>
        public float ZoomUni
        {
            get { return (v2Zoom.X + v2Zoom.Y) / 2; }
            set { v2Zoom.X = value; v2Zoom.Y = value; }
        }
        public Vector2 Offset { get { return v2Offset; } set { v2Offset = value; } }
        public bool CentreMouse { get { return bCentreMouse; } set { bCentreMouse = value; } }

        public Matrix View { get { return mView; } set { mView = value; } }
        #endregion
        #endregion
        #region constructor
        public CameraController2D()
        {

        }
        /// <summary>
        /// Copies only rotation, position and radius; zoom, offset and viewport start at their
        /// defaults. Position is written to the field directly, so rScreenArea is not moved.
        /// </summary>
        public CameraController2D(CameraController2D CopyFrozenAttributesFrom)
        {
            this.fRotation = CopyFrozenAttributesFrom.fRotation;
            this.v2Position = CopyFrozenAttributesFrom.Position;

            fRadius = CopyFrozenAttributesFrom.fRadius;
        }
        #endregion

        #region methods

        #region standard methods

        public virtual void Initialize()
        {
            
        }
        public virtual void Update(GameTime gameTime)
        {
            Vector2 shake = Vector2.Zero;
            // If the setting is turned off during a shake, the remaining time and strength stay as
            // they are until it is turned on again.
            if (ShakeTimeLeft > TimeSpan.Zero && Settings.Opt_Camera_Shake.Value)
            {
                // Counts down a fixed 17 ms per Update instead of using gameTime. For example, a
                // 500 ms shake stays positive for 29 updates and runs out during the 30th.
                ShakeTimeLeft -= new TimeSpan(0, 0, 0, 0, 17);
                // The shake goes into this update's offset only, so the stored position stays.
                shake = Randomize.Vector2(-fShakeStrength, fShakeStrength);
                // Passes 2% of the current strength as the step toward 0, so the step shrinks
                // along with the strength.
                fShakeStrength = Tools.TendTo(fShakeStrength, 0f, fShakeStrength*0.02f);
            }

            // Integer division: a 1280x720 viewport gives (640,360), and an odd width of 1281 also
            // gives 640.
            v2ScreenCentre = new Vector2(viewport.Width / 2, viewport.Height / 2);
            // Offset on a circle around the position. With radius 10, rotation 0 gives (10,0) and
            // rotation π/2 gives (0,10), and then the shake is added.
            v2Offset = new Vector2((float)Math.Cos(fRotation), (float)Math.Sin(fRotation)) * fRadius + shake;

            // Holding Left Alt skips the recentring, which lets the mouse leave the centre.
            if (bCentreMouse && UI.ActiveUI != null && !Input.KeyDown(Keys.LeftAlt)) { UI.ActiveUI.Cursor.CentreMouse(); }

            UpdateMatrices();
        }
        protected virtual void UpdateMatrices()
        {
            // Only Position is scaled by ScaleRes; the offset is added unscaled, in screen pixels.
            Vector3 v3Position = new Vector3((Position * ScreenAsset.ScaleRes) + v2Offset, 0);
            Vector3 screenCenter = new Vector3(v2ScreenCentre, 0);

            // Moves the camera point to the origin, zooms, rotates about it, and finally shifts it
            // to the screen centre, so whatever lies at position plus offset is drawn at the
            // middle of the viewport. The order of these matrix products matters: scaling or
            // rotating before the first translation would pivot around world (0,0) instead.
            mView = Matrix.CreateTranslation(-v3Position) *
                    Matrix.CreateScale(v2Zoom.X, v2Zoom.Y,1) *
                    Matrix.CreateRotationZ(fRotation) *
                    Matrix.CreateTranslation(screenCenter);
        }
        #endregion

        #region additional methods
        /// <summary>
        /// lets you shake up the camera position, with cool settings :)
        /// </summary>
        public void Shake(float Strength, int DurationInMilliseconds)
        {
            // With the setting off the call does nothing, and any shake already running keeps its
            // values.
            if (Settings.Opt_Camera_Shake.Value)
            {
                fShakeStrength = Strength;
                // The duration is kept only to start ShakeTimeLeft from it.
                ShakeDuration = new TimeSpan(0, 0, 0, 0, DurationInMilliseconds);
                ShakeTimeLeft = ShakeDuration;
            }
        }
        private void UpdateScreenRectangle()
        {
            // The int casts truncate toward zero. The offset used is the one from the last Update.
            rScreenArea.X = (int)(v2Position.X + v2Offset.X - (rScreenArea.Width / 2));
            rScreenArea.Y = (int)(v2Position.Y + v2Offset.Y - (rScreenArea.Height / 2));
        }
        #endregion
        #endregion
    }
}
