/*
 * Game component that forwards each Update to DashboardHelper.Update before running the base
 * GameComponent update.
 */
using Microsoft.Xna.Framework;

namespace IxmeRio
{
    public class DashboardHelperComponent : GameComponent
    {
        public DashboardHelperComponent(Game game) : base(game)
        {

        }

        public override void Update(GameTime gameTime)
        {
            DashboardHelper.Update(gameTime);
            base.Update(gameTime);
        }
    }
}
