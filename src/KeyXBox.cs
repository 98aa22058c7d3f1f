using Microsoft.Xna.Framework;

namespace IxmeRio
{
    /// <summary>
    /// Gamepad actions: the bare name is held, _Click a single press, _Delayed a repeated press
    /// while held. Members have no explicit values, so inserting one shifts the numbers of all that
    /// follow.
    /// </summary>
    public enum KeyXBox
    {
        // Buttons.
        A,
        A_Click,
        A_Delayed,

        B,
        B_Click,
        B_Delayed,

        X,
        X_Click,
        X_Delayed,

        Y,
        Y_Click,
        Y_Delayed,

        RightShoulder,
        RightShoulder_Click,

        LeftShoulder,
        LeftShoulder_Click,

        RightStickClick,
        LeftStickClick,

        Start,
        Back,

        // Triggers.
        LT_Click,
        /// <summary>
        /// Triggers have only click and hold forms, with no delayed variant.
        /// </summary>
        LT_Hold,

        RT_Click,
        RT_Hold,

        // Left thumbstick.
        LS_Left,
        LS_Right,
        LS_Up,
        LS_Down,

        // Right thumbstick.
        RS_Left,
        RS_Right,
        RS_Up,
        RS_Down,

        // Dpad.
        DP_Left,
        DP_Right,
        DP_Up,
        DP_Down,

        // Left thumbstick.
        LS_Left_Click,
        LS_Right_Click,
        LS_Up_Click,
        LS_Down_Click,

        // Right thumbstick.
        RS_Left_Click,
        RS_Right_Click,
        RS_Up_Click,
        RS_Down_Click,

        // Dpad.
        DP_Left_Click,
        DP_Right_Click,
        DP_Up_Click,
        DP_Down_Click,

        // Left thumbstick.
        LS_Left_Delayed,
        LS_Right_Delayed,
        LS_Up_Delayed,
        LS_Down_Delayed,

        // Right thumbstick.
        RS_Left_Delayed,
        RS_Right_Delayed,
        RS_Up_Delayed,
        RS_Down_Delayed,

        // Dpad.
        DP_Left_Delayed,
        DP_Right_Delayed,
        DP_Up_Delayed,
        DP_Down_Delayed,

        // Grouped.
        Grouped_Left_Click, // If any LS_Left_Click, RS_Left_Click or DP_Left_Click
        Grouped_Right_Click, // If any LS_Right_Click, RS_Right_Click or DP_Right_Click
        Grouped_Up_Click, // If any LS_Up_Click, RS_Up_Click or DP_Up_Click
        Grouped_Down_Click, // If any LS_Down_Click, RS_Down_Click or DP_Down_Click
    }
}
