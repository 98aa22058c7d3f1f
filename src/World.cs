/*
 * A drawable game component that holds the world's dynamic assets and cameras; the first instance
 * becomes ActiveWorld. Initialize creates a default Cam_Freefly camera when none is present and
 * publishes the camera list as Camera2D.ActiveCameras. Update advances the active cameras, the
 * assets and every RVar, then drops assets marked RemoveMe. Draw renders the assets once per
 * active viewport through that viewport camera's view transform, then lets the camera draw its own
 * overlay.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace IxmeRio
{
    public class World : DrawableGameComponent
    {
        static World activeWorld;

        public static World ActiveWorld
        {
            get { return activeWorld; }
            set { activeWorld = value; }
        }

        protected SpriteBatch spriteBatch;
        /// <summary>
        /// A list of updateable Assets that are in the game world and can be depthsorted.
        /// </summary>
        public List<ScreenAsset> DynamicAssets
        {
            get { return lDynamicAssets; }
            set { lDynamicAssets = value; }
        }
        List<ScreenAsset> lDynamicAssets = new List<ScreenAsset>();

        public List<Camera2D> Cameras
        {
            get { return cameras; }
            set { cameras = value; }
        }
        List<Camera2D> cameras = new List<Camera2D>();

        public World(Game game, SpriteBatch SpriteBatch)
            : base(game)
        {
            if (activeWorld == null)
                activeWorld = this;
            spriteBatch = SpriteBatch;
        }

        public override void Initialize()
        {
            // The list is published to Camera2D.ActiveCameras only when the default camera is
            // created here.
            if (cameras.Count == 0)
            {
                cameras.Add(new Camera2D(IxmeRio.graphics, IxmeRio.spriteBatch, new Cam_Freefly()));
                Camera2D.ActiveCameras = cameras;
            }
            for (int i = 0; i < lDynamicAssets.Count; i++)
                lDynamicAssets[i].Initialize();
            base.Initialize();
        }

        public void EndWorld(bool Disconnect)
        {
            lDynamicAssets.Clear();
            Camera2D.ActiveCameras = null;
        }

        public override void Update(GameTime gameTime)
        {
            // Iterates Camera2D.ActiveCameras rather than this world's own list, so it updates
            // whichever list was last published.
            for (int i = 0; i < Camera2D.ActiveCameras.Count; i++)
                Camera2D.ActiveCameras[i].Update(gameTime);
            for (int i = 0; i < lDynamicAssets.Count; i++)
                lDynamicAssets[i].Update(gameTime);
            for (int i = 0; i < RVarBase.AllRVars.Count; i++)
                RVarBase.AllRVars[i].Update();

            base.Update(gameTime);

            // Removal runs after every update in this frame, so assets that mark themselves
            // RemoveMe during their own Update are gone before Draw.
            RemoveInactiveIn(lDynamicAssets);

            // The setting records the count after removal.
            Settings.Sprite_World_DynamicCount.Value = lDynamicAssets.Count;
        }

        public override void Draw(GameTime gameTime)
        {
            DrawViewports(gameTime);
            base.Draw(gameTime);
        }

        protected virtual void DrawViewports(GameTime gameTime)
        {
            foreach (ViewportCam viewportcam in ViewportManager.ActiveViewports)
            {
                // Set before DrawWorld so that code drawing inside the batch can tell which
                // viewport is being rendered.
                ViewportManager.CurrentViewportCam = viewportcam;

                // set the camera view into the spriteBatch and begin!
                IxmeRio.spriteBatch.Begin(SpriteSortMode.BackToFront,
                    BlendState.NonPremultiplied,
                    null, null, Game.GraphicsDevice.RasterizerState, null,
                    viewportcam.Camera.View);

                DrawWorld(gameTime);
                
                IxmeRio.spriteBatch.End();

                // The camera draws after End, outside the batch that carries the camera's view
                // transform.
                ViewportManager.CurrentViewportCam.Camera.Draw(gameTime);
            }
            // Restored to the standard viewport so that drawing after this loop does not use the
            // last world viewport.
            ViewportManager.CurrentViewportCam = ViewportManager.Standard;
        }

        protected virtual void DrawWorld(GameTime gameTime)
        {
            for (int i = 0; i < lDynamicAssets.Count; i++)
                lDynamicAssets[i].Draw(gameTime);
        }

        public void RemoveInactiveIn(List<ScreenAsset> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                // Stepping i back re-checks the slot that each removal fills: for [a, b, c] with a
                // and b marked, a goes, i returns to 0, b goes, and c stays.
                if (list[i].State == AssetState.RemoveMe)
                {
                    list.RemoveAt(i);
                    i--;
                }
            }
        }
    }
}
