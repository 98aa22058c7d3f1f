/*
 * Turns per-pad readings from GamePadManager into game-level queries covering up to four
 * controllers. The constructor registers pads One through Four, and Update passes each tick's
 * GameTime to GamePadManager.Update, so every static query in the class reads whatever state that
 * call leaves behind. All IsKeyPressed overloads funnel into IsKeyPressedCheck. It narrows the
 * scan to one pad or all four, tests the chosen KeyXBox on each pad in ascending order, and
 * reports the first pad that matches. The Value methods either return one pad's analog or D-pad
 * reading, or combine all four pads into one bounded value.
 */
using System;
using Microsoft.Xna.Framework;

namespace IxmeRio
{
    /// <summary>
    /// Instance work is limited to construction and Update. Every query is static, so any caller
    /// sees the same GamePadManager state no matter which instance of this component exists.
    /// </summary>
    public class GamePadInput : GameComponent
    {
        /// <summary>
        /// A trigger must read strictly above 0.2 for LT_Hold or RT_Hold to succeed. A reading of
        /// exactly 0.2 is not a hold, while 0.21 is.
        /// </summary>
        const float TriggerActivation = 0.2f;
        /// <summary>
        /// Dead zone for the LS_ and RS_ direction keys: an axis must pass beyond plus or minus
        /// 0.2. For example, X = -0.25 counts as LS_Left, but X = -0.2 does not. Y above 0.2 counts
        /// as up and below -0.2 as down.
        /// </summary>
        const float StickActivation = 0.2f;
        /// <summary>
        /// The *_Delayed keys succeed once the matching field of
        /// GamePadManager.GetButtonCounterValue is 20 or more. So 19 fails and 20 succeeds; how
        /// fast the counter grows is decided inside GamePadManager.
        /// </summary>
        const int DelayLength = 20;

        /// <summary>
        /// Registers the four player indices in order One to Four. IsKeyPressedCheck later loops
        /// over the numbers 0 to 3 and casts them to PlayerIndex. That cast lines up with these
        /// four pads because the framework's PlayerIndex runs from One as 0 to Four as 3.
        /// </summary>
        public GamePadInput(Game game) : base(game)
        {
            GamePadManager.AddPlayerIndex(PlayerIndex.One);
            GamePadManager.AddPlayerIndex(PlayerIndex.Two);
            GamePadManager.AddPlayerIndex(PlayerIndex.Three);
            GamePadManager.AddPlayerIndex(PlayerIndex.Four);
        }

        /// <summary>
        /// GamePadManager.Update is called before base.Update. The pad state for this tick is
        /// therefore advanced before anything else in the base update runs, and queries made later
        /// in the same tick see the new state.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            GamePadManager.Update(gameTime);

            base.Update(gameTime);
        }

        /// <summary>
        /// Straight pass-through to GamePadManager.Vibrate with the same pad, motor strengths and
        /// duration. No range checking or clamping happens here, so any limits on the motor values
        /// or the duration are GamePadManager's.
        /// </summary>
        public static void Vibrate(PlayerIndex playerIndex, float leftMotor, float rightMotor, int DurationInMilliseconds)
        {
            GamePadManager.Vibrate(playerIndex, leftMotor, rightMotor, DurationInMilliseconds);
        }

        /// <summary>
        /// Checks all four pads and throws away which one matched. The PlayerIndex.One argument
        /// passed below has no effect, because CheckAll is true and the narrowing switch is
        /// skipped.
        /// </summary>
        public static bool IsKeyPressed(KeyXBox key)
        {
            PlayerIndexExtended temp;

            return IsKeyPressedCheck(key, out temp, PlayerIndex.One, true);
        }
        /// <summary>
        /// Restricts the check to the given pad only. A true or false result says nothing about the
        /// other three pads.
        /// </summary>
        public static bool IsKeyPressed(KeyXBox key, PlayerIndex index)
        {
            PlayerIndexExtended temp;

            return IsKeyPressedCheck(key, out temp, index, false);
        }

        /// <summary>
        /// Scans all four pads and stores the first match in sourceIndex, lowest number first, so
        /// pad One wins when several pads press the key. When no pad matches, sourceIndex comes
        /// back as PlayerIndexExtended.None.
        /// </summary>
        public static bool IsKeyPressed(KeyXBox key, out PlayerIndexExtended sourceIndex)
        {
            return IsKeyPressedCheck(key, out sourceIndex, PlayerIndex.One, true);
        }

        /// <summary>
        /// Single-pad form of the previous overload. On success, sourceIndex has the same numeric
        /// value as CheckOnly; on failure it is None.
        /// </summary>
        public static bool IsKeyPressed(KeyXBox key, out PlayerIndexExtended sourceIndex, PlayerIndex CheckOnly)
        {
            return IsKeyPressedCheck(key, out sourceIndex, CheckOnly, false);
        }

        /// <summary>
        /// Variant for callers that want a plain PlayerIndex. The PlayerIndexExtended result is
        /// converted through Tools.PIEtoPI even when nothing matched and temp is None. Callers
        /// should therefore test the returned bool before relying on sourceIndex.
        /// </summary>
        public static bool IsKeyPressed(KeyXBox key, out PlayerIndex sourceIndex)
        {
            PlayerIndexExtended temp;

            bool answer = IsKeyPressedCheck(key, out temp, PlayerIndex.One, true);

            sourceIndex = Tools.PIEtoPI(temp);

            return answer;
        }

        /// <summary>
        /// Single-pad form of the previous overload. The out value is converted the same way,
        /// including when the result is false.
        /// </summary>
        public static bool IsKeyPressed(KeyXBox key, out PlayerIndex sourceIndex, PlayerIndex CheckOnly)
        {
            PlayerIndexExtended temp;

            bool answer = IsKeyPressedCheck(key, out temp, CheckOnly, false);

            sourceIndex = Tools.PIEtoPI(temp);

            return answer;
        }

        /// <summary>
        /// Core test. start and end form a half-open range of pad numbers, start inclusive and end
        /// exclusive. Each case loops over that range and returns at the first pad that satisfies
        /// its condition, writing that pad's number into sourceIndex. A case whose loop finds
        /// nothing breaks out to the shared false tail. Example: key A with CheckAll true, and pads
        /// Two and Four both holding A. The i = 0 test fails, i = 1 succeeds, and the method
        /// returns true with sourceIndex numerically 1. Pad Four is never examined.
        /// </summary>
        static bool IsKeyPressedCheck(KeyXBox key, out PlayerIndexExtended sourceIndex, PlayerIndex CheckOnly, bool CheckAll)
        {
            // The default range 0 to 4 covers all four pads. It is kept when CheckAll is true. It
            // is also kept when CheckAll is false but CheckOnly matches none of the four cases
            // below, so such a value ends up checking every pad.
            int start = 0, end = 4;

            if (CheckAll == false)
            {
                // Each case narrows the range to exactly one pad. For example, Three gives start 2
                // and end 3, so the loop body runs once, with i = 2.
                switch (CheckOnly)
                {
                    case PlayerIndex.One:
                        start = 0; end = 1;
                        break;

                    case PlayerIndex.Two:
                        start = 1; end = 2;
                        break;

                    case PlayerIndex.Three:
                        start = 2; end = 3;
                        break;

                    case PlayerIndex.Four:
                        start = 3; end = 4;
                        break;
                }
            }

            // Each key maps to one of three tests on a pad: a GamePadManager predicate, an analog
            // threshold, or a counter comparison. A key value with no case here skips the switch
            // and reaches the false tail.
            switch (key)
            {
                // The *_Click keys call GamePadManager's _Click predicates, while plain A, B, X
                // and Y further down call IsPressed_ButtonA and its siblings. The difference
                // between the two families is defined by those GamePadManager methods, not here.
                case(KeyXBox.A_Click):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_ButtonA_Click((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.B_Click):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_ButtonB_Click((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.X_Click):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_ButtonX_Click((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.Y_Click):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_ButtonY_Click((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                // Plain face-button cases follow the same first-match loop as the click cases,
                // only with the non-click predicates.
                case (KeyXBox.A):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_ButtonA((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.B):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_ButtonB((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.X):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_ButtonX((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.Y):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_ButtonY((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                // Delayed face-button keys read one field of the counter value returned for each
                // pad, comparing it with DelayLength using greater-or-equal.
                case (KeyXBox.A_Delayed):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.GetButtonCounterValue((PlayerIndex)i).A >= DelayLength)
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.B_Delayed):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.GetButtonCounterValue((PlayerIndex)i).B >= DelayLength)
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.X_Delayed):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.GetButtonCounterValue((PlayerIndex)i).X >= DelayLength)
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.Y_Delayed):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.GetButtonCounterValue((PlayerIndex)i).Y >= DelayLength)
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                // Shoulder cases follow the same click and plain split as the face buttons.
                case (KeyXBox.RightShoulder_Click):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_RightShoulder_Click((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.LeftShoulder_Click):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_LeftShoulder_Click((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.RightShoulder):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_RightShoulder((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.LeftShoulder):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_LeftShoulder((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                // Stick-click keys test pressing the stick itself through IsPressed_RightStick and
                // IsPressed_LeftStick, not its direction.
                case (KeyXBox.RightStickClick):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_RightStick((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.LeftStickClick):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_LeftStick((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.Start):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_Start((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.Back):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_Back((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                // LT_Click and RT_Click rely on GamePadManager's own trigger predicates.
                // TriggerActivation plays no part in them.
                case (KeyXBox.LT_Click):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_LeftTrigger((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.RT_Click):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_RightTrigger((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                // LT_Hold and RT_Hold compare the raw analog trigger value with TriggerActivation
                // instead. For example, 0.35 passes and 0.2 fails.
                case (KeyXBox.LT_Hold):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.Value_LeftTrigger((PlayerIndex)i) > TriggerActivation)
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.RT_Hold):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.Value_RightTrigger((PlayerIndex)i) > TriggerActivation)
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                // Left is negative X and right is positive X. Each direction is tested on its own
                // axis only, so a diagonal with X = -0.5 and Y = 0.5 satisfies both LS_Left and
                // LS_Up.
                case (KeyXBox.LS_Left):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.Value_LeftStick((PlayerIndex)i).X < -StickActivation)
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.LS_Right):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.Value_LeftStick((PlayerIndex)i).X > StickActivation)
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                // Up is positive Y and down is negative Y. This matches ValueDPad below, where
                // holding up adds 1 to Y.
                case (KeyXBox.LS_Up):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.Value_LeftStick((PlayerIndex)i).Y > StickActivation)
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.LS_Down):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.Value_LeftStick((PlayerIndex)i).Y < -StickActivation)
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.RS_Left):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.Value_RightStick((PlayerIndex)i).X < -StickActivation)
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.RS_Right):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.Value_RightStick((PlayerIndex)i).X > StickActivation)
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.RS_Up):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.Value_RightStick((PlayerIndex)i).Y > StickActivation)
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.RS_Down):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.Value_RightStick((PlayerIndex)i).Y < -StickActivation)
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                // D-pad hold cases use IsPressed_DPadLeft and its siblings, the same predicates
                // ValueDPad uses.
                case (KeyXBox.DP_Left):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_DPadLeft((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.DP_Right):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_DPadRight((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.DP_Up):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_DPadUp((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.DP_Down):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_DPadDown((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                // The stick-direction *_Click keys call GamePadManager's IsPressed_LS_ and
                // IsPressed_RS_ predicates. They do not use the StickActivation threshold applied
                // by LS_Left and the other analog direction keys.
                case (KeyXBox.LS_Left_Click):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_LS_Left((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.LS_Right_Click):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_LS_Right((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.LS_Up_Click):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_LS_Up((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.LS_Down_Click):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_LS_Down((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.RS_Left_Click):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_RS_Left((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.RS_Right_Click):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_RS_Right((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.RS_Up_Click):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_RS_Up((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.RS_Down_Click):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_RS_Down((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                // D-pad *_Click keys use the DPad _Click predicates, which the Grouped keys at the
                // end also reuse.
                case (KeyXBox.DP_Left_Click):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_DPadLeft_Click((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.DP_Right_Click):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_DPadRight_Click((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.DP_Up_Click):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_DPadUp_Click((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.DP_Down_Click):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_DPadDown_Click((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                // Stick-direction delayed keys read LS_ and RS_ fields of the counter value, with
                // the same 20-or-more rule as the face buttons.
                case (KeyXBox.LS_Left_Delayed):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.GetButtonCounterValue((PlayerIndex)i).LS_Left >= DelayLength)
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.LS_Right_Delayed):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.GetButtonCounterValue((PlayerIndex)i).LS_Right >= DelayLength)
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.LS_Up_Delayed):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.GetButtonCounterValue((PlayerIndex)i).LS_Up >= DelayLength)
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.LS_Down_Delayed):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.GetButtonCounterValue((PlayerIndex)i).LS_Down >= DelayLength)
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.RS_Left_Delayed):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.GetButtonCounterValue((PlayerIndex)i).RS_Left >= DelayLength)
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.RS_Right_Delayed):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.GetButtonCounterValue((PlayerIndex)i).RS_Right >= DelayLength)
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.RS_Up_Delayed):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.GetButtonCounterValue((PlayerIndex)i).RS_Up >= DelayLength)
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.RS_Down_Delayed):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.GetButtonCounterValue((PlayerIndex)i).RS_Down >= DelayLength)
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;
                // D-pad delayed keys read the PadLeft, PadRight, PadUp and PadDown counter fields.
                case (KeyXBox.DP_Left_Delayed):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.GetButtonCounterValue((PlayerIndex)i).PadLeft >= DelayLength)
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.DP_Right_Delayed):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.GetButtonCounterValue((PlayerIndex)i).PadRight >= DelayLength)
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.DP_Up_Delayed):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.GetButtonCounterValue((PlayerIndex)i).PadUp >= DelayLength)
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.DP_Down_Delayed):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.GetButtonCounterValue((PlayerIndex)i).PadDown >= DelayLength)
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                // Grouped keys combine three sources for one direction on each pad with OR: left
                // stick click, right stick click and D-pad click. The test is per pad, so pad One
                // matching through its D-pad returns before pad Two's sticks are ever looked at.
                // Within a pad, the OR stops at the first true source.
                case (KeyXBox.Grouped_Left_Click):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_LS_Left((PlayerIndex)i) || GamePadManager.IsPressed_RS_Left((PlayerIndex)i) || GamePadManager.IsPressed_DPadLeft_Click((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.Grouped_Right_Click):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_LS_Right((PlayerIndex)i) || GamePadManager.IsPressed_RS_Right((PlayerIndex)i) || GamePadManager.IsPressed_DPadRight_Click((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.Grouped_Up_Click):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_LS_Up((PlayerIndex)i) || GamePadManager.IsPressed_RS_Up((PlayerIndex)i) || GamePadManager.IsPressed_DPadUp_Click((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

                case (KeyXBox.Grouped_Down_Click):

                    for (int i = start; i < end; i++)
                        if (GamePadManager.IsPressed_LS_Down((PlayerIndex)i) || GamePadManager.IsPressed_RS_Down((PlayerIndex)i) || GamePadManager.IsPressed_DPadDown_Click((PlayerIndex)i))
                        {
                            sourceIndex = (PlayerIndexExtended)i;
                            return true;
                        }

                    break;

            }

            // Reached when a case's loop found no pad or the key had no case. The out parameter
            // has to be assigned on every path, so None is written here along with false.
            sourceIndex = PlayerIndexExtended.None;
            return false;
        }

        /// <summary>
        /// Adds the left stick vectors of all four pads, then bounds the sum with Tools.ClampV2
        /// between -Vector2.One and Vector2.One. Pads pushing opposite ways cancel: X = 0.8 on One
        /// and -0.8 on Two sum to 0. Two pads both at X = 0.8 sum to 1.6 before bounding.
        /// </summary>
        public static Vector2 ValueLS()
        {
            return Tools.ClampV2
                (
                    GamePadManager.Value_LeftStick(PlayerIndex.One) + GamePadManager.Value_LeftStick(PlayerIndex.Two) + GamePadManager.Value_LeftStick(PlayerIndex.Three) + GamePadManager.Value_LeftStick(PlayerIndex.Four),
                    -Vector2.One,
                    Vector2.One
                );
        }

        /// <summary>
        /// Raw reading of one pad's left stick, with no bounding step.
        /// </summary>
        public static Vector2 ValueLS(PlayerIndex index)
        {
            return GamePadManager.Value_LeftStick(index);
        }

        /// <summary>
        /// Right-stick counterpart of the combined left-stick value, summed and bounded the same
        /// way, so opposite pushes on different pads cancel here too.
        /// </summary>
        public static Vector2 ValueRS()
        {
            return Tools.ClampV2
                (
                    GamePadManager.Value_RightStick(PlayerIndex.One) + GamePadManager.Value_RightStick(PlayerIndex.Two) + GamePadManager.Value_RightStick(PlayerIndex.Three) + GamePadManager.Value_RightStick(PlayerIndex.Four),
                    -Vector2.One,
                    Vector2.One
                );
        }

        /// <summary>
        /// Raw reading of one pad's right stick, with no bounding step.
        /// </summary>
        public static Vector2 ValueRS(PlayerIndex index)
        {
            return GamePadManager.Value_RightStick(index);
        }

        /// <summary>
        /// Builds a digital vector from the D-pads of all pads. X gets -1 if any pad holds left and
        /// +1 if any pad holds right, so left on one pad and right on another gives X = 0. Y gets
        /// +1 for up and -1 for down. Unlike ValueLS, pads do not add up: three pads holding left
        /// still give X = -1.
        /// </summary>
        public static Vector2 ValueDPad()
        {
            Vector2 result = Vector2.Zero;

            if (GamePadManager.IsPressed_DPadLeft(PlayerIndex.One) || GamePadManager.IsPressed_DPadLeft(PlayerIndex.Two) || GamePadManager.IsPressed_DPadLeft(PlayerIndex.Three) || GamePadManager.IsPressed_DPadLeft(PlayerIndex.Four))
                result.X -= 1;

            if (GamePadManager.IsPressed_DPadRight(PlayerIndex.One) || GamePadManager.IsPressed_DPadRight(PlayerIndex.Two) || GamePadManager.IsPressed_DPadRight(PlayerIndex.Three) || GamePadManager.IsPressed_DPadRight(PlayerIndex.Four))
                result.X += 1;

            if (GamePadManager.IsPressed_DPadUp(PlayerIndex.One) || GamePadManager.IsPressed_DPadUp(PlayerIndex.Two) || GamePadManager.IsPressed_DPadUp(PlayerIndex.Three) || GamePadManager.IsPressed_DPadUp(PlayerIndex.Four))
                result.Y += 1;

            if (GamePadManager.IsPressed_DPadDown(PlayerIndex.One) || GamePadManager.IsPressed_DPadDown(PlayerIndex.Two) || GamePadManager.IsPressed_DPadDown(PlayerIndex.Three) || GamePadManager.IsPressed_DPadDown(PlayerIndex.Four))
                result.Y -= 1;

            // Each component can only be -1, 0 or 1 at this point, and the vector is not
            // normalized, so up with right returns (1, 1).
            return Tools.ClampV2(result, -Vector2.One, Vector2.One);
        }

        /// <summary>
        /// Same rules applied to one pad. Left and right held together cancel to X = 0, and up with
        /// right gives (1, 1).
        /// </summary>
        public static Vector2 ValueDPad(PlayerIndex index)
        {
            Vector2 result = Vector2.Zero;

            if (GamePadManager.IsPressed_DPadLeft(index))
                result.X -= 1;

            if (GamePadManager.IsPressed_DPadRight(index))
                result.X += 1;

            if (GamePadManager.IsPressed_DPadUp(index))
                result.Y += 1;

            if (GamePadManager.IsPressed_DPadDown(index))
                result.Y -= 1;

            return Tools.ClampV2(result, -Vector2.One, Vector2.One);
        }

        /// <summary>
        /// Sums the left trigger values of all four pads and caps the total at 1 with Math.Min. For
        /// example, 0.6 + 0.7 = 1.3 becomes 1. Only the upper end is capped.
        /// </summary>
        public static float ValueLT()
        {
            return Math.Min(GamePadManager.Value_LeftTrigger(PlayerIndex.One) + GamePadManager.Value_LeftTrigger(PlayerIndex.Two) + GamePadManager.Value_LeftTrigger(PlayerIndex.Three) + GamePadManager.Value_LeftTrigger(PlayerIndex.Four), 1);
        }

        /// <summary>
        /// Raw left trigger value of one pad, with no cap applied.
        /// </summary>
        public static float ValueLT(PlayerIndex index)
        {
            return GamePadManager.Value_LeftTrigger(index);
        }

        /// <summary>
        /// Right-trigger counterpart of ValueLT: it sums all four pads and caps the total at 1, so
        /// 0.5 + 0.5 + 0.5 = 1.5 becomes 1.
        /// </summary>
        public static float ValueRT()
        {
            return Math.Min(GamePadManager.Value_RightTrigger(PlayerIndex.One) + GamePadManager.Value_RightTrigger(PlayerIndex.Two) + GamePadManager.Value_RightTrigger(PlayerIndex.Three) + GamePadManager.Value_RightTrigger(PlayerIndex.Four), 1);
        }

        /// <summary>
        /// Raw right trigger value of one pad, with no cap applied.
        /// </summary>
        public static float ValueRT(PlayerIndex index)
        {
            return GamePadManager.Value_RightTrigger(index);
        }

        /// <summary>
        /// Returns the string from GamePadManager.VibTimeLeft unchanged. Its format and content are
        /// decided by GamePadManager.
        /// </summary>
        public static string VibTime()
        {
            return GamePadManager.VibTimeLeft();
        }
    }
}
