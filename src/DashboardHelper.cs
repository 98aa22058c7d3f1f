/*
 * Wraps XNA gamer services for per-controller lookups. SignedInGamer searches Gamer.SignedInGamers
 * by PlayerIndex; on a miss it opens the sign-in guide through SignIn and searches once more.
 * GamerTag and ShowPurchaseScreen build on that lookup, so calling them for a player who is not
 * signed in can bring up the sign-in prompt. IsGamerSignedIn only reads the collection and never
 * prompts. All state is static and shared by every caller.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace IxmeRio
{
    public static class DashboardHelper
    {
        /// <summary>
        /// Passed to Guide.ShowSignIn as the number of sign-in panes to show.
        /// </summary>
        public static int NumberOfSignInPanels = 4;
        public static GamerServicesComponent GamerServicesComponent;

        public static void Initialize(GamerServicesComponent gamerServices)
        {
            // Stores the component reference given at startup.
            GamerServicesComponent = gamerServices;
        }

        //Returns a SignedInGamer.  If one does not exist, it will call the SignIn() method which
        //will prompt them to sign in.
        public static Gamer SignedInGamer(int playerIndex)
        {
            // The int is cast to PlayerIndex without a range check, so 0 maps to PlayerIndex.One.
            return SignedInGamer((PlayerIndex)playerIndex);
        }

        public static SignedInGamer SignedInGamer(PlayerIndex playerIndex)
        {
            if (Gamer.SignedInGamers.Count > 0)
            {
                for (int i = 0; i < Gamer.SignedInGamers.Count; i++)
                {
                    if (Gamer.SignedInGamers[i].PlayerIndex == playerIndex)
                    {
                        return Gamer.SignedInGamers[i];
                    }
                }
            }
            // Sign the player in if they aren't signed in.
            SignIn();
            if (Gamer.SignedInGamers.Count > 0)
            {
                for (int i = 0; i < Gamer.SignedInGamers.Count; i++)
                {
                    if (Gamer.SignedInGamers[i].PlayerIndex == playerIndex)
                    {
                        return Gamer.SignedInGamers[i];
                    }
                }
            }
            // Otherwise, return nothing.
            return null;
        }

        public static string GamerTag(PlayerIndex playerIndex)
        {
            string ret = "";

            Gamer g = SignedInGamer(playerIndex);

            if (g != null)
            {
                ret = g.Gamertag;
            }
            else
            {
                // The fallback uses the enum name, so PlayerIndex.Two gives "Player Two".
                ret = "Player " + playerIndex.ToString();
            }
            return ret;
        }

        //Returns a value to determine if a gamer is signed in or not, if not false will be returned.        
        public static bool IsGamerSignedIn(PlayerIndex playerIndex)
        {
            if (Gamer.SignedInGamers.Count > 0)
            {
                for (int i = 0; i < Gamer.SignedInGamers.Count; i++)
                {
                    if (Gamer.SignedInGamers[i].PlayerIndex == playerIndex)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public static bool ShowPurchaseScreen(PlayerIndex playerIndex)
        {
            // A player who is not signed in gets a sign-in prompt before the privilege check.
            if (!IsGamerSignedIn(playerIndex))
            {
                SignedInGamer(playerIndex);
            }

            if (SignedInGamer(playerIndex) != null)
            {
                if (!SignedInGamer(playerIndex).Privileges.AllowPurchaseContent)
                {
                    return false;
                }
                else
                {
                    // Returns true only in trial mode, with the player signed in and the guide
                    // closed; any exception from ShowMarketplace is swallowed and the method falls
                    // through to false.
                    if (Guide.IsTrialMode && IsGamerSignedIn(playerIndex) && !Guide.IsVisible)
                    {
                        try
                        {
                            Guide.ShowMarketplace(playerIndex);
                            return true;
                        }
                        catch { }
                    }
                }
            }
            return false;
        }

        //Sign In
        public static void SignIn()
        {
            // Skipped while the guide is already showing; onlineOnly is false, so local profiles
            // are accepted.
            if (!Guide.IsVisible)
            {
                Guide.ShowSignIn(NumberOfSignInPanels, false);
            }
        }

        #region Signed In Gamers

        //Property to hold SignedInGamerCollection
        public static SignedInGamerCollection SignedInGamers
        {
            get { return Gamer.SignedInGamers; }
            set { value = Gamer.SignedInGamers; }
        }

        #endregion

        /// <summary>
        /// Has an empty body, so the per-frame call from DashboardHelperComponent has no effect
        /// here.
        /// </summary>
        public static void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
            
        }


    }
}
