/*
 * These tests build menu screens of MenuItems whose click handlers record their sender in clicked.
 * They add the screens to the active UI's Menu, then press simulated pad buttons and advance
 * frames. The checks cover layout, selection movement and wrap-around, held-stick repeat, going
 * back through MenuHistory, dying screens, and the fading of menu assets. Most game tests call
 * Clear at the start and end so the shared Menu is empty and active for the next one. The
 * RemoveHistory test works on a fresh Menu with no game loop.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Xunit;

namespace IxmeRio.Tests
{
    [Collection("Game")]
    public class MenuTests
    {
        readonly GameFixture g;
        /// <summary>
        /// Every item built by Screen appends its sender here, so tests can tell which item ran.
        /// xUnit builds a new class instance per test, so the list starts empty each time.
        /// </summary>
        readonly List<object> clicked = new List<object>();
        public MenuTests(GameFixture fixture) { g = fixture; }

        /// <summary>
        /// Read through UI.ActiveUI on every use, so it always follows whichever UI is active.
        /// </summary>
        static Menu Menu { get { return UI.ActiveUI.Menu; } }

        /// <summary>
        /// Builds a screen of items named "Item 0" to "Item n-1", each added both to the sprites
        /// that are laid out and to the selection list; Initialize runs only once they are in
        /// place.
        /// </summary>
        MenuScreen Screen(int items)
        {
            MenuScreen screen = new MenuScreen(Menu);
            for (int i = 0; i < items; i++)
            {
                MenuItem item = new MenuItem((sender, e) => clicked.Add(sender), "Item " + i, Data.GetFont("default"));
                screen.MenuSprites.Add(item);
                screen.SelectionList.Add(item);
            }
            screen.Initialize();
            return screen;
        }

        /// <summary>Starts from an empty, active menu.</summary>
        void Clear()
        {
            // Three frames let the killed screens finish dying and be removed before the history
            // is emptied. Active is reset because going back past the last screen turns the menu
            // off.
            Menu.KillAll();
            g.Frames(3);
            Menu.MenuHistory.Clear();
            Menu.Active = true;
        }

        /// <summary>
        /// Holds the button two frames and releases it for two, so each press is seen once and
        /// fully released. Player 0 is the first pad.
        /// </summary>
        void Press(int button, int player = 0)
        {
            g.Button(button, true, player);
            g.Frames(2);
            g.Button(button, false, player);
            g.Frames(2);
        }

        [Fact]
        public void MenuAddLaysOutItemsAndARunsTheSelection()
        {
            g.Run(() =>
            {
                Clear();
                MenuScreen screen = Screen(3);
                Menu.Position = new Vector2(100, 50);
                screen.Position = new Vector2(10, 0);
                Menu.MenuAdd(screen);
                g.Frames();
                Assert.Equal(MenuScreenState.Idle, screen.State);
                // Items stack 40 units apart from Menu.Position plus the screen offset, e.g. item
                // 2 sits at (100 + 10, 50 + 2 × 40) = (110, 130).
                for (int i = 0; i < 3; i++)
                    Assert.Equal(new Vector2(110, 50 + 40 * i), screen.MenuSprites[i].Position);
                Press(GameFixture.DPadDown);
                Press(GameFixture.ButtonA);
                // D-pad down moved the selection to item 1, and A ran only that item.
                Assert.Equal(new object[] { screen.MenuSprites[1] }, clicked);
                Assert.Equal(PlayerIndex.One, MenuScreen.LastActivePlayer);
                // Pressing A on the second pad makes the static LastActivePlayer report
                // PlayerIndex.Two.
                Press(GameFixture.ButtonA, 1);
                Assert.Equal(PlayerIndex.Two, MenuScreen.LastActivePlayer);
                Clear();
            });
        }

        [Fact]
        public void PadMovesTheSelectionAndWrapsAtBothEnds()
        {
            g.Run(() =>
            {
                Clear();
                MenuScreen screen = Screen(3);
                Menu.MenuAdd(screen);
                g.Frames();
                Press(GameFixture.DPadDown);
                Assert.Equal(1, screen.Selection);
                // Selection goes 1 → 0, then wraps from the top to the last item, 2; going down
                // from 2 wraps back to 0.
                Press(GameFixture.DPadUp);
                Press(GameFixture.DPadUp);
                Assert.Equal(2, screen.Selection);
                Press(GameFixture.DPadDown);
                Assert.Equal(0, screen.Selection);
                Clear();
            });
        }

        [Fact]
        public void HeldStickRepeatsAfterThirtyUpdatesThenEveryEight()
        {
            g.Run(() =>
            {
                Clear();
                MenuScreen screen = Screen(5);
                Menu.MenuAdd(screen);
                g.Frames();
                g.Axis(GameFixture.AxisLeftY, 1f);
                List<int> steps = new List<int>();
                int last = screen.Selection;
                for (int frame = 0; frame < 45; frame++)
                {
                    g.Frames();
                    if (screen.Selection != last)
                        steps.Add(frame);
                    last = screen.Selection;
                }
                g.Axis(GameFixture.AxisLeftY, 0f);
                g.Frames(2);
                // The steps are counted as frames where the selection changed: the first comes
                // when the stick is first seen, the second 29 frames later, then every 8. Three
                // steps move 0 to 3 out of 5 items.
                Assert.Equal(3, steps.Count);
                Assert.Equal(29, steps[1] - steps[0]);
                Assert.Equal(8, steps[2] - steps[1]);
                Assert.Equal(3, screen.Selection);
                Clear();
            });
        }

        [Fact]
        public void BGoesBackThroughTheHistoryThenTurnsTheMenuInactive()
        {
            g.Run(() =>
            {
                Clear();
                MenuScreen first = Screen(1), second = Screen(1);
                Menu.MenuAdd(first);
                g.Frames();
                Menu.MenuAdd(second);
                g.Frames();
                // The newest screen is at index 0 of MenuScreens.
                Assert.Same(second, Menu.MenuScreens[0]);
                // B removes the current screen and shows the previous one, with the history left
                // holding first. A second B turns the whole menu inactive.
                Press(GameFixture.ButtonB);
                Assert.Same(first, Menu.MenuScreens[0]);
                Assert.Equal(new[] { first }, Menu.MenuHistory);
                Assert.True(Menu.Active);
                Press(GameFixture.ButtonB);
                Assert.False(Menu.Active);
                Clear();
            });
        }

        [Fact]
        public void StandardXItemRunsOnX()
        {
            g.Run(() =>
            {
                Clear();
                MenuScreen screen = Screen(1);
                MenuItem standardX = new MenuItem((sender, e) => clicked.Add(sender), "X", Data.GetFont("default"));
                screen.StandardX = standardX;
                Menu.MenuAdd(screen);
                g.Frames();
                // X runs the screen's StandardX item, not the selected item.
                Press(GameFixture.ButtonX);
                Assert.Contains(standardX, clicked);
                Assert.DoesNotContain(screen.MenuSprites[0], clicked);
                Clear();
            });
        }

        [Fact]
        public void KillAllMarksScreensDyingThenDeadThenRemoves()
        {
            g.Run(() =>
            {
                Clear();
                MenuScreen behind = Screen(1), screen = Screen(1);
                Menu.MenuAdd(behind);
                Menu.MenuAdd(screen);
                // Both screens were added without a frame in between. KillAll marks the screen
                // Dying at once, and one frame later it is Dead and the list is empty.
                Menu.KillAll();
                Assert.Equal(MenuScreenState.Dying, screen.State);
                g.Frames();
                Assert.Equal(MenuScreenState.Dead, screen.State);
                Assert.Empty(Menu.MenuScreens);
            });
        }

        [Fact]
        public void MenuAssetsFadeOutWithoutScreensAndBackInWithOne()
        {
            g.Run(() =>
            {
                Clear();
                Sprite sprite = new Sprite(Data.GetTexture("default"), false);
                Menu.ScreenAssets.Add(sprite);
                g.Frames(2);
                // With no screen, a menu asset's alpha is 245 after two frames; once a screen
                // exists one frame raises it by 5 to 250.
                Assert.Equal(245, sprite.Color.A);
                Menu.MenuAdd(Screen(1));
                g.Frames();
                Assert.Equal(250, sprite.Color.A);
                Menu.ScreenAssets.Remove(sprite);
                Clear();
            });
        }

        [Fact]
        public void RemoveHistoryDropsTheLatestEntries()
        {
            Menu menu = new Menu();
            MenuScreen a = new MenuScreen(menu), b = new MenuScreen(menu), c = new MenuScreen(menu);
            menu.MenuHistory.AddRange(new[] { a, b, c });
            // RemoveHistory(2) drops the two newest entries, so [a, b, c] becomes [a].
            menu.RemoveHistory(2);
            Assert.Equal(new[] { a }, menu.MenuHistory);
        }

        [Fact]
        public void MenuItemPlacesItsSpriteBesideTheTextByAlignment()
        {
            g.Run(() =>
            {
                MenuItem item = new MenuItem(null, "Wide text", Data.GetFont("default"), Data.GetTexture("default"));
                item.Initialize();
                item.Position = new Vector2(200, 100);
                // half is the text's origin X divided by ScaleRes.X, the text's half-width in the
                // item's own units. It must be above zero so the three alignments give different
                // positions.
                float half = item.text.Origin.X / ScreenAsset.ScaleRes.X;
                Assert.True(half > 0);
                item.Update(new GameTime());
                // Left-aligned text puts the sprite half a width to the right of Position, centred
                // text puts it on Position, and right-aligned text half a width to the left, while
                // the text itself stays on Position.
                Assert.Equal(new Vector2(200 + half, 100), item.sprite.Position);
                item.text.Alignment = TextAlignment.Center;
                item.Update(new GameTime());
                Assert.Equal(new Vector2(200, 100), item.sprite.Position);
                item.text.Alignment = TextAlignment.Right;
                item.Update(new GameTime());
                Assert.Equal(new Vector2(200 - half, 100), item.sprite.Position);
                Assert.Equal(item.Position, item.text.Position);
            });
        }
    }
}
