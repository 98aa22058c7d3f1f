// Stand-in for Microsoft.Xna.Framework.GamerServices, the Xbox sign-in and marketplace service,
// which no package serves. It signs in one local profile, opens no screens, buys nothing and keeps
// the game in trial mode; the storage selector hands out the local storage device at once.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; internal set; }
    }

    public class SignedInGamerCollection : ReadOnlyCollection<SignedInGamer>
    {
        internal SignedInGamerCollection() : base(new List<SignedInGamer>()) { }

        internal void Add(SignedInGamer gamer) { Items.Add(gamer); }
    }

    public abstract class Gamer
    {
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        public static SignedInGamerCollection SignedInGamers { get { return signedInGamers; } }

        public string Gamertag { get; internal set; }
    }

    public class SignedInGamer : Gamer
    {
        public PlayerIndex PlayerIndex { get; internal set; }
        public GamerPrivileges Privileges { get; internal set; }
    }

    public static class Guide
    {
        /// <summary>
        /// Stored only: the game stays unpaid here whatever this is set to.
        /// </summary>
        public static bool SimulateTrialMode { get; set; }

        public static bool IsTrialMode { get { return true; } }

        /// <summary>
        /// Every stand-in screen closes at once, so the Guide is never showing.
        /// </summary>
        public static bool IsVisible { get { return false; } }

        /// <summary>
        /// A local sign-in puts one profile, named after the machine's user, on PlayerIndex.One.
        /// There is no online service, so an online-only sign-in signs in nobody.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            if (onlineOnly)
                return;
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                if (gamer.PlayerIndex == PlayerIndex.One)
                    return;
            Gamer.SignedInGamers.Add(new SignedInGamer
            {
                Gamertag = Environment.UserName,
                PlayerIndex = PlayerIndex.One,
                Privileges = new GamerPrivileges { AllowPurchaseContent = true }
            });
        }

        public static void ShowMarketplace(PlayerIndex player) { }

        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            IAsyncResult result = new SelectorResult(state);
            if (callback != null)
                callback(result);
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return new StorageDevice();
        }

        class SelectorResult : IAsyncResult
        {
            readonly object state;
            public SelectorResult(object state) { this.state = state; }
            public object AsyncState { get { return state; } }
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }
}
