/*
 * A menu made of background screen assets and an ordered list of MenuScreens in which index 0 is
 * the current screen. Every screen is updated and drawn, but only the front one reads input.
 * MenuAdd marks all current screens Dying, puts the new one at the front and appends it to
 * MenuHistory. MenuMoveBack reopens the second-to-last history entry. Update fades the background
 * assets in while any screen exists and out when none do, and removes screens once they reach
 * Dead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace IxmeRio
{
    public class Menu : ScreenAsset
    {
        public bool Active = true;
        List<ScreenAsset> screenAssets = new List<ScreenAsset>();
        List<MenuScreen> menuScreens = new List<MenuScreen>();
        List<MenuScreen> menuHistory = new List<MenuScreen>();

        #region Getters/Setters

        /// <summary>
        /// Get the list of all ScreenAssets on the Menu.
        /// </summary>
        public List<ScreenAsset> ScreenAssets
        {
            get { return screenAssets; }
            set { screenAssets = value; }
        }
        /// <summary>
        /// Get the list of all the MenuScreens that are being displayed.
        /// </summary>
        public List<MenuScreen> MenuScreens
        {
            get { return menuScreens; }
            set { menuScreens = value; }
        }

        /// <summary>
        /// Get the list of all the previous Menus that were on the screen.
        /// </summary>
        public List<MenuScreen> MenuHistory
        {
            get { return menuHistory; }
            set { menuHistory = value; }
        }

        MenuScreen previousMenu;
        public MenuScreen PreviousMenu
        {
            get { return previousMenu; }
            set { previousMenu = value; }
        }
        #endregion
        #region Initialize
        public override void Initialize()
        {
            foreach (ScreenAsset screenAsset in screenAssets)
                screenAsset.Initialize();
            base.Initialize();
        }
        #endregion

        #region Update
        public override void Update(GameTime gameTime)
        {
            for (int i = 0; i < screenAssets.Count; i++)
                screenAssets[i].Update(gameTime);

            for (int i = 0; i < MenuScreens.Count; i++)
                MenuScreens[i].Update(gameTime);
            // All screens update, but only the front screen takes input, so dying screens can
            // finish without reacting to the player.
            if (MenuScreens.Count > 0 && MenuScreens[0] != null)
                MenuScreens[0].UpdateInput(gameTime);
            
            if (menuScreens.Count == 0)
            {
                // Alpha steps by 5 per update and is clamped to 0..255 before the byte cast; a
                // fully opaque asset takes 51 updates to fade out, and the same number to fade
                // back in.
                foreach (ScreenAsset AssetHolder in screenAssets)
                    AssetHolder.Color = Tools.ColorAlphaChange(AssetHolder.Color, (byte)Math.Max(AssetHolder.Color.A - 5, 0));
            }
            else if (menuScreens.Count > 0)
            {
                foreach (ScreenAsset AssetHolder in screenAssets)
                    AssetHolder.Color = Tools.ColorAlphaChange(AssetHolder.Color, (byte)Math.Min(AssetHolder.Color.A + 5, 255));
            }

            for (int i = 0; i < MenuScreens.Count; i++)
            {
                // The index is stepped back after each removal so the screen that shifts into that
                // slot is still checked.
                if (MenuScreens[i].State == MenuScreenState.Dead)
                    MenuScreens.RemoveAt(i--);
            }

            base.Update(gameTime);
        }

        #endregion

        #region Draw

        public override void Draw(GameTime gameTime)
        {
            for (int i = 0; i < screenAssets.Count; i++)
                screenAssets[i].Draw(gameTime);

            for (int i = 0; i < MenuScreens.Count; i++)
                MenuScreens[i].Draw(gameTime);
            
            base.Draw(gameTime);
        }


        #endregion

        public void MenuAdd(MenuScreen newMenuScreen)
        {
            // Reset runs after KillAll, so whatever state Reset gives the new screen is not
            // overwritten by the Dying mark when that screen is already in the list.
            KillAll();
            newMenuScreen.Reset();

            // When the screen is already in front, the method returns before PreviousMenu and
            // MenuHistory are touched.
            if (menuScreens.Count > 0 && menuScreens[0] == newMenuScreen)
                return;
            
            if (MenuScreens.Count > 0)
                PreviousMenu = MenuScreens[0];
            else PreviousMenu = null;

            MenuHistory.Add(newMenuScreen);

            if (menuScreens.Count > 0)
            {
                // Inserts at the front by duplicating the last entry and shifting every entry
                // right: adding C to [A,B] gives [A,B,B], then [A,A,B], then [C,A,B].
                menuScreens.Add(menuScreens[menuScreens.Count - 1]);

                for (int i = menuScreens.Count - 1; i > 0; i--)
                    menuScreens[i] = menuScreens[i - 1];

                menuScreens[0] = newMenuScreen;
            }
            else
                menuScreens.Add(newMenuScreen);


            // Drops any later copy of the new screen so it appears only once: adding C to [A,C]
            // gives [C,A,C] and then [C,A].
            for (int i = menuScreens.Count - 1; i > 0; i--)
            {
                if (menuScreens[i] == newMenuScreen)
                    menuScreens.RemoveAt(i);
            }
        }

        public void MenuMoveBack()
        {
            KillAll();
            if (MenuHistory.Count >= 2)
            {
                // MenuAdd appends the target again, so with history [X,Y,Z] it becomes [X,Y,Z,Y],
                // and removing the last two entries leaves [X,Y] with Y current.
                MenuAdd(MenuHistory[MenuHistory.Count - 2]);
                MenuHistory.RemoveRange(MenuHistory.Count - 2, 2);
            }
            else
                Active = false;
        }

        public void KillAll()
        {
            for (int i = 0; i < MenuScreens.Count; i++)
                MenuScreens[i].State = MenuScreenState.Dying;
        }

        public void RemoveHistory(int Count)
        {
            // Removes the last Count entries; if Count is greater than the history length,
            // List.RemoveRange throws ArgumentOutOfRangeException.
            MenuHistory.RemoveRange(MenuHistory.Count - Count, Count);
        }
    }
}
