/*
 * Draws a camera's screen overlays and optional HUD while handing position, offset, view and
 * viewport to a swappable controller. Each constructor adds the camera to a static active list,
 * makes the first camera built the StandardCamera, and overwrites the static graphics and sprite
 * batch that every camera shares. Update either advances the controller or steps a SmoothLerp2D
 * blend started by ChangeController, then updates the overlays and HUD. Draw makes two sprite
 * batch passes, alpha-blended then additive.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IxmeRio
{
    public class Camera2D : WorldAsset, IDisposable
    {
        public static Camera2D StandardCamera;
        /// <summary>
        /// Static, so the most recently constructed camera's device manager and sprite batch are
        /// used by all cameras.
        /// </summary>
        private static GraphicsDeviceManager graphics;
        private static SpriteBatch spriteBatch;
        public List<ScreenAsset> LensObjectsAlpha = new List<ScreenAsset>();
        public List<ScreenAsset> LensObjectsAddative = new List<ScreenAsset>();
        public CameraController2D Controller;
        private static List<Camera2D> activeCameras = new List<Camera2D>();
        private HUD hud;
        /// <summary>
        /// Blend state: ChangeController(c, 4) sets counter 4 and decay 0.25. Four updates raise
        /// the lerp amount to 0.25, 0.5, 0.75 and 1.0, and the fifth, at counter 0, switches to the
        /// target controller.
        /// </summary>
        private int iSmoothCounter = 0;
        private float fSmoothValue = 0.0f;
        private float fSmoothDecay = 0.1f;
        public Vector3 TargetAlteration = Vector3.Zero;

        /// <summary>
        /// Hides the Vector3 Position inherited from WorldAsset; reads and writes go to the
        /// controller, not the stored world position.
        /// </summary>
        public new Vector2 Position
        {
            get { return Controller.Position; }
            set { Controller.Position = value; }
        }

        public Vector2 Offset
        {
            get { return Controller.Offset; }
            set { Controller.Offset = value; }
        }

        public static List<Camera2D> ActiveCameras
        {
            get { return Camera2D.activeCameras; }
            set { Camera2D.activeCameras = value; }
        }

        public Matrix View
        {
            get {
                return Controller.View;
            }
        }
        public BoundingFrustum ViewFrustum
        {
            get
            {
                // Builds a new frustum from the controller's view matrix on every read.
                return new BoundingFrustum(View);
            }
        }
        public Viewport viewport
        {
            get { return Controller.viewport; }
            set { Controller.viewport = value; }
        }

        public HUD HUD
        {
            get { return hud; }
            set { hud = value; }
        }
        
    
          public Camera2D(GraphicsDeviceManager graphicsDeviceManager, SpriteBatch spritebatch, CameraController2D controller)
        {
            if (StandardCamera == null)
                StandardCamera = this;
                           
            ActiveCameras.Add(this);
            Camera2D.graphics = graphicsDeviceManager;
            Camera2D.spriteBatch = spritebatch;
            this.Controller = controller;

            Initialize();
        }

        public Camera2D(GraphicsDeviceManager graphicsDeviceManager, SpriteBatch spritebatch, CameraController2D controller, HUD Hud)
        {
            if (StandardCamera == null)
                StandardCamera = this;
            
            ActiveCameras.Add(this);
            // Gives the HUD a back-reference to this camera, so Hud must not be null here.
            Hud.Camera = this;
            graphics = graphicsDeviceManager;
            spriteBatch = spritebatch;
            this.Controller = controller;
            hud = Hud;
            
            Initialize();
        }

        public override void Initialize()
        {
            // Order is controller, then base, then HUD.
            Controller.Initialize();
            base.Initialize();
            if (hud != null)
            { hud.Initialize(); }
        }

        public override void  Update(GameTime gameTime)
        {
            SmoothLerp2D sl = Controller as SmoothLerp2D;
            if (sl != null && iSmoothCounter >= 0)
            {
                if (iSmoothCounter > 0)
                {
                    iSmoothCounter--;
                    fSmoothValue += fSmoothDecay;
                    sl.LerpAmount = fSmoothValue;
                    sl.Update(gameTime);
                }
                else if (iSmoothCounter == 0)
                {
                    iSmoothCounter = 0;
                    // After the last blend step, the blend is dropped and the target controller
                    // takes over, so later updates take the else branch.
                    Controller = sl.TargetController;
                }
            }
            else
            {
                Controller.Update(gameTime);
            }
        
            foreach(ScreenAsset a in LensObjectsAlpha)
            { a.Update(gameTime); }

            foreach (ScreenAsset a in LensObjectsAddative)
            { a.Update(gameTime); }

            if(hud != null)
            {hud.Update(gameTime);}

            base.Update(gameTime);

        }

        public override  void Draw(GameTime gameTime)
        {
            //the first alpha draw what is in LensObjectsAlpha
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.NonPremultiplied, null, null, graphics.GraphicsDevice.RasterizerState);
            foreach (ScreenAsset a in LensObjectsAlpha)
            { a.Draw(gameTime); }
            
            if(hud != null)
            {hud.Draw(gameTime);}
            spriteBatch.End();

            //then the additive draw what is in LensObjectsAddative
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.Additive, null, null, graphics.GraphicsDevice.RasterizerState);
            foreach (ScreenAsset a in LensObjectsAddative)
            { a.Draw(gameTime); }
            spriteBatch.End();

            base.Draw(gameTime);
        }
        
        public void Dispose()
        {
            // Only removes the camera from the active list.
            activeCameras.Remove(this);
        }

        /// <summary>
        /// With no current controller, the new one is adopted without Initialize or blending. A
        /// SmoothTime of 0 leaves the counter at 0, so the next Update switches straight to the
        /// target and the division result is never used.
        /// </summary>
        public void ChangeController(CameraController2D controller, int SmoothTime)
        {
            if (Controller == null)
            { Controller = controller; return; }

            controller.Initialize();
            // The viewport lives on the controller, so the new one and the blend take it over.
            controller.viewport = Controller.viewport;
            iSmoothCounter = SmoothTime;
            fSmoothValue = 0.0f;
            fSmoothDecay = 1.0f / SmoothTime;
            Controller = new SmoothLerp2D(Controller, controller, fSmoothValue);
            // The blend controller must get the viewport too, because View and viewport are read
            // from whatever Controller currently is.
            Controller.viewport = controller.viewport;
            Controller.Initialize();
        }
    }
}
