/*
 * These tests check ScreenAsset's draw and update flags and its resolution scaling. They also
 * check how sprites, tiled, lens and perspective sprites, text, the console window and the
 * developer overlay draw, by rendering through g.Drawn and sampling pixels of the 1280x720 back
 * buffer. Positions are given in a 1920x1080 space that ScaleRes (2/3 on each axis) maps onto that
 * buffer. Further tests cover render state on the device, Data's content fallbacks, and
 * bounding-sphere picking on a hand-built model. Tests that change shared settings set them back
 * before returning.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace IxmeRio.Tests
{
    [Collection("Game")]
    public class ScreenAssetTests
    {
        readonly GameFixture g;
        public ScreenAssetTests(GameFixture fixture) { g = fixture; }

        /// <summary>
        /// One shared, empty GameTime is passed wherever Update or Draw needs one.
        /// </summary>
        static readonly GameTime Time = new GameTime();

        [Fact]
        public void DrawAndUpdateHalvesOfTheStateToggleApart()
        {
            ScreenAsset asset = new ScreenAsset();
            // IsDraw and IsUpdate each switch one half of State, so clearing draw leaves
            // UpdateOnly and clearing both gives DontDrawOrUpdate.
            asset.IsDraw = false;
            Assert.Equal(AssetState.UpdateOnly, asset.State);
            asset.IsUpdate = false;
            Assert.Equal(AssetState.DontDrawOrUpdate, asset.State);
            asset.IsDraw = true;
            Assert.Equal(AssetState.DrawOnly, asset.State);
            Assert.False(asset.IsUpdate);
            asset.IsUpdate = true;
            Assert.Equal(AssetState.UpdateAndDraw, asset.State);
            // Once State is RemoveMe, setting the flags no longer changes it.
            asset.State = AssetState.RemoveMe;
            asset.IsDraw = true;
            Assert.Equal(AssetState.RemoveMe, asset.State);
        }

        [Fact]
        public void ResolutionScaleFollowsTheBackBuffer()
        {
            g.Run(() =>
            {
                ScreenAsset.ChangeResolutionScale();
                // 1280/1920 and 720/1080 are both 2/3, so (101, 50) maps to (67.3, 33.3) and is
                // drawn at whole pixels (67, 33).
                Assert.Equal(new Vector2(1280f / 1920, 720f / 1080), ScreenAsset.ScaleRes);
                Assert.Equal(new Rectangle(0, 0, 1280, 720), ScreenAsset.FullScreenRec);
                Assert.Equal(new Vector2(67, 33), ScreenAsset.DrawingPosition(new Vector2(101, 50)));
            });
        }

        [Fact]
        public void CloneIsShallow()
        {
            g.Run(() =>
            {
                Text text = new Text("x", new Vector2(1, 2), Data.GetFont("default"));
                // The copy shares the font object, but its Position is a separate value, so moving
                // the copy leaves the original at (1, 2).
                Text copy = (Text)text.Clone();
                copy.Position = new Vector2(5, 5);
                Assert.Same(text.SpriteFont, copy.SpriteFont);
                Assert.Equal(new Vector2(1, 2), text.Position);
            });
        }

        [Fact]
        public void SpriteDrawsItsScaledTextureAtItsScaledPosition()
        {
            g.Run(() =>
            {
                // The 32x32 texture at (300, 150) with scale (2, 1) lands at (200, 100) and covers
                // about 42.7 by 21.3 pixels. The checks sample just inside and just outside that
                // box, and the false flag leaves the origin at the top-left. The sprite with no
                // texture draws nothing.
                Sprite sprite = new Sprite(Data.GetTexture("default"), false, new Vector2(300, 150)) { Scale = new Vector2(2, 1) };
                Sprite empty = new Sprite(null, false);
                Color[] pixels = g.Drawn(() => { sprite.Draw(Time); empty.Draw(Time); });
                Assert.Equal(GameFixture.Orange, g.Pixel(pixels, 205, 105));
                Assert.Equal(GameFixture.Orange, g.Pixel(pixels, 238, 115));
                Assert.Equal(Color.Black, g.Pixel(pixels, 245, 105));
                Assert.Equal(Color.Black, g.Pixel(pixels, 205, 125));
                Assert.Equal(Color.Black, g.Pixel(pixels, 195, 105));
            });
        }

        [Fact]
        public void TextureSetSizesAndCentresAndCollisionIgnoresTheOrigin()
        {
            g.Run(() =>
            {
                Sprite sprite = new Sprite(null, true);
                Assert.Null(sprite.Texture);
                Assert.Equal(0, sprite.Width);
                // Passing true for both flags takes the new texture's size, 32, and centres the
                // origin at (16, 16).
                sprite.TextureSet(Data.GetTexture("default"), true, true);
                Assert.Equal(32, sprite.Width);
                Assert.Equal(new Vector2(16, 16), sprite.Origin);
                // A null texture leaves the current texture in place.
                sprite.TextureSet(null, false, true);
                Assert.Same(Data.GetTexture("default"), sprite.Texture);
                sprite.TextureSet(Data.GetTexture("cursor"), false, false);
                Assert.Same(Data.GetTexture("cursor"), sprite.TextureGet());
                Assert.Equal(32, sprite.Height);
                sprite.Width = 7;
                // With width 7, centring gives origin X 3 (7 / 2 in whole units) while Y stays 16.
                sprite.CenterOrigin();
                Assert.Equal(new Vector2(3, 16), sprite.Origin);
                sprite.Position = new Vector2(10, 20);
                // The collision box starts at Position and ignores the origin: (10, 20, 7, 32).
                Assert.Equal(new Rectangle(10, 20, 7, 32), sprite.GetCollision());
            });
        }

        [Fact]
        public void TiledSpriteDrawsAGridOneScaledTextureApart()
        {
            g.Run(() =>
            {
                // Each tile is about 21.3 pixels after scaling, so the 2x2 grid from (200, 100)
                // ends near x 242.7 and y 142.7; (246, 105) and (205, 146) fall just outside.
                TiledSprite tiles = new TiledSprite(Data.GetTexture("default"), new Vector2(300, 150), new Point(2, 2));
                Color[] pixels = g.Drawn(() => tiles.Draw(Time));
                Assert.Equal(GameFixture.Orange, g.Pixel(pixels, 235, 105));
                Assert.Equal(GameFixture.Orange, g.Pixel(pixels, 235, 130));
                Assert.Equal(Color.Black, g.Pixel(pixels, 246, 105));
                Assert.Equal(Color.Black, g.Pixel(pixels, 205, 146));
            });
        }

        [Fact]
        public void LensSpriteCoversTheScreenAndPerspectiveSpriteShiftsByCameraDistance()
        {
            g.Run(() =>
            {
                LensSprite lens = new LensSprite(Data.GetTexture("default"));
                Color[] pixels = g.Drawn(() => lens.Draw(Time));
                // The lens sprite stretches over the whole back buffer, down to the opposite
                // corners.
                Assert.Equal(GameFixture.Orange, g.Pixel(pixels, 1, 1));
                Assert.Equal(GameFixture.Orange, g.Pixel(pixels, 1278, 718));

                Camera2D camera = ViewportManager.CurrentViewportCam.Camera;
                PerspectiveSprite far = new PerspectiveSprite(Data.GetTexture("default"), false, new Vector2(100, 100)) { Depth = 0.5f };
                pixels = g.Drawn(() => far.Draw(Time));
                // PerspectiveAmount is the camera's offset from the sprite times 10 times 0.9.
                Assert.Equal((camera.Position - far.Position) * 10 * 0.9f, far.PerspectiveAmount);
                // The sprite is drawn at (Position − PerspectiveAmount) scaled to pixels. A point
                // 3 pixels in is orange and one 15 pixels in is already black, so the drawn sprite
                // here is narrower than 15 pixels.
                Vector2 at = (far.Position - far.PerspectiveAmount) * ScreenAsset.ScaleRes;
                Assert.Equal(GameFixture.Orange, g.Pixel(pixels, at.X + 3, at.Y + 3));
                Assert.Equal(Color.Black, g.Pixel(pixels, at.X + 15, at.Y + 3));
            });
        }

        /// <summary>
        /// Returns the smallest rectangle around the pixels that match, with each index in the
        /// 1280-wide buffer split into x = i % 1280 and y = i / 1280.
        /// </summary>
        static Rectangle Bounds(Color[] pixels, Func<Color, bool> match)
        {
            int width = 1280, minX = int.MaxValue, maxX = -1, minY = int.MaxValue, maxY = -1;
            for (int i = 0; i < pixels.Length; i++)
                if (match(pixels[i]))
                {
                    minX = Math.Min(minX, i % width); maxX = Math.Max(maxX, i % width);
                    minY = Math.Min(minY, i / width); maxY = Math.Max(maxY, i / width);
                }
            return new Rectangle(minX, minY, maxX - minX + 1, maxY - minY + 1);
        }

        [Fact]
        public void TextAlignsAroundItsPositionAndDrawsShadowOrOutline()
        {
            g.Run(() =>
            {
                Text text = new Text("MMMM", new Vector2(600, 300), Data.GetFont("default"));
                text.Initialize();
                text.Update(Time);
                Vector2 size = text.Measures();
                // Measures returns exactly the font's MeasureString size for the text.
                Assert.Equal(Data.GetFont("default").MeasureString("MMMM"), size);
                Func<Color, bool> white = c => c.R > 200 && c.G > 200;
                Rectangle left = Bounds(g.Drawn(() => text.Draw(Time)), white);
                // The text's position (600, 300) maps to pixel (400, 200). Left alignment starts
                // the glyphs there, right alignment ends them there, and centre alignment centres
                // them on it, each within a few pixels.
                Assert.InRange(left.Left, 400, 403);
                Assert.InRange(left.Right, 400 + size.X - 6, 400 + size.X);
                text.Alignment = TextAlignment.Right;
                Rectangle right = Bounds(g.Drawn(() => text.Draw(Time)), white);
                Assert.InRange(right.Right, 397, 400);
                text.Alignment = TextAlignment.Center;
                Rectangle centre = Bounds(g.Drawn(() => text.Draw(Time)), white);
                Assert.InRange(centre.Center.X, 397, 403);

                Func<Color, bool> red = c => c.R > 100 && c.G < 50;
                text.ShadowColor = Color.Red;
                text.DrawShadow = true;
                Rectangle shadow = Bounds(g.Drawn(() => text.Draw(Time)), red);
                // The red shadow is offset 1 to 3 pixels right, so its left edge is also right of
                // the text's.
                Assert.InRange(shadow.Right, centre.Right + 1, centre.Right + 3);
                Assert.True(shadow.Left > centre.Left);
                text.DrawOutline = true;
                Rectangle outline = Bounds(g.Drawn(() => text.Draw(Time)), red);
                // The outline reaches 2 to 4 pixels beyond the text on both sides.
                Assert.InRange(outline.Left, centre.Left - 4, centre.Left - 2);
                Assert.InRange(outline.Right, centre.Right + 2, centre.Right + 4);

                // Setting empty text stores a single space instead.
                text.DisplayText = "";
                Assert.Equal(" ", text.DisplayText);
            });
        }

        [Fact]
        public void ConsoleWindowFitsAndSizesItsLines()
        {
            g.Run(() =>
            {
                ConsoleWindow window = new ConsoleWindow(Data.GetTexture("console"), Vector2.Zero, 100, 100);
                window.Initialize();
                // A 100x100 window has a 12-unit border and 21-unit line spacing, and three lines
                // fit in it.
                Assert.Equal(12, window.Border);
                Assert.Equal(21, window.LineDistance);
                Assert.Equal(3, window.FitCount());
                window.Lines.Add(new ColoredString("short"));
                window.Lines.Add(new ColoredString("twelve chars"));
                // Autosize makes the height 2 lines × 21 + 16. The width is the longest line, 12
                // characters, times the "M" width times 1.5, plus 24 for the two 12-unit borders.
                window.Autosize();
                Assert.Equal(2 * 21 + 16, window.Height);
                Assert.Equal((int)(window.Text.SpriteFont.MeasureString("M").X * 12 * 1.5f + 24), window.Width);
            });
        }

        [Fact]
        public void DeveloperModeDrawsTheConsoleWindowOrTheShownCVars()
        {
            g.Run(() =>
            {
                ConsoleDev console = UI.ActiveUI.Console;
                // With developer mode off nothing is drawn at (20, 20).
                Assert.Equal(Color.Black, g.Pixel(g.Drawn(), 20, 20));
                Settings.Sys_DeveloperMode.Value = true;
                // The last three lines stand above the shown cvars, which start at 76 standard units.
                Rectangle lines = Bounds(g.Drawn(), c => c.R > 100);
                Settings.Opt_Camera_Shake.Visible = true;
                Rectangle cvars = Bounds(g.Drawn(), c => c.R > 100);
                // Showing one cvar pushes the reddish area's bottom from the console lines' range
                // (20 to 45) down to 55 to 65 pixels.
                Assert.InRange(lines.Bottom, 20, 45);
                Assert.InRange(cvars.Bottom, 55, 65);
                console.Visible.Value = true;
                Color[] pixels = g.Drawn();
                // Settings are reset straight after the capture and before any assert, so a
                // failing check cannot leave the overlay on for later tests.
                console.Visible.Value = false;
                Settings.Opt_Camera_Shake.Visible = false;
                Settings.Sys_DeveloperMode.Value = false;
                // The window covers the top half and the command suggestions stand below it.
                Assert.True(g.Pixel(pixels, 1200, 20).B > 30);
                Assert.True(g.Pixel(pixels, 25, 400).B > 30);
                Assert.Equal(Color.Black, g.Pixel(pixels, 10, 362));
                // The window's text stands in front of it in its own colour.
                Assert.Contains(pixels, c => c.R > 200 && c.G > 200 && c.B > 200);
            });
        }

        [Fact]
        public void RenderStateAndFillModeReachTheDevice()
        {
            g.Run(() =>
            {
                GraphicsDevice device = g.Game.GraphicsDevice;
                // InitializeRenderState sets depth testing and writing on, stencil off, alpha
                // blending (SourceAlpha, InverseSourceAlpha, Add), counter-clockwise culling, and
                // wrap addressing on sampler 0.
                UI.ActiveUI.InitializeRenderState();
                Assert.True(device.DepthStencilState.DepthBufferEnable);
                Assert.True(device.DepthStencilState.DepthBufferWriteEnable);
                Assert.False(device.DepthStencilState.StencilEnable);
                Assert.Equal(Blend.SourceAlpha, device.BlendState.ColorSourceBlend);
                Assert.Equal(Blend.InverseSourceAlpha, device.BlendState.ColorDestinationBlend);
                Assert.Equal(BlendFunction.Add, device.BlendState.ColorBlendFunction);
                Assert.Equal(CullMode.CullCounterClockwiseFace, device.RasterizerState.CullMode);
                Assert.Equal(TextureAddressMode.Wrap, device.SamplerStates[0].AddressU);
                Assert.Equal(TextureAddressMode.Wrap, device.SamplerStates[0].AddressV);
                Settings.Opt_Vid_Fillmode.Value = FillMode.WireFrame;
                // A fill mode change reaches the device's rasterizer state on the next frame.
                g.Frames();
                Assert.Equal(FillMode.WireFrame, device.RasterizerState.FillMode);
                // The world's pass draws in the same fill mode: a sprite's inside stays empty.
                Camera2D camera = World.ActiveWorld.Cameras[0];
                Sprite sprite = new Sprite(Data.GetTexture("default"), false, camera.Position);
                World.ActiveWorld.DynamicAssets.Add(sprite);
                Color[] pixels = g.Drawn();
                World.ActiveWorld.DynamicAssets.Remove(sprite);
                // A world sprite's pixel position is its position scaled by ScaleRes and then
                // transformed by the camera's View matrix.
                Vector2 at = Vector2.Transform(sprite.Position * ScreenAsset.ScaleRes, camera.View);
                Assert.Equal(Color.Black, g.Pixel(pixels, at.X + 5, at.Y + 5));
                Settings.Opt_Vid_Fillmode.Value = FillMode.Solid;
                g.Frames();
                Assert.Equal(FillMode.Solid, device.RasterizerState.FillMode);
            });
        }

        [Fact]
        public void ContentLookupFallsBack()
        {
            g.Run(() =>
            {
                // A missing texture falls back to "default", and font names are looked up
                // regardless of case.
                Assert.Same(Data.Textures["default"], Data.GetTexture("missing"));
                Assert.Same(Data.Fonts["default"], Data.GetFont("Default"));
                // Models have no fallback until an "error" entry exists, and missing effects
                // always throw.
                Assert.Throws<KeyNotFoundException>(() => Data.GetModel("missing"));
                Model model = OneMeshModel();
                Data.Models["error"] = model;
                Assert.Same(model, Data.GetModel("missing"));
                Data.Models.Remove("error");
                Assert.Throws<KeyNotFoundException>(() => Data.GetEffect("missing"));
                Dictionary<string, Texture2D> textures = Data.Textures;
                Data.Textures = new Dictionary<string, Texture2D>();
                // With an empty texture dictionary there is no "default" either, so the lookup
                // gives null.
                Assert.Null(Data.GetTexture("missing"));
                Data.Textures = textures;
            });
        }

        /// <summary>
        /// Builds a model in code, with one bone and one mesh of two empty parts whose bounding
        /// sphere is the unit sphere at the origin, for the picking and effect tests.
        /// </summary>
        Model OneMeshModel()
        {
            GraphicsDevice device = g.Game.GraphicsDevice;
            ModelBone bone = new ModelBone { Index = 0 };
            ModelMesh mesh = new ModelMesh(device, new List<ModelMeshPart> { new ModelMeshPart(), new ModelMeshPart() })
            {
                BoundingSphere = new BoundingSphere(Vector3.Zero, 1),
                ParentBone = bone
            };
            return new Model(device, new List<ModelBone> { bone }, new List<ModelMesh> { mesh });
        }

        [Fact]
        public void ModelPickingTestsTheTransformedBoundingSphere()
        {
            g.Run(() =>
            {
                Model model = OneMeshModel();
                Matrix[] bones = { Matrix.Identity };
                // The ray runs along +Z through x = 5. The unit sphere at the origin misses it;
                // moved 5 along X, or scaled to radius 6, it is hit.
                Ray ray = new Ray(new Vector3(5, 0, -10), Vector3.Backward);
                Assert.False(UI.RayIntersectsModel(ray, model, Matrix.Identity, bones));
                Assert.True(UI.RayIntersectsModel(ray, model, Matrix.CreateTranslation(5, 0, 0), bones));
                Assert.True(UI.RayIntersectsModel(ray, model, Matrix.CreateScale(6), bones));
                // A turn of (1,1,1) onto -X keeps the radius: the ray passes 1 unit from the centre.
                Matrix turn = Matrix.CreateFromAxisAngle(Vector3.Normalize(Vector3.Normalize(Vector3.One) - Vector3.UnitX), MathHelper.Pi);
                Assert.True(UI.RayIntersectsModel(new Ray(new Vector3(1, 0, -10), Vector3.Backward), model, Matrix.CreateScale(2) * turn, bones));

                // The centre (1, 0, 0) scales to (2, 0, 0) and moves to (2, 0, 4), and the radius
                // takes the largest scale factor, 1 × 3 = 3.
                BoundingSphere sphere = UI.TransformBoundingSphere(new BoundingSphere(new Vector3(1, 0, 0), 1), Matrix.CreateScale(2, 3, 1) * Matrix.CreateTranslation(0, 0, 4));
                Assert.Equal(3, sphere.Radius);
                Assert.Equal(new Vector3(2, 0, 4), sphere.Center);

                BasicEffect effect = new BasicEffect(g.Game.GraphicsDevice);
                // SetEffectOnModel returns the same model, with the effect set on every mesh part.
                Assert.Same(model, Tools.SetEffectOnModel(model, effect));
                Assert.All(model.Meshes[0].MeshParts, part => Assert.Same(effect, part.Effect));
            });
        }
    }
}
