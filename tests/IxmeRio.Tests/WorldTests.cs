/*
 * Exercises the world, its cameras and the viewport manager. Some tests run inside the shared game
 * through the fixture and read back pixels from g.Drawn. Others build CameraController2D or
 * Cam_Target objects on their own and step them with Update. A world position is mapped to the
 * screen by scaling it by ScreenAsset.ScaleRes and transforming it by the camera's View. Tests
 * that change shared state restore it before leaving, often in finally blocks, so later tests in
 * the collection start from the same setup. That shared state includes the world camera's
 * controller, ActiveCameras, the viewport count and Opt_Camera_Shake.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace IxmeRio.Tests
{
    [Collection("Game")]
    public class WorldTests
    {
        readonly GameFixture g;
        public WorldTests(GameFixture fixture) { g = fixture; }

        /// <summary>
        /// A default GameTime is shared by the stand-alone controller tests, whose expected values
        /// are counted in Update calls.
        /// </summary>
        static readonly GameTime Time = new GameTime();

        /// <summary>
        /// Counts the Update calls that reach it, so a test can tell how many world updates ran;
        /// base.Update still runs, so the sprite otherwise behaves as a normal Sprite.
        /// </summary>
        class CountingSprite : Sprite
        {
            public int Updates;
            /// <summary>
            /// The drawn checks expect GameFixture.Orange where this "default" texture lies on
            /// screen.
            /// </summary>
            public CountingSprite(Vector2 position) : base(Data.GetTexture("default"), false, position) { }
            public override void Update(GameTime gameTime) { Updates++; base.Update(gameTime); }
        }

        /// <summary>Gives the world's camera a still controller for the test, then puts Cam_Freefly back.</summary>
        static CameraController2D StillCamera(Camera2D camera, Vector2 position)
        {
            CameraController2D old = camera.Controller;
            // The replacement copies the old viewport so the view stays centred on the same screen
            // area. Unlike Cam_Freefly, which FreeflyMovesWithKeysAndThePad shows moving on input,
            // it keeps its position.
            camera.Controller = new CameraController2D { viewport = old.viewport, Position = position };
            // The old controller is returned so the caller can put it back when the test ends.
            return old;
        }

        [Fact]
        public void WorldUpdatesDrawsThroughTheCameraAndDropsRemovedAssets()
        {
            g.Run(() =>
            {
                World world = World.ActiveWorld;
                Camera2D camera = world.Cameras[0];
                CameraController2D freefly = StillCamera(camera, new Vector2(-300, -100));
                try
                {
                    CountingSprite sprite = new CountingSprite(new Vector2(90, 60));
                    // Alpha 128 on white leaves the texture's colour but lets half of the
                    // background show through.
                    Sprite faded = new Sprite(Data.GetTexture("default"), false, new Vector2(150, 60)) { Color = Tools.ColorAlphaChange(Color.White, 128) };
                    world.DynamicAssets.Add(sprite);
                    world.DynamicAssets.Add(faded);
                    // With value 0 and a defined value of 10, one frame later the test expects 1,
                    // only part of the way toward 10.
                    RVarFloat replicated = new RVarFloat(0);
                    replicated.SetValueDef(10);
                    // One drawn frame, so the sprite has been updated exactly once.
                    Color[] pixels = g.Drawn();
                    Assert.Equal(1, sprite.Updates);
                    Assert.Equal(1f, replicated.Value, 3);
                    // The setting mirrors the current number of dynamic assets.
                    Assert.Equal(world.DynamicAssets.Count, Settings.Sprite_World_DynamicCount.Value);
                    // Worked example: the sprite at (90, 60) is scaled by ScaleRes, then moved by
                    // the View of a camera held at (-300, -100). Probing 4 pixels right of that
                    // point lands inside the orange sprite, and 4 pixels left lands on the black
                    // background.
                    Vector2 at = Vector2.Transform(sprite.Position * ScreenAsset.ScaleRes, camera.View);
                    Assert.Equal(GameFixture.Orange, g.Pixel(pixels, at.X + 4, at.Y + 4));
                    Assert.Equal(Color.Black, g.Pixel(pixels, at.X - 4, at.Y + 4));
                    // A colour's alpha alone fades a sprite over what lies behind it.
                    Vector2 fadedAt = Vector2.Transform(faded.Position * ScreenAsset.ScaleRes, camera.View);
                    Color half = g.Pixel(pixels, fadedAt.X + 4, fadedAt.Y + 4);
                    // GameFixture.Orange is (255, 128, 0), as the additive check in
                    // CameraDrawsItsLensObjectsAndItsHud shows. Half of it over black gives R near
                    // 128 and G near 64.
                    Assert.InRange(half.R, 126, 130);
                    Assert.InRange(half.G, 62, 66);

                    // Removal happens in the next frame, and that frame still updates the sprite
                    // once, hence 2 updates.
                    sprite.State = AssetState.RemoveMe;
                    g.Frames();
                    Assert.DoesNotContain(sprite, world.DynamicAssets);
                    Assert.Equal(2, sprite.Updates);
                    Assert.Equal(world.DynamicAssets.Count, Settings.Sprite_World_DynamicCount.Value);

                    // A texture-less sprite is added so EndWorld has more than the faded sprite to
                    // clear.
                    world.DynamicAssets.Add(new Sprite(null, false));
                    // EndWorld(false) empties DynamicAssets and sets Camera2D.ActiveCameras to
                    // null.
                    world.EndWorld(false);
                    Assert.Empty(world.DynamicAssets);
                    Assert.Null(Camera2D.ActiveCameras);
                }
                finally
                {
                    // EndWorld nulled the active camera list, so it is pointed back at the world's
                    // cameras. The old controller is also restored for later tests.
                    Camera2D.ActiveCameras = world.Cameras;
                    camera.Controller = freefly;
                }
                g.Frames();
            });
        }

        [Fact]
        public void ControllerViewCentresThePositionWithZoomAndRotation()
        {
            // Viewport 1280x720, position (10, 20), zoom 2 and rotation 0.5 rad.
            CameraController2D controller = new CameraController2D { viewport = new Viewport(0, 0, 1280, 720), Position = new Vector2(10, 20), ZoomUni = 2, Rotation = 0.5f };
            controller.Update(Time);
            // Offset is 10 along the rotation angle, about (8.776, 4.794).
            Assert.Equal(new Vector2((float)System.Math.Cos(0.5), (float)System.Math.Sin(0.5)) * 10, controller.Offset);
            Vector2 focus = controller.Position * ScreenAsset.ScaleRes + controller.Offset;
            // The position scaled by ScaleRes plus Offset maps to the viewport centre (640, 360).
            Vector2 centre = Vector2.Transform(focus, controller.View);
            Assert.Equal(640, centre.X, 3);
            Assert.Equal(360, centre.Y, 3);
            // One unit along X becomes a screen step of length 2 (the zoom), turned by 0.5 rad:
            // about (1.755, 0.959).
            Vector2 step = Vector2.Transform(focus + Vector2.UnitX, controller.View) - centre;
            Assert.Equal(2 * (float)System.Math.Cos(0.5), step.X, 3);
            Assert.Equal(2 * (float)System.Math.Sin(0.5), step.Y, 3);
        }

        [Fact]
        public void ShakeMovesTheViewForItsDurationOnlyWhenShakingIsOn()
        {
            CameraController2D controller = new CameraController2D { Position = new Vector2(50, 50) };
            controller.Update(Time);
            Matrix still = controller.View;
            // Strength 5 and duration 100. The view differs after one Update and matches the
            // unshaken view again after seven.
            controller.Shake(5, 100);
            controller.Update(Time);
            Assert.NotEqual(still, controller.View);
            for (int i = 0; i < 6; i++)
                controller.Update(Time);
            Assert.Equal(still, controller.View);
            // Shaking only moves the view; Position is left unchanged.
            Assert.Equal(new Vector2(50, 50), controller.Position);

            // With shaking turned off, Shake has no effect on the view.
            Settings.Opt_Camera_Shake.Value = false;
            CameraController2D calm = new CameraController2D { Position = new Vector2(50, 50) };
            calm.Shake(5, 100);
            calm.Update(Time);
            // The option is set back before the assert, so a failing check does not leave shaking
            // off for other tests.
            Settings.Opt_Camera_Shake.Value = true;
            Assert.Equal(still, calm.View);
        }

        [Fact]
        public void FreeflyMovesWithKeysAndThePad()
        {
            g.Run(() =>
            {
                // The cast relies on the world camera still holding Cam_Freefly.
                Cam_Freefly freefly = (Cam_Freefly)World.ActiveWorld.Cameras[0].Controller;
                Vector2 start = freefly.Position;
                g.Key('d', true);
                g.Key('s', true);
                g.Frames();
                g.Key('d', false);
                g.Key('s', false);
                g.Frames();
                // Holding 'd' and 's' for one frame moves one unit on each axis. The frame after
                // release adds nothing.
                Assert.Equal(start + new Vector2(1, 1), freefly.Position);
                g.Key('e', true);
                g.Frames();
                g.Key('e', false);
                g.Frames();
                Assert.Equal(1.04f, freefly.ZoomUni, 4);
                g.Key('q', true);
                g.Frames();
                g.Key('q', false);
                g.Frames();
                // From zoom 1, one frame of 'e' gives 1.04, and one frame of 'q' multiplies that
                // by 0.96, giving 0.9984.
                Assert.Equal(1.04f * 0.96f, freefly.ZoomUni, 4);

                freefly.ZoomUni = 1;
                start = freefly.Position;
                g.Axis(GameFixture.AxisLeftX, 1f);
                g.Button(GameFixture.RightShoulder, true);
                g.Axis(GameFixture.AxisRightTrigger, 1f);
                g.Frames();
                g.Axis(GameFixture.AxisLeftX, 0f);
                g.Button(GameFixture.RightShoulder, false);
                g.Axis(GameFixture.AxisRightTrigger, 0f);
                g.Frames();
                // One frame with the left stick fully right moves X by 4 × 0.7071, about 2.83. The
                // right shoulder turns the camera by 0.05, and the full right trigger sets zoom
                // 1.1.
                Assert.Equal(start.X + 4 * 0.7071f, freefly.Position.X, 2);
                Assert.Equal(0.05f, freefly.Rotation, 4);
                Assert.Equal(1.1f, freefly.ZoomUni, 3);
                // Rotation and zoom are reset so later tests see the freefly camera unturned and
                // unzoomed.
                freefly.Rotation = 0;
                freefly.ZoomUni = 1;
            });
        }

        [Fact]
        public void TargetCameraClosesTenPercentAndFollowsRotation()
        {
            ScreenAsset target = new ScreenAsset(new Vector2(100, 0));
            // The camera starts at the target's position at construction, (100, 0), before the
            // target moves to (200, 0) and turns to 1.
            Cam_Target follow = new Cam_Target(target);
            target.Position = new Vector2(200, 0);
            target.Rotation = 1;
            follow.Update(Time);
            // Each Update closes 10% of the gap: 100 + 0.1 × 100 = 110, then 110 + 0.1 × 90 = 119.
            // Rotation goes 0.1, then 0.19.
            Assert.Equal(110, follow.Position.X, 3);
            Assert.Equal(0.1f, follow.Rotation, 4);
            follow.Update(Time);
            Assert.Equal(119, follow.Position.X, 3);
            follow.FollowRotation = false;
            follow.Update(Time);
            // With FollowRotation off, the rotation stays at 0.19 while the position keeps
            // following.
            Assert.Equal(0.19f, follow.Rotation, 4);
        }

        [Fact]
        public void ChangeControllerBlendsThenHandsOverAndDisposeLeavesTheActiveList()
        {
            g.Run(() =>
            {
                CameraController2D from = new CameraController2D(), to = new CameraController2D { Position = new Vector2(100, 0), ZoomUni = 3 };
                // The constructor adds the camera to Camera2D.ActiveCameras; Dispose later removes
                // it.
                Camera2D camera = new Camera2D(IxmeRio.graphics, IxmeRio.spriteBatch, from);
                Assert.Contains(camera, Camera2D.ActiveCameras);
                // The change to a new controller goes through a SmoothLerp2D over 4 updates.
                camera.ChangeController(to, 4);
                Assert.IsType<SmoothLerp2D>(camera.Controller);
                camera.Update(Time);
                camera.Update(Time);
                // After 2 of 4 updates the camera is halfway: X 50 of 100, and zoom 2 between 1
                // and 3.
                Assert.Equal(50, camera.Position.X, 3);
                Assert.Equal(2, camera.Controller.ZoomUni, 3);
                camera.Update(Time);
                camera.Update(Time);
                Assert.Equal(100, camera.Position.X, 3);
                // At the end of the blend the camera has reached the target values but still holds
                // the SmoothLerp2D. The handover to the target controller happens on the next
                // update.
                Assert.IsType<SmoothLerp2D>(camera.Controller);
                camera.Update(Time);
                Assert.Same(to, camera.Controller);
                camera.Dispose();
                Assert.DoesNotContain(camera, Camera2D.ActiveCameras);

                // The world's camera keeps its viewport through the blend and after it.
                Camera2D world = World.ActiveWorld.Cameras[0];
                CameraController2D freefly = world.Controller;
                CameraController2D still = new CameraController2D { Position = new Vector2(200, 100) };
                world.ChangeController(still, 2);
                try
                {
                    for (int frame = 0; frame < 4; frame++)
                    {
                        g.Frames();
                        // Each frame, the position scaled by ScaleRes plus the controller's Offset
                        // must land at the centre of the 1280x720 screen.
                        Vector2 centre = Vector2.Transform(world.Position * ScreenAsset.ScaleRes + world.Controller.Offset, world.View);
                        Assert.Equal(640, centre.X, 2);
                        Assert.Equal(360, centre.Y, 2);
                    }
                    Assert.Same(still, world.Controller);
                }
                finally
                {
                    // In finally so the world camera gets Cam_Freefly back even if an assert
                    // fails.
                    world.Controller = freefly;
                }
            });
        }

        [Fact]
        public void CameraDrawsItsLensObjectsAndItsHud()
        {
            g.Run(() =>
            {
                Camera2D camera = World.ActiveWorld.Cameras[0];
                // The lens sprite lies over the whole screen, as the orange corner pixels (5, 5)
                // and (1270, 710) show.
                LensSprite lens = new LensSprite(Data.GetTexture("default")) { Depth = 0.9f };
                HUD hud = new HUD(camera);
                Sprite asset = new Sprite(Data.GetTexture("cursor"), false, new Vector2(300, 300)) { Depth = 0.1f };
                Sprite menuAsset = new Sprite(Data.GetTexture("cursor"), false, new Vector2(600, 300)) { Depth = 0.1f };
                hud.Assets.Add(asset);
                hud.Menu.ScreenAssets.Add(menuAsset);
                hud.Initialize();
                // The blue glow goes in the additive list, so its colour is added to the orange
                // below instead of covering it.
                Sprite glow = new Sprite(Data.GetTexture("cursor"), false, new Vector2(900, 300)) { Color = Color.Blue };
                camera.LensObjectsAlpha.Add(lens);
                camera.LensObjectsAddative.Add(glow);
                camera.HUD = hud;
                Color[] pixels = g.Drawn();
                // The lens objects and HUD are taken off the shared camera before asserting, so a
                // failed check does not leave them drawn in later tests.
                camera.LensObjectsAlpha.Remove(lens);
                camera.LensObjectsAddative.Remove(glow);
                camera.HUD = null;
                Assert.Equal(GameFixture.Orange, g.Pixel(pixels, 5, 5));
                Assert.Equal(GameFixture.Orange, g.Pixel(pixels, 1270, 710));
                // The probes sit 3 pixels inside where each cursor sprite is expected. Here the
                // opaque HUD asset shows white over the lens.
                Assert.Equal(Color.White, g.Pixel(pixels, 203, 203));
                // The HUD menu, with no screens, has faded its asset one step (alpha 250) over the lens.
                Assert.Equal(new Color(255, 253, 250, 250), g.Pixel(pixels, 403, 203));
                // The additive pass adds its blue to the orange lens.
                Assert.Equal(new Color(255, 128, 255), g.Pixel(pixels, 603, 203));
            });
        }

        [Fact]
        public void SplitScreenGivesEachCameraItsViewportAndTheWorldDrawsInEach()
        {
            g.Run(() =>
            {
                World world = World.ActiveWorld;
                CameraController2D freefly = StillCamera(world.Cameras[0], Vector2.Zero);
                List<Camera2D> extra = new List<Camera2D>();
                // Three extra cameras are created, and the copy of world.Cameras below is taken
                // afterwards. Indexing up to cameras[3] relies on it holding all four.
                for (int i = 0; i < 3; i++)
                    extra.Add(new Camera2D(IxmeRio.graphics, IxmeRio.spriteBatch, new CameraController2D()));
                List<Camera2D> cameras = new List<Camera2D>(world.Cameras);
                Viewport full = ViewportManager.Standard.View;
                Assert.Equal(new Rectangle(0, 0, 1280, 720), full.Bounds);

                // Expected bounds per viewport count: the full screen; two side-by-side halves; a
                // left half plus two right quarters; four quarters.
                Rectangle[][] layouts =
                {
                    new[] { new Rectangle(0, 0, 1280, 720) },
                    new[] { new Rectangle(0, 0, 640, 720), new Rectangle(640, 0, 640, 720) },
                    new[] { new Rectangle(0, 0, 640, 720), new Rectangle(640, 0, 640, 360), new Rectangle(640, 360, 640, 360) },
                    new[] { new Rectangle(0, 0, 640, 360), new Rectangle(640, 0, 640, 360), new Rectangle(0, 360, 640, 360), new Rectangle(640, 360, 640, 360) },
                };
                for (int count = 1; count <= 4; count++)
                {
                    ViewportManager.SetNumberOfViewports(count, cameras);
                    Assert.Equal(count, ViewportManager.ActiveViewports.Count);
                    for (int i = 0; i < count; i++)
                    {
                        // Each viewport gets its rectangle and camera i, and the camera's own
                        // viewport is given the same bounds.
                        Assert.Equal(layouts[count - 1][i], ViewportManager.ActiveViewports[i].View.Bounds);
                        Assert.Same(cameras[i], ViewportManager.ActiveViewports[i].Camera);
                        Assert.Equal(layouts[count - 1][i], cameras[i].viewport.Bounds);
                    }
                }
                // Five is capped at four viewports. Asking for four with only two cameras gives
                // two, and asking for zero gives one.
                ViewportManager.SetNumberOfViewports(5, cameras);
                Assert.Equal(4, ViewportManager.ActiveViewports.Count);
                ViewportManager.SetNumberOfViewports(4, cameras.GetRange(0, 2));
                Assert.Equal(2, ViewportManager.ActiveViewports.Count);
                ViewportManager.SetNumberOfViewports(0, cameras);
                Assert.Single(ViewportManager.ActiveViewports);

                ViewportManager.SetNumberOfViewports(2, cameras);
                Sprite sprite = new Sprite(Data.GetTexture("default"), false, Vector2.Zero);
                world.DynamicAssets.Add(sprite);
                Color[] pixels = g.Drawn();
                Vector2 left = Vector2.Transform(Vector2.Zero, cameras[0].View);
                // A camera's View maps into its own viewport, so the right-hand view's point is
                // shifted by the 640-pixel width of the left half.
                Vector2 right = Vector2.Transform(Vector2.Zero, cameras[1].View) + new Vector2(640, 0);
                // Shared state is restored before the pixel asserts. This covers the sprite, the
                // extra cameras, the single viewport, the freefly controller and its full-screen
                // viewport read at the start.
                world.DynamicAssets.Remove(sprite);
                foreach (Camera2D camera in extra)
                    camera.Dispose();
                ViewportManager.SetNumberOfViewports(1, world.Cameras);
                world.Cameras[0].Controller = freefly;
                freefly.viewport = full;

                Assert.Equal(GameFixture.Orange, g.Pixel(pixels, left.X + 4, left.Y + 4));
                Assert.Equal(GameFixture.Orange, g.Pixel(pixels, right.X + 4, right.Y + 4));
                // Four pixels above the sprite at the origin lies the black background.
                Assert.Equal(Color.Black, g.Pixel(pixels, left.X + 4, left.Y - 4));
            });
        }
    }
}
