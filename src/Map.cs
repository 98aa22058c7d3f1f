/*
 * Holds a map's screen assets in two lists and passes the Initialize, Update and Draw calls on to
 * each asset. In every pass the static list is visited before the dynamic one. Each asset decides
 * for itself what those calls do, so a map that needs more per-frame work overrides these virtual
 * methods.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace IxmeRio
{
    public abstract class Map
    {
        #region Properties
        public List<ScreenAsset> StaticAssets
        {
            get { return lStaticAssets; }
            set { lStaticAssets = value; }
        }
        public List<ScreenAsset> DynamicAssets
        {
            get { return lDynamicAssets; }
            set { lDynamicAssets = value; }
        }
        #endregion

        #region Variables
        /// <summary>
        /// Both lists start empty rather than null, so the loops below run zero times on a new map.
        /// The setters can still replace a list with null, and the loops would then throw.
        /// </summary>
        private List<ScreenAsset> lStaticAssets = new List<ScreenAsset>();
        private List<ScreenAsset> lDynamicAssets = new List<ScreenAsset>();

        #endregion

        #region Public Functions
        public virtual void Initialize()
        {
            // The lists are walked with foreach, so an asset that adds to or removes from the list
            // being walked during one of these calls makes the enumerator throw
            // InvalidOperationException.
            foreach (ScreenAsset asset in lStaticAssets)
            {
                asset.Initialize();
            }
            foreach (ScreenAsset asset in lDynamicAssets)
            {
                asset.Initialize();
            }
        }
        public virtual void Update(GameTime gametime)
        {
            foreach (ScreenAsset asset in lStaticAssets)
            {
                asset.Update(gametime);
            }
            foreach (ScreenAsset asset in lDynamicAssets)
            {
                asset.Update(gametime);
            }
        }
        public virtual void Draw(GameTime gametime)
        {
            foreach (ScreenAsset asset in lStaticAssets)
            {
                asset.Draw(gametime);
            }
            foreach (ScreenAsset asset in lDynamicAssets)
            {
                asset.Draw(gametime);
            }
        }
        #endregion
    }
}
