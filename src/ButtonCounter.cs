/*
 * Counts, for every gamepad button, both triggers and each of the eight thumbstick directions, how
 * many Update calls in a row it has been held, and resets that count to 0 on any call where it is
 * not held. Update must run once per frame with a fresh GamePadState so the counts stay in frames.
 * Callers read the counts through the properties: a count of 1 marks the first frame of a press,
 * and larger counts measure a hold. Triggers and stick axes count as held only past the threshold
 * fValueToPress, which the float constructor clamps to the range 0 to 1.
 */
using Microsoft.Xna.Framework.Input;

namespace IxmeRio
{
    class ButtonCounter
    {
        #region counters
        /// <summary>
        /// Each counter holds the number of consecutive Update calls its input was held, or 0 while
        /// it is released.
        /// </summary>
        private int iA = 0;
        private int iB = 0;
        private int iX = 0;
        private int iY = 0;
        private int iLeftShoulder = 0;
        private int iRightShoulder = 0;
        private int iLeftStick = 0;
        private int iRightStick = 0;
        private int iStart = 0;
        private int iBack = 0;
        private int iPadUp = 0;
        private int iPadDown = 0;
        private int iPadLeft = 0;
        private int iPadRight = 0;
        private int iLeftTrigger = 0;
        private int iRightTrigger = 0;
        private int iLS_Left = 0;
        private int iLS_Right = 0;
        private int iLS_Up = 0;
        private int iLS_Down = 0;
        private int iRS_Left = 0;
        private int iRS_Right = 0;
        private int iRS_Up = 0;
        private int iRS_Down = 0;
        #endregion
        #region accessor
        /// <summary>
        /// The properties are read-only, so only Update changes the counts; a test such as A == 1
        /// is true on exactly one frame per press.
        /// </summary>
        public int A { get { return iA; } }
        public int B { get { return iB; } }
        public int X { get { return iX; } }
        public int Y { get { return iY; } }
        public int LeftShoulder { get { return iLeftShoulder; } }
        public int RightShoulder { get { return iRightShoulder; } }
        public int LeftStick { get { return iLeftStick; } }
        public int RightStick { get { return iRightStick; } }
        public int Start { get { return iStart; } }
        public int Back { get { return iBack; } }
        public int PadUp { get { return iPadUp; } }
        public int PadDown { get { return iPadDown; } }
        public int PadLeft { get { return iPadLeft; } }
        public int PadRight { get { return iPadRight; } }
        public int LeftTrigger { get { return iLeftTrigger; } }
        public int RightTrigger { get { return iRightTrigger; } }
        public int LS_Left { get { return iLS_Left; } }
        public int LS_Right { get { return iLS_Right; } }
        public int LS_Up { get { return iLS_Up; } }
        public int LS_Down { get { return iLS_Down; } }
        public int RS_Left { get { return iRS_Left; } }
        public int RS_Right { get { return iRS_Right; } }
        public int RS_Up { get { return iRS_Up; } }
        public int RS_Down { get { return iRS_Down; } }
        #endregion

        /// <summary>
        /// Analog threshold shared by triggers and both stick axes, 0.2 unless the float
        /// constructor sets it. For example, a left stick X of 0.5 counts as LS_Right, and a
        /// trigger at exactly 0.2 does not count because the test is strictly greater.
        /// </summary>
        private float fValueToPress = 0.2f;
        public void Update(GamePadState gamePad)
        {
            // Each line either increments or clears its counter. For example, A held for three
            // calls reads 1, 2, 3, and the first call without it reads 0 again.
            if (gamePad.Buttons.A == ButtonState.Pressed) { iA++; } else { iA = 0; }
            if (gamePad.Buttons.B == ButtonState.Pressed) { iB++; } else { iB = 0; }
            if (gamePad.Buttons.X == ButtonState.Pressed) { iX++; } else { iX = 0; }
            if (gamePad.Buttons.Y == ButtonState.Pressed) { iY++; } else { iY = 0; }
            if (gamePad.Buttons.LeftShoulder == ButtonState.Pressed) { iLeftShoulder++; } else { iLeftShoulder = 0; }
            if (gamePad.Buttons.LeftStick == ButtonState.Pressed) { iLeftStick++; } else { iLeftStick = 0; }
            if (gamePad.Buttons.RightShoulder == ButtonState.Pressed) { iRightShoulder++; } else { iRightShoulder = 0; }
            if (gamePad.Buttons.RightStick == ButtonState.Pressed) { iRightStick++; } else { iRightStick = 0; }
            if (gamePad.Buttons.Start == ButtonState.Pressed) { iStart++; } else { iStart = 0; }
            if (gamePad.Buttons.Back == ButtonState.Pressed) { iBack++; } else { iBack = 0; }
            if (gamePad.DPad.Up == ButtonState.Pressed) { iPadUp++; } else { iPadUp = 0; }
            if (gamePad.DPad.Down == ButtonState.Pressed) { iPadDown++; } else { iPadDown = 0; }
            if (gamePad.DPad.Left == ButtonState.Pressed) { iPadLeft++; } else { iPadLeft = 0; }
            if (gamePad.DPad.Right == ButtonState.Pressed) { iPadRight++; } else { iPadRight = 0; }
            // Triggers are analog, so they count as pressed only above the threshold rather than
            // by a ButtonState.
            if (gamePad.Triggers.Left > fValueToPress) { iLeftTrigger++; } else { iLeftTrigger = 0; }
            if (gamePad.Triggers.Right > fValueToPress) { iRightTrigger++; } else { iRightTrigger = 0; }

            // The two directions on one axis cannot both count in the same call, because x > t and
            // x < -t are exclusive for any t of 0 or more. For example, x = 0.5 increments
            // LS_Right and clears LS_Left.
            if (gamePad.ThumbSticks.Left.X > fValueToPress) { iLS_Right++; } else { iLS_Right = 0; }
            if (gamePad.ThumbSticks.Left.X < -fValueToPress) { iLS_Left++; } else { iLS_Left = 0; }
            // Positive thumbstick Y means the stick is pushed up, so Up tests the positive side
            // and Down the negative side.
            if (gamePad.ThumbSticks.Left.Y > fValueToPress) { iLS_Up++; } else { iLS_Up = 0; }
            if (gamePad.ThumbSticks.Left.Y < -fValueToPress) { iLS_Down++; } else { iLS_Down = 0; }

            if (gamePad.ThumbSticks.Right.X > fValueToPress) { iRS_Right++; } else { iRS_Right = 0; }
            if (gamePad.ThumbSticks.Right.X < -fValueToPress) { iRS_Left++; } else { iRS_Left = 0; }
            if (gamePad.ThumbSticks.Right.Y > fValueToPress) { iRS_Up++; } else { iRS_Up = 0; }
            if (gamePad.ThumbSticks.Right.Y < -fValueToPress) { iRS_Down++; } else { iRS_Down = 0; }
        }
        /// <summary>
        /// The threshold can be read here but set only through the constructor.
        /// </summary>
        public float ValueToPress { get { return fValueToPress; } }
        /// <summary>
        /// Keeps the default threshold of 0.2.
        /// </summary>
        public ButtonCounter() { }
        public ButtonCounter(float ValueToBePressed)
        {
            // Clamps the threshold into 0 to 1. For example, 1.5 becomes 1 and -0.3 becomes 0; at
            // 1 a trigger never exceeds it, so trigger counters stay 0.
            if (ValueToBePressed < 0) { ValueToBePressed = 0; }
            else if (ValueToBePressed > 1) { ValueToBePressed = 1; }
            fValueToPress = ValueToBePressed;
        }
        public override string ToString()
        {
            // Concatenates the face-button, Start, Back and shoulder counts into one string.
            // D-pad, trigger and stick-direction counts are left out.
            return "{ A: " + iA + "B: " + iB + "X: " + iX + "Y: " + iY + "Start: " + iStart + "Back: " + iBack + "LeftShoulder: " + iLeftShoulder + "RightShoulder: " + iRightShoulder + "LeftStick: RightStick: }";
        }
    }
}
