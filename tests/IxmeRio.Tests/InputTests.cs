/*
 * These xUnit tests drive the running game through the shared GameFixture. They press simulated
 * keys, pad buttons and axes, advance whole frames with g.Frames, then check what the keyboard
 * text, gamepad, vibration and mouse layers report. Each body runs inside g.Run and releases what
 * it pressed before returning, since the game and fixture are shared by every class in the
 * collection. Mouse buttons go through the external xdotool program, while the pointer is moved
 * with Mouse.SetPosition.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace IxmeRio.Tests
{
    /// <summary>
    /// Joining the xUnit collection named Game means these tests are not run in parallel with other
    /// classes in it, and they receive the collection's GameFixture through the constructor.
    /// </summary>
    [Collection("Game")]
    public class InputTests
    {
        readonly GameFixture g;
        public InputTests(GameFixture fixture) { g = fixture; }

        /// <summary>What KeyInput.Get gives on the frame the key goes down, with a modifier held.</summary>
        string Typed(int key, int modifier = 0)
        {
            // The modifier goes down before the key so it is already held on the frame the key is
            // first seen, e.g. Typed('a', LeftShift) holds Shift, then A, and reads "A".
            if (modifier != 0)
                g.Key(modifier, true);
            g.Key(key, true);
            g.Frames();
            // Get is read straight after the frame on which the key went down, because that is the
            // frame the text is produced.
            string text = KeyInput.Get();
            g.Key(key, false);
            if (modifier != 0)
                g.Key(modifier, false);
            g.Frames();
            // After the release frame Get must be empty, which shows a key gives its text once and
            // its release adds nothing.
            Assert.Null(KeyInput.Get());
            return text;
        }

        [Fact]
        public void KeyPressedOnTheFirstFrameAndKeyDownWhileHeld()
        {
            g.Run(() =>
            {
                // Characters are passed as the fixture's key codes, so 'k' here is seen by the
                // game as Keys.K.
                g.Key('k', true);
                g.Frames();
                Assert.True(Input.KeyPressed(Keys.K));
                Assert.True(Input.KeyDown(Keys.K));
                // On the second held frame KeyPressed turns false while KeyDown stays true, so
                // KeyPressed reports only the first frame of a press.
                g.Frames();
                Assert.False(Input.KeyPressed(Keys.K));
                Assert.True(Input.KeyDown(Keys.K));
                g.Key('k', false);
                g.Frames();
                Assert.False(Input.KeyDown(Keys.K));
            });
        }

        [Fact]
        public void KeyInputTurnsKeysIntoText()
        {
            g.Run(() =>
            {
                // Discards any text a previous test left pending, so the first Typed call sees
                // only its own key.
                KeyInput.Get();
                Assert.Equal("a", Typed('a'));
                Assert.Equal("A", Typed('a', GameFixture.LeftShift));
                Assert.Equal("1", Typed('1'));
                Assert.Equal("!", Typed('1', GameFixture.LeftShift));
                Assert.Equal("=", Typed('0', GameFixture.LeftShift));
                // The game's mapping makes these punctuation keys yield å, ä and, with Shift, Ö,
                // rather than the characters printed on a US layout.
                Assert.Equal("å", Typed(']'));
                Assert.Equal("ä", Typed('\''));
                Assert.Equal("Ö", Typed('`', GameFixture.LeftShift));
                // Enter alone gives the command token "#enter", while Shift+Enter gives a real
                // newline, and Backspace gives "#backspace".
                Assert.Equal("#enter", Typed(GameFixture.Enter));
                Assert.Equal("\n", Typed(GameFixture.Enter, GameFixture.LeftShift));
                Assert.Equal("#backspace", Typed(GameFixture.Backspace));
                // Holding Left Alt turns '=' into a backslash.
                Assert.Equal("\\", Typed('=', GameFixture.LeftAlt));
                Assert.Equal("_", Typed('-', GameFixture.LeftShift));
                Assert.Null(KeyInput.Get());
            });
        }

        [Fact]
        public void PadClickHoldAndDelayedKeys()
        {
            g.Run(() =>
            {
                g.Button(GameFixture.ButtonA, true);
                g.Frames();
                // On the first frame both the click variant and the plain button report the press.
                Assert.True(GamePadInput.IsKeyPressed(KeyXBox.A_Click));
                Assert.True(GamePadInput.IsKeyPressed(KeyXBox.A));
                // Frames 2 to 19 of the hold report neither a new click nor the delayed key.
                for (int held = 2; held < 20; held++)
                {
                    g.Frames();
                    Assert.False(GamePadInput.IsKeyPressed(KeyXBox.A_Click));
                    Assert.False(GamePadInput.IsKeyPressed(KeyXBox.A_Delayed));
                }
                // The 20th held frame counts as the first press on frame 1, then 18 loop frames,
                // then this one, and A_Delayed fires on it.
                g.Frames();
                Assert.True(GamePadInput.IsKeyPressed(KeyXBox.A_Delayed));
                Assert.True(GamePadInput.IsKeyPressed(KeyXBox.A));
                g.Button(GameFixture.ButtonA, false);
                g.Frames();
                Assert.False(GamePadInput.IsKeyPressed(KeyXBox.A));
                Assert.False(GamePadInput.IsKeyPressed(KeyXBox.A_Delayed));
            });
        }

        [Fact]
        public void GroupedDirectionsComeFromTheStickOrTheDPad()
        {
            g.Run(() =>
            {
                // A positive left-stick Y on the fixture's axis is read as down, so it fires
                // LS_Down and the grouped down click.
                g.Axis(GameFixture.AxisLeftY, 1f);
                g.Frames();
                Assert.True(GamePadInput.IsKeyPressed(KeyXBox.Grouped_Down_Click));
                Assert.True(GamePadInput.IsKeyPressed(KeyXBox.LS_Down));
                g.Frames();
                // With the stick still held, the grouped click does not fire on the second frame.
                Assert.False(GamePadInput.IsKeyPressed(KeyXBox.Grouped_Down_Click));
                g.Axis(GameFixture.AxisLeftY, 0f);
                // The stick is released and the D-pad pressed on the same frame, and the grouped
                // down click fires again, so either source feeds the grouped key.
                g.Button(GameFixture.DPadDown, true);
                g.Frames();
                Assert.True(GamePadInput.IsKeyPressed(KeyXBox.Grouped_Down_Click));
                Assert.False(GamePadInput.IsKeyPressed(KeyXBox.Grouped_Up_Click));
                g.Button(GameFixture.DPadDown, false);
                g.Frames();
            });
        }

        [Fact]
        public void AnyPlayerOrOnePlayerAndTheReportedIndex()
        {
            g.Run(() =>
            {
                // The third argument is the zero-based pad number, so 1 is the second pad,
                // PlayerIndex.Two.
                g.Button(GameFixture.ButtonB, true, 1);
                g.Frames();
                PlayerIndexExtended extended;
                PlayerIndex index;
                // Without a player argument, a press on any pad counts.
                Assert.True(GamePadInput.IsKeyPressed(KeyXBox.B));
                Assert.True(GamePadInput.IsKeyPressed(KeyXBox.B, PlayerIndex.Two));
                Assert.False(GamePadInput.IsKeyPressed(KeyXBox.B, PlayerIndex.One));
                // The out parameter reports which pad matched, here Two.
                Assert.True(GamePadInput.IsKeyPressed(KeyXBox.B, out extended));
                Assert.Equal(PlayerIndexExtended.Two, extended);
                Assert.True(GamePadInput.IsKeyPressed(KeyXBox.B, out index));
                Assert.Equal(PlayerIndex.Two, index);
                // Limited to player One the query fails and sets the out value to
                // PlayerIndexExtended.None.
                Assert.False(GamePadInput.IsKeyPressed(KeyXBox.B, out extended, PlayerIndex.One));
                Assert.Equal(PlayerIndexExtended.None, extended);
                Assert.True(GamePadInput.IsKeyPressed(KeyXBox.B, out index, PlayerIndex.Two));
                g.Button(GameFixture.ButtonB, false, 1);
                g.Frames();
            });
        }

        [Fact]
        public void StickDPadAndTriggerValuesAreSummedAndClamped()
        {
            g.Run(() =>
            {
                // Pad one gets stick X 0.7, trigger 0.6 and D-pad up; pad two gets stick X 0.6,
                // trigger 0.7 and D-pad down.
                g.Axis(GameFixture.AxisLeftX, 0.7f);
                g.Axis(GameFixture.AxisLeftX, 0.6f, 1);
                g.Axis(GameFixture.AxisLeftTrigger, 0.6f);
                g.Axis(GameFixture.AxisLeftTrigger, 0.7f, 1);
                g.Button(GameFixture.DPadUp, true);
                g.Button(GameFixture.DPadDown, true, 1);
                g.Frames();
                // Without a player the pads are summed and clamped: 0.7 + 0.6 = 1.3, which reads
                // as 1.
                Assert.Equal(1f, GamePadInput.ValueLS().X);
                // The second pad alone is checked against a range rather than exactly 0.6.
                Assert.InRange(GamePadInput.ValueLS(PlayerIndex.Two).X, 0.3f, 0.9f);
                // Triggers combine the same way: 0.6 + 0.7 clamps to 1, while pad one alone keeps
                // 0.6.
                Assert.Equal(1f, GamePadInput.ValueLT());
                Assert.Equal(0.6f, GamePadInput.ValueLT(PlayerIndex.One), 2);
                // Up on one pad and down on the other cancel to zero, and D-pad up alone reads as
                // +Y.
                Assert.Equal(Vector2.Zero, GamePadInput.ValueDPad());
                Assert.Equal(new Vector2(0, 1), GamePadInput.ValueDPad(PlayerIndex.One));
                Assert.True(GamePadInput.IsKeyPressed(KeyXBox.LT_Hold, PlayerIndex.Two));
                g.Axis(GameFixture.AxisLeftX, 0f);
                g.Axis(GameFixture.AxisLeftX, 0f, 1);
                g.Axis(GameFixture.AxisLeftTrigger, 0f);
                g.Axis(GameFixture.AxisLeftTrigger, 0f, 1);
                g.Button(GameFixture.DPadUp, false);
                g.Button(GameFixture.DPadDown, false, 1);
                g.Frames();
                Assert.Equal(Vector2.Zero, GamePadInput.ValueLS());
            });
        }

        [Fact]
        public void VibrationKeepsTheLongerTimeAndIsDroppedWhenOff()
        {
            g.Run(() =>
            {
                Settings.Opt_Input_Vibrate.Value = true;
                GamePadInput.Vibrate(PlayerIndex.One, 0.3f, 0.3f, 100);
                // A shorter second request (50 against 100) does not shorten the time already
                // running, though the strengths change.
                GamePadInput.Vibrate(PlayerIndex.One, 0.8f, 0.8f, 50);
                Assert.StartsWith("p1: 100\n", GamePadInput.VibTime());
                g.Frames();
                // One frame takes the remaining time from 100 to 83.
                Assert.StartsWith("p1: 83\n", GamePadInput.VibTime());
                Settings.Opt_Input_Vibrate.Value = false;
                // With vibration switched off, a request leaves player two's time at 0.
                GamePadInput.Vibrate(PlayerIndex.Two, 1f, 1f, 100);
                Assert.Contains("p2: 0\n", GamePadInput.VibTime());
                Settings.Opt_Input_Vibrate.Value = true;

                // Once the time has run out the motors stop, and a new request starts from its own strengths.
                g.Frames(6);
                Assert.Equal(Vector2.Zero, GameFixture.Motors[0]);
                GamePadInput.Vibrate(PlayerIndex.One, 0.1f, 0.1f, 50);
                // The new strengths show on the motors straight from the Vibrate call, without
                // waiting for a frame.
                Assert.Equal(0.1f, GameFixture.Motors[0].X, 3);
                Assert.Equal(0.1f, GameFixture.Motors[0].Y, 3);
            });
        }

        /// <summary>
        /// Runs the xdotool program with the given arguments and waits for it to exit, so the mouse
        /// event has been issued before the next frame is run.
        /// </summary>
        static void Xdotool(string arguments)
        {
            using (Process process = Process.Start("xdotool", arguments))
                process.WaitForExit();
        }

        [Fact]
        public void CursorFollowsTheMouseAndSeesClicks()
        {
            g.Run(() =>
            {
                Cursor cursor = UI.ActiveUI.Cursor;
                Mouse.SetPosition(100, 120);
                g.Frames();
                // The cursor takes the pointer's window position one to one after a single frame.
                Assert.Equal(new Vector2(100, 120), cursor.Position);
                Xdotool("mousedown 1");
                g.Frames();
                // LeftClicked is true only on the first frame of the press, while LeftClick stays
                // true as long as the button is held.
                Assert.True(cursor.LeftClicked);
                g.Frames();
                Assert.False(cursor.LeftClicked);
                Assert.True(cursor.LeftClick);
                Xdotool("mouseup 1");
                g.Frames();
                Assert.False(cursor.LeftClick);
            });
        }

        [Fact]
        public void MouseMovementIsMeasuredFromTheCentreWhereCentreMousePutsIt()
        {
            g.Run(() =>
            {
                Cursor cursor = UI.ActiveUI.Cursor;
                // The centre is half the back buffer's width and height in pixels.
                Point centre = new Point(g.Game.GraphicsDevice.PresentationParameters.BackBufferWidth / 2, g.Game.GraphicsDevice.PresentationParameters.BackBufferHeight / 2);
                Mouse.SetPosition(centre.X + 10, centre.Y + 5);
                g.Frames(2);
                // MouseMovement is the pointer's offset from that centre: (centre + (10, 5)) −
                // centre = (10, 5).
                Assert.Equal(new Vector2(10, 5), cursor.MouseMovement);
                Assert.True(g.Game.IsActive);
                cursor.CentreMouse();
                g.Frames(2);
                // After CentreMouse and two frames, the OS pointer sits exactly on the back buffer
                // centre.
                Assert.Equal(centre, Mouse.GetState().Position);
            });
        }
    }
}
