/*
 * Turns XNA keyboard polling into text input one press at a time. Each Get call moves the previous
 * snapshot into LastKey, reads a new one, and returns the first key that was up before and is down
 * now. Keys are checked in a fixed order: letters, then digits, then punctuation and commands.
 * Shift held in the new snapshot selects capitals and the symbol row. Enter and Backspace come
 * back as the tokens "#enter" and "#backspace", and null means no new press. Because both
 * snapshots are shared static state, one caller should poll Get once per update.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace IxmeRio
{
    /// <summary>
    /// Holding a key yields its character only once. With A held for several updates, the first Get
    /// returns "a" and later calls return null until A is released and pressed again.
    /// </summary>
    public static class KeyInput
    {
        /// <summary>
        /// Starts as the default state with no keys down, so a key already held at the first Get
        /// counts as a new press.
        /// </summary>
        static KeyboardState LastKey;
        /// <summary>
        /// Snapshot from the most recent Get, which the next call moves into LastKey. A second call
        /// in the same update therefore sees the key already down in LastKey and returns null, so
        /// only the first caller gets each press.
        /// </summary>
        static KeyboardState CurrentKey;

        /// <summary>
        /// KeyInput.Get() 
        /// Using this static-function gets the last key pressed. It will return a string
        /// with the value of the key. This will work with shift. You can
        /// use special characters, commands, numbers and letters.
        /// </summary>
        public static string Get()
        {
            // The old current state must become LastKey before polling. Otherwise every comparison
            // would be against the new state itself, and no press could ever be detected.
            LastKey = CurrentKey;
            CurrentKey = Keyboard.GetState();

            #region Letter Keys
                #region SHIFT is not down
                // Shift is read only from the current snapshot, so pressing Shift and a letter in
                // the same update still gives a capital. Only one key is returned per call: if A
                // and B both go down in one update, "a" wins by check order. B is never reported,
                // because on the next call it is already down in LastKey.
                if (CurrentKey.IsKeyUp(Keys.LeftShift) && CurrentKey.IsKeyUp(Keys.RightShift))
                {
                    if (LastKey.IsKeyUp(Keys.A) && CurrentKey.IsKeyDown(Keys.A)) { return "a"; }
                    if (LastKey.IsKeyUp(Keys.B) && CurrentKey.IsKeyDown(Keys.B)) { return "b"; }
                    if (LastKey.IsKeyUp(Keys.C) && CurrentKey.IsKeyDown(Keys.C)) { return "c"; }
                    if (LastKey.IsKeyUp(Keys.D) && CurrentKey.IsKeyDown(Keys.D)) { return "d"; }
                    if (LastKey.IsKeyUp(Keys.E) && CurrentKey.IsKeyDown(Keys.E)) { return "e"; }
                    if (LastKey.IsKeyUp(Keys.F) && CurrentKey.IsKeyDown(Keys.F)) { return "f"; }
                    if (LastKey.IsKeyUp(Keys.G) && CurrentKey.IsKeyDown(Keys.G)) { return "g"; }
                    if (LastKey.IsKeyUp(Keys.H) && CurrentKey.IsKeyDown(Keys.H)) { return "h"; }
                    if (LastKey.IsKeyUp(Keys.I) && CurrentKey.IsKeyDown(Keys.I)) { return "i"; }
                    if (LastKey.IsKeyUp(Keys.J) && CurrentKey.IsKeyDown(Keys.J)) { return "j"; }
                    if (LastKey.IsKeyUp(Keys.K) && CurrentKey.IsKeyDown(Keys.K)) { return "k"; }
                    if (LastKey.IsKeyUp(Keys.L) && CurrentKey.IsKeyDown(Keys.L)) { return "l"; }
                    if (LastKey.IsKeyUp(Keys.M) && CurrentKey.IsKeyDown(Keys.M)) { return "m"; }
                    if (LastKey.IsKeyUp(Keys.N) && CurrentKey.IsKeyDown(Keys.N)) { return "n"; }
                    if (LastKey.IsKeyUp(Keys.O) && CurrentKey.IsKeyDown(Keys.O)) { return "o"; }
                    if (LastKey.IsKeyUp(Keys.P) && CurrentKey.IsKeyDown(Keys.P)) { return "p"; }
                    if (LastKey.IsKeyUp(Keys.Q) && CurrentKey.IsKeyDown(Keys.Q)) { return "q"; }
                    if (LastKey.IsKeyUp(Keys.R) && CurrentKey.IsKeyDown(Keys.R)) { return "r"; }
                    if (LastKey.IsKeyUp(Keys.S) && CurrentKey.IsKeyDown(Keys.S)) { return "s"; }
                    if (LastKey.IsKeyUp(Keys.T) && CurrentKey.IsKeyDown(Keys.T)) { return "t"; }
                    if (LastKey.IsKeyUp(Keys.U) && CurrentKey.IsKeyDown(Keys.U)) { return "u"; }
                    if (LastKey.IsKeyUp(Keys.V) && CurrentKey.IsKeyDown(Keys.V)) { return "v"; }
                    if (LastKey.IsKeyUp(Keys.W) && CurrentKey.IsKeyDown(Keys.W)) { return "w"; }
                    if (LastKey.IsKeyUp(Keys.X) && CurrentKey.IsKeyDown(Keys.X)) { return "x"; }
                    if (LastKey.IsKeyUp(Keys.Y) && CurrentKey.IsKeyDown(Keys.Y)) { return "y"; }
                    if (LastKey.IsKeyUp(Keys.Z) && CurrentKey.IsKeyDown(Keys.Z)) { return "z"; }
                    // These three keys give å, ä and ö here and their capitals in the shifted
                    // block, so in either Shift state they return a letter.
                    if (LastKey.IsKeyUp(Keys.OemCloseBrackets) && CurrentKey.IsKeyDown(Keys.OemCloseBrackets)) { return "å"; }
                    if (LastKey.IsKeyUp(Keys.OemQuotes) && CurrentKey.IsKeyDown(Keys.OemQuotes)) { return "ä"; }
                    if (LastKey.IsKeyUp(Keys.OemTilde) && CurrentKey.IsKeyDown(Keys.OemTilde)) { return "ö"; }
                }
                #endregion

                #region SHIFT is down
                // This condition is the exact negation of the one above, so exactly one of the two
                // letter blocks runs on each call.
                if (CurrentKey.IsKeyDown(Keys.LeftShift) || CurrentKey.IsKeyDown(Keys.RightShift))
                {
                    if (LastKey.IsKeyUp(Keys.A) && CurrentKey.IsKeyDown(Keys.A)) { return "A"; }
                    if (LastKey.IsKeyUp(Keys.B) && CurrentKey.IsKeyDown(Keys.B)) { return "B"; }
                    if (LastKey.IsKeyUp(Keys.C) && CurrentKey.IsKeyDown(Keys.C)) { return "C"; }
                    if (LastKey.IsKeyUp(Keys.D) && CurrentKey.IsKeyDown(Keys.D)) { return "D"; }
                    if (LastKey.IsKeyUp(Keys.E) && CurrentKey.IsKeyDown(Keys.E)) { return "E"; }
                    if (LastKey.IsKeyUp(Keys.F) && CurrentKey.IsKeyDown(Keys.F)) { return "F"; }
                    if (LastKey.IsKeyUp(Keys.G) && CurrentKey.IsKeyDown(Keys.G)) { return "G"; }
                    if (LastKey.IsKeyUp(Keys.H) && CurrentKey.IsKeyDown(Keys.H)) { return "H"; }
                    if (LastKey.IsKeyUp(Keys.I) && CurrentKey.IsKeyDown(Keys.I)) { return "I"; }
                    if (LastKey.IsKeyUp(Keys.J) && CurrentKey.IsKeyDown(Keys.J)) { return "J"; }
                    if (LastKey.IsKeyUp(Keys.K) && CurrentKey.IsKeyDown(Keys.K)) { return "K"; }
                    if (LastKey.IsKeyUp(Keys.L) && CurrentKey.IsKeyDown(Keys.L)) { return "L"; }
                    if (LastKey.IsKeyUp(Keys.M) && CurrentKey.IsKeyDown(Keys.M)) { return "M"; }
                    if (LastKey.IsKeyUp(Keys.N) && CurrentKey.IsKeyDown(Keys.N)) { return "N"; }
                    if (LastKey.IsKeyUp(Keys.O) && CurrentKey.IsKeyDown(Keys.O)) { return "O"; }
                    if (LastKey.IsKeyUp(Keys.P) && CurrentKey.IsKeyDown(Keys.P)) { return "P"; }
                    if (LastKey.IsKeyUp(Keys.Q) && CurrentKey.IsKeyDown(Keys.Q)) { return "Q"; }
                    if (LastKey.IsKeyUp(Keys.R) && CurrentKey.IsKeyDown(Keys.R)) { return "R"; }
                    if (LastKey.IsKeyUp(Keys.S) && CurrentKey.IsKeyDown(Keys.S)) { return "S"; }
                    if (LastKey.IsKeyUp(Keys.T) && CurrentKey.IsKeyDown(Keys.T)) { return "T"; }
                    if (LastKey.IsKeyUp(Keys.U) && CurrentKey.IsKeyDown(Keys.U)) { return "U"; }
                    if (LastKey.IsKeyUp(Keys.V) && CurrentKey.IsKeyDown(Keys.V)) { return "V"; }
                    if (LastKey.IsKeyUp(Keys.W) && CurrentKey.IsKeyDown(Keys.W)) { return "W"; }
                    if (LastKey.IsKeyUp(Keys.X) && CurrentKey.IsKeyDown(Keys.X)) { return "X"; }
                    if (LastKey.IsKeyUp(Keys.Y) && CurrentKey.IsKeyDown(Keys.Y)) { return "Y"; }
                    if (LastKey.IsKeyUp(Keys.Z) && CurrentKey.IsKeyDown(Keys.Z)) { return "Z"; }
                    if (LastKey.IsKeyUp(Keys.OemCloseBrackets) && CurrentKey.IsKeyDown(Keys.OemCloseBrackets)) { return "Å"; }
                    if (LastKey.IsKeyUp(Keys.OemQuotes) && CurrentKey.IsKeyDown(Keys.OemQuotes)) { return "Ä"; }
                    if (LastKey.IsKeyUp(Keys.OemTilde) && CurrentKey.IsKeyDown(Keys.OemTilde)) { return "Ö"; }
                }
                #endregion
            #endregion

            #region Number Keys
                #region Shift is not down
                // && binds tighter than ||, so each test passes on a new press of either the
                // top-row key or the numpad key. D7 and NumPad7 both give "7", and both go through
                // the Shift table below.
                if (CurrentKey.IsKeyUp(Keys.LeftShift) && CurrentKey.IsKeyUp(Keys.RightShift))
                {
                    if (LastKey.IsKeyUp(Keys.D0) && CurrentKey.IsKeyDown(Keys.D0) || LastKey.IsKeyUp(Keys.NumPad0) && CurrentKey.IsKeyDown(Keys.NumPad0))
                    { return "0"; }
                    if (LastKey.IsKeyUp(Keys.D1) && CurrentKey.IsKeyDown(Keys.D1) || LastKey.IsKeyUp(Keys.NumPad1) && CurrentKey.IsKeyDown(Keys.NumPad1))
                    { return "1"; }
                    if (LastKey.IsKeyUp(Keys.D2) && CurrentKey.IsKeyDown(Keys.D2) || LastKey.IsKeyUp(Keys.NumPad2) && CurrentKey.IsKeyDown(Keys.NumPad2))
                    { return "2"; }
                    if (LastKey.IsKeyUp(Keys.D3) && CurrentKey.IsKeyDown(Keys.D3) || LastKey.IsKeyUp(Keys.NumPad3) && CurrentKey.IsKeyDown(Keys.NumPad3))
                    { return "3"; }
                    if (LastKey.IsKeyUp(Keys.D4) && CurrentKey.IsKeyDown(Keys.D4) || LastKey.IsKeyUp(Keys.NumPad4) && CurrentKey.IsKeyDown(Keys.NumPad4))
                    { return "4"; }
                    if (LastKey.IsKeyUp(Keys.D5) && CurrentKey.IsKeyDown(Keys.D5) || LastKey.IsKeyUp(Keys.NumPad5) && CurrentKey.IsKeyDown(Keys.NumPad5))
                    { return "5"; }
                    if (LastKey.IsKeyUp(Keys.D6) && CurrentKey.IsKeyDown(Keys.D6) || LastKey.IsKeyUp(Keys.NumPad6) && CurrentKey.IsKeyDown(Keys.NumPad6))
                    { return "6"; }
                    if (LastKey.IsKeyUp(Keys.D7) && CurrentKey.IsKeyDown(Keys.D7) || LastKey.IsKeyUp(Keys.NumPad7) && CurrentKey.IsKeyDown(Keys.NumPad7))
                    { return "7"; }
                    if (LastKey.IsKeyUp(Keys.D8) && CurrentKey.IsKeyDown(Keys.D8) || LastKey.IsKeyUp(Keys.NumPad8) && CurrentKey.IsKeyDown(Keys.NumPad8))
                    { return "8"; }
                    if (LastKey.IsKeyUp(Keys.D9) && CurrentKey.IsKeyDown(Keys.D9) || LastKey.IsKeyUp(Keys.NumPad9) && CurrentKey.IsKeyDown(Keys.NumPad9))
                    { return "9"; }
                }
                #endregion
                #region Shift is down --> Show special Characters
                // With Shift held, digits map to the symbol row: Shift+1 gives "!" and Shift+0
                // gives "=". Shift+3 gives a lone "#", which differs from the "#enter" and
                // "#backspace" tokens only when the whole string is compared.
                if (CurrentKey.IsKeyDown(Keys.LeftShift) || CurrentKey.IsKeyDown(Keys.RightShift))
                {
                    if (LastKey.IsKeyUp(Keys.D0) && CurrentKey.IsKeyDown(Keys.D0) || LastKey.IsKeyUp(Keys.NumPad0) && CurrentKey.IsKeyDown(Keys.NumPad0))
                    { return "="; }
                    if (LastKey.IsKeyUp(Keys.D1) && CurrentKey.IsKeyDown(Keys.D1) || LastKey.IsKeyUp(Keys.NumPad1) && CurrentKey.IsKeyDown(Keys.NumPad1))
                    { return "!"; }
                    if (LastKey.IsKeyUp(Keys.D2) && CurrentKey.IsKeyDown(Keys.D2) || LastKey.IsKeyUp(Keys.NumPad2) && CurrentKey.IsKeyDown(Keys.NumPad2))
                    { return "\""; }
                    if (LastKey.IsKeyUp(Keys.D3) && CurrentKey.IsKeyDown(Keys.D3) || LastKey.IsKeyUp(Keys.NumPad3) && CurrentKey.IsKeyDown(Keys.NumPad3))
                    { return "#"; }
                    if (LastKey.IsKeyUp(Keys.D4) && CurrentKey.IsKeyDown(Keys.D4) || LastKey.IsKeyUp(Keys.NumPad4) && CurrentKey.IsKeyDown(Keys.NumPad4))
                    { return "¤"; }
                    if (LastKey.IsKeyUp(Keys.D5) && CurrentKey.IsKeyDown(Keys.D5) || LastKey.IsKeyUp(Keys.NumPad5) && CurrentKey.IsKeyDown(Keys.NumPad5))
                    { return "%"; }
                    if (LastKey.IsKeyUp(Keys.D6) && CurrentKey.IsKeyDown(Keys.D6) || LastKey.IsKeyUp(Keys.NumPad6) && CurrentKey.IsKeyDown(Keys.NumPad6))
                    { return "&"; }
                    if (LastKey.IsKeyUp(Keys.D7) && CurrentKey.IsKeyDown(Keys.D7) || LastKey.IsKeyUp(Keys.NumPad7) && CurrentKey.IsKeyDown(Keys.NumPad7))
                    { return "/"; }
                    if (LastKey.IsKeyUp(Keys.D8) && CurrentKey.IsKeyDown(Keys.D8) || LastKey.IsKeyUp(Keys.NumPad8) && CurrentKey.IsKeyDown(Keys.NumPad8))
                    { return "("; }
                    if (LastKey.IsKeyUp(Keys.D9) && CurrentKey.IsKeyDown(Keys.D9) || LastKey.IsKeyUp(Keys.NumPad9) && CurrentKey.IsKeyDown(Keys.NumPad9))
                    { return ")"; }
                }
                #endregion
            #endregion

            #region Regular Keys
            // From here on, Shift matters only where a check tests it; Space returns " " whether
            // or not Shift is held.
            if (LastKey.IsKeyUp(Keys.Space) && CurrentKey.IsKeyDown(Keys.Space)) { return " "; }

            // Shift+Enter returns a newline here. Plain Enter falls past the checks below, none of
            // which test Enter, and reaches "#enter" unless another listed key went down in the
            // same update.
            if (LastKey.IsKeyUp(Keys.Enter) && CurrentKey.IsKeyDown(Keys.Enter))
            {
                if (CurrentKey.IsKeyDown(Keys.LeftShift) || CurrentKey.IsKeyDown(Keys.RightShift))
                { return "\n"; }
            }

            if (LastKey.IsKeyUp(Keys.OemSemicolon) && CurrentKey.IsKeyDown(Keys.OemSemicolon) && (CurrentKey.IsKeyDown(Keys.LeftShift) || CurrentKey.IsKeyDown(Keys.RightShift)))
            { return ":"; }
            // OemPlus returns a backslash only with Alt held; no other check tests this key, so
            // without Alt the call returns null for it.
            if (LastKey.IsKeyUp(Keys.OemPlus) && CurrentKey.IsKeyDown(Keys.OemPlus) && (CurrentKey.IsKeyDown(Keys.LeftAlt) || CurrentKey.IsKeyDown(Keys.RightAlt)))
            { return "\\"; }
            // The Shift-qualified test must stay before the plain one on the next line. If they
            // were swapped, the plain test would catch Shift+minus and "_" could never be
            // returned.
            if (LastKey.IsKeyUp(Keys.OemMinus) && CurrentKey.IsKeyDown(Keys.OemMinus) && (CurrentKey.IsKeyDown(Keys.LeftShift) || CurrentKey.IsKeyDown(Keys.RightShift)))
            { return "_"; }
            if (LastKey.IsKeyUp(Keys.OemMinus) && CurrentKey.IsKeyDown(Keys.OemMinus)) { return "-"; }



            // Returned as a multi-character token unlike the single characters above, so an exact
            // string match separates the command from typed text.
            if (LastKey.IsKeyUp(Keys.Enter) && CurrentKey.IsKeyDown(Keys.Enter)) { return "#enter"; }


            // The numpad decimal key types a comma.
            if (LastKey.IsKeyUp(Keys.Decimal) && CurrentKey.IsKeyDown(Keys.Decimal)) { return ","; }

            // Checked before the plain period for the same reason as minus: if reversed,
            // Shift+period would return ".".
            if (LastKey.IsKeyUp(Keys.OemPeriod) && CurrentKey.IsKeyDown(Keys.OemPeriod) && (CurrentKey.IsKeyDown(Keys.LeftShift) || CurrentKey.IsKeyDown(Keys.RightShift)))
            { return ":"; }

            if (LastKey.IsKeyUp(Keys.OemPeriod) && CurrentKey.IsKeyDown(Keys.OemPeriod)) { return "."; }


            if (LastKey.IsKeyUp(Keys.OemQuestion) && CurrentKey.IsKeyDown(Keys.OemQuestion)) { return "?"; }
            if (LastKey.IsKeyUp(Keys.OemQuotes) && CurrentKey.IsKeyDown(Keys.OemQuotes)) { return "'"; }
            // Reached only without Shift, because Shift+semicolon has already returned ":" above.
            if (LastKey.IsKeyUp(Keys.OemSemicolon) && CurrentKey.IsKeyDown(Keys.OemSemicolon)) { return ";"; }
            if (LastKey.IsKeyUp(Keys.OemTilde) && CurrentKey.IsKeyDown(Keys.OemTilde)) { return "~"; }
            if (LastKey.IsKeyUp(Keys.OemOpenBrackets) && CurrentKey.IsKeyDown(Keys.OemOpenBrackets)) { return "{"; }
            if (LastKey.IsKeyUp(Keys.OemCloseBrackets) && CurrentKey.IsKeyDown(Keys.OemCloseBrackets)) { return "}"; }
            if (LastKey.IsKeyUp(Keys.OemQuestion) && CurrentKey.IsKeyDown(Keys.OemQuestion)) { return "?"; }
            // Backspace is reported as a command token, like Enter.
            if (LastKey.IsKeyUp(Keys.Back) && CurrentKey.IsKeyDown(Keys.Back)) { return "#backspace"; }

            #endregion
            
            // Null when no listed key went from up to down since the previous call. This covers
            // keys that are only held or released, and unlisted keys such as Tab or the arrows.
            return null;
        }
    }
}
