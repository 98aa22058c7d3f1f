/*
 * Tracks gamepad input for each registered player index and answers per-frame queries about it.
 * AddPlayerIndex puts a GamePadHandler into a static dictionary shared by all callers. Update must
 * then run once per frame: it moves each handler's current snapshot to previous, reads a fresh one
 * and counts down any rumble. The query methods look up the handler and compare the two snapshots:
 * the *_Click methods and the stick, trigger, Start and Back queries report the frame on which an
 * input crosses into pressed, while the other IsPressed_ methods report whether it is held now.
 * Every query indexes the dictionary directly, so asking about an index that was never added
 * throws KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace IxmeRio
{
    /// <summary>
    /// Holds no instance data; all state sits in the static Players dictionary, so every caller
    /// sees the same handlers.
    /// </summary>
    internal struct GamePadManager
    {
        /// <summary>
        /// Keyed by player index, filled only by AddPlayerIndex and cleared per key by
        /// RemovePlayerIndex.
        /// </summary>
        private static Dictionary<PlayerIndex, GamePadManager.GamePadHandler> Players = 
            new Dictionary<PlayerIndex, GamePadManager.GamePadHandler>();
        #region Button Presses
        
        /// <summary>
        /// Edge test: true only on the frame A goes from released to pressed. Example: previous
        /// Released and current Pressed gives true, but on the next frame with A still held both
        /// are Pressed and the result is false.
        /// </summary>
        public static bool IsPressed_ButtonA_Click(PlayerIndex playerIndex)
        {
            GamePadHandler handler = Players[playerIndex];

            if (handler.PreviusState.Buttons.A == ButtonState.Released &&
                handler.CurrentState.Buttons.A == ButtonState.Pressed)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Same released-to-pressed edge test as the A version, applied to B.
        /// </summary>
        public static bool IsPressed_ButtonB_Click(PlayerIndex playerIndex)
        {
            GamePadHandler handler = Players[playerIndex];

            if (handler.PreviusState.Buttons.B == ButtonState.Released &&
                handler.CurrentState.Buttons.B == ButtonState.Pressed)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Same edge test, applied to X.
        /// </summary>
        public static bool IsPressed_ButtonX_Click(PlayerIndex playerIndex)
        {
            GamePadHandler handler = Players[playerIndex];

            if (handler.PreviusState.Buttons.X == ButtonState.Released &&
                handler.CurrentState.Buttons.X == ButtonState.Pressed)
                return true;
            else
                return false;
        }
        public static bool IsPressed_ButtonY_Click(PlayerIndex playerIndex)
        {
            GamePadHandler handler = Players[playerIndex];

            if (handler.PreviusState.Buttons.Y == ButtonState.Released &&
                handler.CurrentState.Buttons.Y == ButtonState.Pressed)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Level test: true on every frame A is held, unlike IsPressed_ButtonA_Click, which is true
        /// only once per press.
        /// </summary>
        public static bool IsPressed_ButtonA(PlayerIndex playerIndex)
        {
            GamePadHandler handler = Players[playerIndex];

            if (handler.CurrentState.Buttons.A == ButtonState.Pressed)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Level test for B, true for as long as it is held.
        /// </summary>
        public static bool IsPressed_ButtonB(PlayerIndex playerIndex)
        {
            GamePadHandler handler = Players[playerIndex];

            if (handler.CurrentState.Buttons.B == ButtonState.Pressed)
                return true;
            else
                return false;
        }
        public static bool IsPressed_ButtonX(PlayerIndex playerIndex)
        {
            GamePadHandler handler = Players[playerIndex];

            if (handler.CurrentState.Buttons.X == ButtonState.Pressed)
                return true;
            else
                return false;
        }
        public static bool IsPressed_ButtonY(PlayerIndex playerIndex)
        {
            GamePadHandler handler = Players[playerIndex];

            if (handler.CurrentState.Buttons.Y == ButtonState.Pressed)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Level test for the left shoulder; the edge version follows below.
        /// </summary>
        public static bool IsPressed_LeftShoulder(PlayerIndex playerIndex)
        {
            GamePadHandler handler = Players[playerIndex];

            if (handler.CurrentState.Buttons.LeftShoulder == ButtonState.Pressed)
                return true;
            else
                return false;
        }
        public static bool IsPressed_RightShoulder(PlayerIndex playerIndex)
        {
            GamePadHandler handler = Players[playerIndex];

            if (handler.CurrentState.Buttons.RightShoulder == ButtonState.Pressed)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Edge test: true only on the frame the left shoulder goes down.
        /// </summary>
        public static bool IsPressed_LeftShoulder_Click(PlayerIndex playerIndex)
        {
            GamePadHandler handler = Players[playerIndex];

            if (handler.PreviusState.Buttons.LeftShoulder == ButtonState.Released &&
                handler.CurrentState.Buttons.LeftShoulder == ButtonState.Pressed)
                return true;
            else
                return false;
        }
        public static bool IsPressed_RightShoulder_Click(PlayerIndex playerIndex)
        {
            GamePadHandler handler = Players[playerIndex];

            if (handler.PreviusState.Buttons.RightShoulder == ButtonState.Released &&
                handler.CurrentState.Buttons.RightShoulder == ButtonState.Pressed)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Unlike the other held-style names, this is an edge test on the left stick button: true
        /// only on the frame it is pushed in.
        /// </summary>
        public static bool IsPressed_LeftStick(PlayerIndex playerIndex)
        {
            GamePadHandler handler = Players[playerIndex];

            if (handler.PreviusState.Buttons.LeftStick == ButtonState.Released &&
                handler.CurrentState.Buttons.LeftStick == ButtonState.Pressed)
                return true;
            else
                return false;
        }
        public static bool IsPressed_RightStick(PlayerIndex playerIndex)
        {
            GamePadHandler handler = Players[playerIndex];

            if (handler.PreviusState.Buttons.RightStick == ButtonState.Released &&
                handler.CurrentState.Buttons.RightStick == ButtonState.Pressed)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Edge test, so holding Start does not make it true again on later frames.
        /// </summary>
        public static bool IsPressed_Start(PlayerIndex playerIndex)
        {
            GamePadHandler handler = Players[playerIndex];

            if (handler.PreviusState.Buttons.Start == ButtonState.Released &&
                handler.CurrentState.Buttons.Start == ButtonState.Pressed)
                return true;
            else
                return false;
        }
        public static bool IsPressed_Back(PlayerIndex playerIndex)
        {
            GamePadHandler handler = Players[playerIndex];

            if (handler.PreviusState.Buttons.Back == ButtonState.Released &&
                handler.CurrentState.Buttons.Back == ButtonState.Pressed)
                return true;
            else
                return false;
        }

        /// <summary>
        /// The analog trigger counts as pressed only when it crosses the handler's
        /// Buttoncounter.ValueToPress threshold between frames. Both comparisons are strict. If
        /// ValueToPress were 0.5, a previous value of 0.4 and a current value of 0.6 gives true,
        /// but a current value of exactly 0.5 gives false, and so does a previous value of exactly
        /// 0.5.
        /// </summary>
        public static bool IsPressed_LeftTrigger(PlayerIndex playerIndex)
        {
            GamePadHandler handler = Players[playerIndex];

            if (handler.PreviusState.Triggers.Left < handler.Buttoncounter.ValueToPress &&
                handler.CurrentState.Triggers.Left > handler.Buttoncounter.ValueToPress)
                return true;
            else
                return false;
        }
        public static bool IsPressed_RightTrigger(PlayerIndex playerIndex)
        {
            GamePadHandler handler = Players[playerIndex];

            if (handler.PreviusState.Triggers.Right < handler.Buttoncounter.ValueToPress &&
                handler.CurrentState.Triggers.Right > handler.Buttoncounter.ValueToPress)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Raw analog value from the latest snapshot, with no threshold or edge test applied.
        /// </summary>
        public static float Value_LeftTrigger(PlayerIndex playerIndex)
        {
            GamePadHandler handler = Players[playerIndex];

            return handler.CurrentState.Triggers.Left;
        }
        public static float Value_RightTrigger(PlayerIndex playerIndex)
        {
            GamePadHandler handler = Players[playerIndex];

            return handler.CurrentState.Triggers.Right;
        }

        /// <summary>
        /// Edge test: true only on the frame D-pad up goes from released to pressed.
        /// </summary>
        public static bool IsPressed_DPadUp_Click(PlayerIndex playerIndex)
        {
            GamePadHandler handler = Players[playerIndex];

            if (handler.PreviusState.DPad.Up == ButtonState.Released &&
                handler.CurrentState.DPad.Up == ButtonState.Pressed)
                return true;
            else
                return false;
        }
        public static bool IsPressed_DPadDown_Click(PlayerIndex playerIndex)
        {
            GamePadHandler handler = Players[playerIndex];

            if (handler.PreviusState.DPad.Down == ButtonState.Released &&
                handler.CurrentState.DPad.Down == ButtonState.Pressed)
                return true;
            else
                return false;
        }
        public static bool IsPressed_DPadLeft_Click(PlayerIndex playerIndex)
        {
            GamePadHandler handler = Players[playerIndex];

            if (handler.PreviusState.DPad.Left == ButtonState.Released &&
                handler.CurrentState.DPad.Left == ButtonState.Pressed)
                return true;
            else
                return false;
        }
        public static bool IsPressed_DPadRight_Click(PlayerIndex playerIndex)
        {
            GamePadHandler handler = Players[playerIndex];

            if (handler.PreviusState.DPad.Right == ButtonState.Released &&
                handler.CurrentState.DPad.Right == ButtonState.Pressed)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Level test: true on every frame D-pad up is held.
        /// </summary>
        public static bool IsPressed_DPadUp(PlayerIndex playerIndex)
        {
            GamePadHandler handler = Players[playerIndex];

            if (handler.CurrentState.DPad.Up == ButtonState.Pressed)
                return true;
            else
                return false;
        }
        public static bool IsPressed_DPadDown(PlayerIndex playerIndex)
        {
            GamePadHandler handler = Players[playerIndex];

            if (handler.CurrentState.DPad.Down == ButtonState.Pressed)
                return true;
            else
                return false;
        }
        public static bool IsPressed_DPadLeft(PlayerIndex playerIndex)
        {
            GamePadHandler handler = Players[playerIndex];

            if (handler.CurrentState.DPad.Left == ButtonState.Pressed)
                return true;
            else
                return false;
        }
        public static bool IsPressed_DPadRight(PlayerIndex playerIndex)
        {
            GamePadHandler handler = Players[playerIndex];

            if (handler.CurrentState.DPad.Right == ButtonState.Pressed)
                return true;
            else
                return false;
        }
        
        /// <summary>
        /// Returns the left stick as read in the last Update, with no threshold applied.
        /// </summary>
        public static Vector2 Value_LeftStick(PlayerIndex playerIndex)
        {
            return Players[playerIndex].CurrentState.ThumbSticks.Left;
        }
        public static Vector2 Value_RightStick(PlayerIndex playerIndex)
        {
            return Players[playerIndex].CurrentState.ThumbSticks.Right;
        }

        /// <summary>
        /// Edge test for pushing the left stick left: X must move from above -ValueToPress to below
        /// it. If ValueToPress were 0.5, X going from -0.2 to -0.7 gives true, and staying at -0.7
        /// on the next frame gives false.
        /// </summary>
        public static bool IsPressed_LS_Left(PlayerIndex playerIndex)
        {
            GamePadHandler handler = Players[playerIndex];

            if (handler.PreviusState.ThumbSticks.Left.X > -handler.Buttoncounter.ValueToPress &&
                handler.CurrentState.ThumbSticks.Left.X < -handler.Buttoncounter.ValueToPress)
                return true;
            else
                return false;
        }
        public static bool IsPressed_LS_Right(PlayerIndex playerIndex)
        {
            GamePadHandler handler = Players[playerIndex];

            if (handler.PreviusState.ThumbSticks.Left.X < handler.Buttoncounter.ValueToPress &&
                handler.CurrentState.ThumbSticks.Left.X > handler.Buttoncounter.ValueToPress)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Up is tested on positive Y crossing upward through +ValueToPress, mirroring
        /// IsPressed_LS_Down, which needs Y to drop below -ValueToPress.
        /// </summary>
        public static bool IsPressed_LS_Up(PlayerIndex playerIndex)
        {
            GamePadHandler handler = Players[playerIndex];

            if (handler.PreviusState.ThumbSticks.Left.Y < handler.Buttoncounter.ValueToPress &&
                handler.CurrentState.ThumbSticks.Left.Y > handler.Buttoncounter.ValueToPress)
                return true;
            else
                return false;
        }
        public static bool IsPressed_LS_Down(PlayerIndex playerIndex)
        {
            GamePadHandler handler = Players[playerIndex];

            if (handler.PreviusState.ThumbSticks.Left.Y > -handler.Buttoncounter.ValueToPress &&
                handler.CurrentState.ThumbSticks.Left.Y < -handler.Buttoncounter.ValueToPress)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Same crossing rules as the left stick versions, applied to the right stick's X and Y.
        /// </summary>
        public static bool IsPressed_RS_Left(PlayerIndex playerIndex)
        {
            GamePadHandler handler = Players[playerIndex];

            if (handler.PreviusState.ThumbSticks.Right.X > -handler.Buttoncounter.ValueToPress &&
                handler.CurrentState.ThumbSticks.Right.X < -handler.Buttoncounter.ValueToPress)
                return true;
            else
                return false;
        }
        public static bool IsPressed_RS_Right(PlayerIndex playerIndex)
        {
            GamePadHandler handler = Players[playerIndex];

            if (handler.PreviusState.ThumbSticks.Right.X < handler.Buttoncounter.ValueToPress &&
                handler.CurrentState.ThumbSticks.Right.X > handler.Buttoncounter.ValueToPress)
                return true;
            else
                return false;
        }
        public static bool IsPressed_RS_Up(PlayerIndex playerIndex)
        {
            GamePadHandler handler = Players[playerIndex];

            if (handler.PreviusState.ThumbSticks.Right.Y < handler.Buttoncounter.ValueToPress &&
                handler.CurrentState.ThumbSticks.Right.Y > handler.Buttoncounter.ValueToPress)
                return true;
            else
                return false;
        }
        public static bool IsPressed_RS_Down(PlayerIndex playerIndex)
        {
            GamePadHandler handler = Players[playerIndex];

            if (handler.PreviusState.ThumbSticks.Right.Y > -handler.Buttoncounter.ValueToPress &&
                handler.CurrentState.ThumbSticks.Right.Y < -handler.Buttoncounter.ValueToPress)
                return true;
            else
                return false;
        }
        #endregion

        /// <summary>
        /// Creates the handler with default snapshots, in which every button reads Released;
        /// Dictionary.Add throws ArgumentException if the index is already registered. Because
        /// previous starts empty, a button already held at registration reports a click after the
        /// first Update.
        /// </summary>
        public static void AddPlayerIndex(PlayerIndex playerIndex)
        {
            GamePadHandler handler = new GamePadHandler(playerIndex);

            Players.Add(playerIndex, handler);
        }
        /// <summary>
        /// Removing an index that is not present does nothing; later queries for a removed index
        /// throw KeyNotFoundException.
        /// </summary>
        public static void RemovePlayerIndex(PlayerIndex playerIndex)
        {
            Players.Remove(playerIndex);
        }

        /// <summary>
        /// Call once per frame before any query. Each call shifts the snapshots, so a second call
        /// in the same frame moves the state just read into previous and hides a click the first
        /// call exposed.
        /// </summary>
        public static void Update(GameTime gameTime)
        {
            // On the Xbox path, handlers get an empty state instead of the real pad while the
            // Guide is showing, and their rumble stops. On other platforms the pad is read whether
            // or not the Guide is visible.
            if (Settings.Sys_XBox.Value == true)
            {
                if (Guide.IsVisible == true)
                {
                    foreach (KeyValuePair<PlayerIndex, GamePadHandler> e in Players)
                    {
                        e.Value.UpdateNoInput();
                    }
                }
                else
                {
                    foreach (KeyValuePair<PlayerIndex, GamePadHandler> e in Players)
                    {
                        e.Value.Update(gameTime);
                    }
                }
            }
            else
            {
                foreach (KeyValuePair<PlayerIndex, GamePadHandler> e in Players)
                {
                    e.Value.Update(gameTime);
                }
            }
        }
        /// <summary>
        /// When the vibrate option is off this does nothing at all, so no strength or time is
        /// stored for later.
        /// </summary>
        public static void Vibrate(PlayerIndex playerIndex, float leftMotor, float rightMotor, int DurationInMilliseconds)
        {
            if (Settings.Opt_Input_Vibrate.Value == true)
            {
                Players[playerIndex].Vibrate(leftMotor, rightMotor, DurationInMilliseconds);
            }
        }

        /// <summary>
        /// Builds a four-line readout of remaining rumble time. All four player indexes must be
        /// registered, or the lookup throws KeyNotFoundException.
        /// </summary>
        public static string VibTimeLeft()
        {
            return "p1: " + Players[PlayerIndex.One].VibrationTime.TotalMilliseconds
                + "\np2: " + Players[PlayerIndex.Two].VibrationTime.TotalMilliseconds
                + "\np3: " + Players[PlayerIndex.Three].VibrationTime.TotalMilliseconds
                + "\np4: " + Players[PlayerIndex.Four].VibrationTime.TotalMilliseconds;
        }

        /// <summary>
        /// Exposes the handler's Buttoncounter, whose ValueToPress sets the threshold used by the
        /// stick and trigger queries.
        /// </summary>
        public static ButtonCounter GetButtonCounterValue(PlayerIndex playerIndex)
        {
            return Players[playerIndex].Buttoncounter;
        }


        /// <summary>
        /// Per-player state: the two most recent GamePadState snapshots, the Buttoncounter fed on
        /// each update, and the current rumble strengths and remaining time.
        /// </summary>
        private class GamePadHandler
        {
            /// <summary>
            /// Strengths last sent to the motors. They stay set after the time runs out and are
            /// reset only by the next Vibrate call.
            /// </summary>
            public float VibrationStrengthLeft = 0f;
            public float VibrationStrengthRight = 0f;
            /// <summary>
            /// Remaining rumble time. UpdateVibration counts it down, and it can go below zero
            /// before the motors are stopped.
            /// </summary>
            public TimeSpan VibrationTime = TimeSpan.Zero;

            private PlayerIndex playerIndex;
            public PlayerIndex Playerindex
            {
                get { return playerIndex; }
            }

            private ButtonCounter buttonCounter;
            public ButtonCounter Buttoncounter
            {
                get { return buttonCounter; }
            }

            /// <summary>
            /// Snapshot from the update before the latest one; it starts as a default GamePadState.
            /// </summary>
            private GamePadState previusState;
            public GamePadState PreviusState
            {
                get { return previusState; }
            }

            private GamePadState currentState;
            public GamePadState CurrentState
            {
                get { return currentState; }
            }

            public GamePadHandler(PlayerIndex playerindex)
            {
                this.playerIndex = playerindex;
                buttonCounter = new ButtonCounter();
            }

            /// <summary>
            /// The order matters: the old current state must be saved as previous before the new
            /// read overwrites it, and buttonCounter only ever sees the fresh state.
            /// </summary>
            public void Update(GameTime gameTime)
            {
                previusState = currentState;
                currentState = GamePad.GetState(playerIndex);
                buttonCounter.Update(currentState);

                UpdateVibration(gameTime);
            }
            /// <summary>
            /// Substitutes a default state so that no query sees anything held. The first real
            /// Update afterwards compares against this empty state, so a button held while the
            /// Guide was open reports a click on that frame. Rumble time is cleared and the motors
            /// stop at once.
            /// </summary>
            public void UpdateNoInput()
            {
                previusState = currentState;
                currentState = new GamePadState();
                buttonCounter.Update(currentState);

                VibrationTime = TimeSpan.Zero;
                GamePad.SetVibration(playerIndex, 0f, 0f);
            }

            /// <summary>
            /// Overlapping requests merge: the strongest motor values and the longest remaining
            /// time win. Example: 0.3 with 100 ms left, then a call with 0.8 for 50 ms, gives
            /// strength 0.8 with 100 ms left. Once the time has run out, the old strengths are spent.
            /// </summary>
            public void Vibrate(float leftMotor, float rightMotor, int DurationInMilliseconds)
            {
                // Once the previous rumble has run out, its strengths are dropped, so old values
                // do not override a weaker new request.
                if (VibrationTime <= TimeSpan.Zero)
                    VibrationStrengthLeft = VibrationStrengthRight = 0f;
                if (VibrationStrengthLeft < leftMotor)
                    VibrationStrengthLeft = leftMotor;
                if (VibrationStrengthRight < rightMotor)
                    VibrationStrengthRight = rightMotor;

                // The time only grows: a shorter request keeps the longer remaining time, and a
                // zero or negative duration leaves the time as it is while still setting the
                // motors.
                if (VibrationTime.TotalMilliseconds < DurationInMilliseconds)
                    VibrationTime = new TimeSpan(0, 0, 0, 0, DurationInMilliseconds);

                // The merged strengths go to the motors immediately, not on the next update.
                GamePad.SetVibration(playerIndex, VibrationStrengthLeft, VibrationStrengthRight);
            }
            /// <summary>
            /// Runs only from Update. If the option is off or the time is spent, it stops the
            /// motors on each call; otherwise it subtracts a fixed 17 ms and ignores gameTime.
            /// Example: 100 ms reads 83, 66, 49, 32, 15 and then -2 over six calls, and the seventh
            /// call stops the motors.
            /// </summary>
            public void UpdateVibration(GameTime gameTime)
            {
                // While the option is off, the remaining time is not counted down. The motors are
                // not restarted when the option comes back on.
                if (Settings.Opt_Input_Vibrate.Value == false || VibrationTime <= TimeSpan.Zero)
                {
                    GamePad.SetVibration(playerIndex, 0.0f, 0.0f);
                    return;
                }
                else
                    VibrationTime -= new TimeSpan(0, 0, 0, 0, 17);
            }
        }
    }
}
