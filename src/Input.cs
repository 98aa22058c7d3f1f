/*
 * Game component that takes one keyboard snapshot per Update and keeps the previous snapshot.
 * Because the snapshots are static, every caller of KeyPressed and KeyDown sees the same frame's
 * state. The component also toggles the UI console with F1.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace IxmeRio
{
    public class Input : GameComponent
    {
        private static KeyboardState CurrentKey;
        private static KeyboardState LastKey;

        public Input() : base(IxmeRio.This)
        {

        }
        public override void Update(GameTime gameTime)
        {
            // The previous snapshot must be saved before the new one is read, or KeyPressed would
            // compare a state with itself.
            LastKey = CurrentKey;
            CurrentKey = Keyboard.GetState();

            if (KeyPressed(Keys.F1))
            {
                if (UI.ActiveUI.Console.Visible.Value) { UI.ActiveUI.Console.Visible.Value = false; }
                else { UI.ActiveUI.Console.Visible.Value = true; }
            }
            base.Update(gameTime);
        }
        /// <summary>
        /// True only on the one Update where the key went from up to down.
        /// </summary>
        public static bool KeyPressed(Keys KeyboardKey) { return (CurrentKey.IsKeyDown(KeyboardKey) && LastKey.IsKeyUp(KeyboardKey)); }
        
        public static bool KeyDown(Keys KeyboardKey) { return CurrentKey.IsKeyDown(KeyboardKey); }
    }
}
