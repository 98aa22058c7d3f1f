using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace IxmeRio
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class IxmeRio : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// These are static so other classes can reach the graphics device, sprite batch, game and
        /// content.
        /// </summary>
        public static GraphicsDeviceManager graphics;
        public static SpriteBatch spriteBatch;
        public static Game This;
        public static ContentManager content;

        /// <summary>
        /// Constructor, all variable initializations go here.
        /// </summary>
        public IxmeRio()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            content = Content;
            This = this;

            // Gamer services, dashboard and file save components are added only on Xbox.
            if (Settings.Sys_XBox.Value)
            {
                DashboardHelper.Initialize(new GamerServicesComponent(this));
                Components.Add(new DashboardHelperComponent(this));
                Components.Add(DashboardHelper.GamerServicesComponent);
                Components.Add(new FileManagerComponent(this, "MinesweeperMayhem", "savefile.sav"));
            }
        }

        /// <summary>
        /// Initialize will enumerate through any components and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            if (spriteBatch == null)
                spriteBatch = new SpriteBatch(GraphicsDevice);

            // Graphics are loaded before a resolution is chosen.
            Data.LoadAllGraphics(Content);

            bool bSuccess = false;
            // 1280x720 is tried only when the desktop is wider than 1024 pixels.
            DisplayMode mode = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode;
            if (mode.Width > 1024)
                bSuccess = InitGraphicsMode(1280, 720, false);
            // The first fallback is 1024x768.
            if (!bSuccess)
                bSuccess = InitGraphicsMode(1024, 768, false);
            // The last fallback is the current desktop size.
            if (!bSuccess)
            {
                DisplayMode dm = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode;
                bSuccess = InitGraphicsMode(dm.Width, dm.Height, false);
            }
            // The game exits when no size matched a supported display mode.
            if (!bSuccess)
                Exit();

            graphics.ApplyChanges();
            // Screen assets are rescaled after the final back buffer size is applied.
            ScreenAsset.ChangeResolutionScale();

            // World and UI are added only when none exists yet, so a pre-made one stays active.
            if (World.ActiveWorld == null)
                Components.Add(new World(this, spriteBatch));

            if (UI.ActiveUI == null)
                Components.Add(new UI(this, spriteBatch));

            Components.Add(new Input());
            Components.Add(new GamePadInput(this));
            Components.Add(new AudioManager(this));

            Settings.Initialize();

            // base.Initialize initializes the components added above, so they must be added before
            // this call.
            base.Initialize();

            // Viewports are set up after the components are initialized, using the active world's
            // cameras.
            ViewportManager.Initialize(graphics.GraphicsDevice, Camera2D.StandardCamera);
            ViewportManager.SetNumberOfViewports(1, World.ActiveWorld.Cameras);
        }

        /// <summary>
        /// LoadContent override for this Game
        /// </summary>
        protected override void LoadContent()
        {
        }

        /// <summary>
        /// Cleanup routines that were allocated when LoadContent was called.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic (such as updating the world,
        /// checking for collisions, gathering input, playing audio,
        /// etc).
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {

            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }

        /// <summary>
        /// Only an exact width and height match among supported modes is accepted. The first match
        /// that applies without an exception wins.
        /// </summary>
        public static bool InitGraphicsMode(int iWidth, int iHeight, bool bFullScreen)
        {
            // Iterate through the supported display modes.
            foreach (DisplayMode displayMode
                 in GraphicsAdapter.DefaultAdapter.SupportedDisplayModes)
            {

                // Search for a format matching our current back buffer width and height.
                if (displayMode.Width == iWidth && displayMode.Height == iHeight)
                {
                    // An exception while applying the mode moves the search on to the next
                    // matching mode.
                    try
                    {
                        // Set the graphics device back buffer parameters.
                        graphics.PreferredBackBufferWidth = iWidth;
                        graphics.PreferredBackBufferHeight = iHeight;
                        graphics.IsFullScreen = bFullScreen;
                        graphics.ApplyChanges();

                        return true;
                    }
                    catch { }
                }
            }


            // Nothing worked...
            return false;

        }

        public static GameTime gametime = new GameTime();
    }
}
