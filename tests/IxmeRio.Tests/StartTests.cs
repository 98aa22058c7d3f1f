/*
 * Checks that, after the fixture runs two frames, a started game has its default, console and
 * cursor content loaded, a single world camera with a Cam_Freefly controller shown in the single
 * active viewport, the cursor, console and menu UI, and the gamepad and file manager components.
 */
using Xunit;

namespace IxmeRio.Tests
{
    /// <summary>
    /// Tests in the shared "Game" collection share one GameFixture and are not run in parallel with
    /// each other, which these checks need because they read static state such as World.ActiveWorld
    /// and ViewportManager.
    /// </summary>
    [Collection("Game")]
    public class StartTests
    {
        readonly GameFixture g;
        public StartTests(GameFixture fixture) { g = fixture; }

        [Fact]
        public void GameStartsWithContentWorldCameraViewportAndUI()
        {
            g.Run(() =>
            {
                g.Frames(2);
                Assert.True(Data.Fonts.ContainsKey("default"));
                Assert.True(Data.Textures.ContainsKey("default"));
                Assert.True(Data.Textures.ContainsKey("console"));
                Assert.True(Data.Textures.ContainsKey("cursor"));
                Assert.Single(World.ActiveWorld.Cameras);
                Assert.IsType<Cam_Freefly>(World.ActiveWorld.Cameras[0].Controller);
                Assert.Single(ViewportManager.ActiveViewports);
                Assert.Same(World.ActiveWorld.Cameras[0], ViewportManager.ActiveViewports[0].Camera);
                Assert.NotNull(UI.ActiveUI.Cursor);
                Assert.NotNull(UI.ActiveUI.Console);
                Assert.NotNull(UI.ActiveUI.Menu);
                Assert.Contains(g.Game.Components, c => c is GamePadInput);
                Assert.Contains(g.Game.Components, c => c is FileManagerComponent);
            });
        }
    }
}
