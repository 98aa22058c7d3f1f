using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace IxmeRio
{
    public class UI : DrawableGameComponent
    {
        private static UI activeUI;
        private SpriteBatch spriteBatch;

        #region Getters/Setters

        public static UI ActiveUI
        {
            get { return activeUI; }
            set { activeUI = value; }
        }

        #endregion

        #region Variables

        Cursor cursor;
        ConsoleDev console;
        protected Menu menu;

        #endregion

        #region Properties

        public Cursor Cursor
        {
            get { return cursor; }
            set { cursor = value; }
        }

        public ConsoleDev Console
        {
            get { return console; }
            set { console = value; }
        }

        public Menu Menu
        {
            get { return menu; }
            set { menu = value; }
        }

        #endregion

        #region Initialize
        public UI(Game game, SpriteBatch SpriteBatch)
            : base(game)
        {
            // Only the first UI constructed becomes ActiveUI.
            if (activeUI == null)
                activeUI = this;

            cursor = new Cursor();
            if (Menu == null)
                Menu = new Menu();

            // The cursor is updated and drawn only on Xbox.
            if (Settings.Sys_XBox.Value)
                cursor.State = AssetState.UpdateAndDraw;
            else cursor.State = AssetState.DontDrawOrUpdate;
            spriteBatch = SpriteBatch;
        }

        public override void Initialize()
        {
            Cursor.Initialize();

            // The console is created here, so Update and Draw rely on Initialize having run.
            Console = new ConsoleDev();
            Console.Initialize();

            Menu.Initialize();

            base.Initialize();
        }

        /// <summary>
        /// Sets depth, wrap sampling, standard alpha blending and culling on the device.
        /// </summary>
        public void InitializeRenderState()
        {
            GraphicsDevice Device = IxmeRio.graphics.GraphicsDevice;
            // Depth test and write on, stencil off.
            Device.DepthStencilState = DepthStencilState.Default;
            Device.SamplerStates[0] = SamplerState.LinearWrap;
            // SourceAlpha, InverseSourceAlpha, Add.
            Device.BlendState = BlendState.NonPremultiplied;
            Device.RasterizerState = RasterizerState.CullCounterClockwise;
        }
        #endregion

        #region Update
        public override void Update(GameTime gameTime)
        {
            Cursor.Update(gameTime);

            Console.Update(gameTime);

            if (Menu != null)
                Menu.Update(gameTime);

            base.Update(gameTime);
        }
        #endregion

        #region Draw
        public override void Draw(GameTime gameTime)
        {
            // The fill mode is reread from settings every draw, so a change takes effect on the
            // next frame.
            if (base.GraphicsDevice.RasterizerState.FillMode != Settings.Opt_Vid_Fillmode.Value)
                base.GraphicsDevice.RasterizerState = new RasterizerState { CullMode = base.GraphicsDevice.RasterizerState.CullMode, FillMode = Settings.Opt_Vid_Fillmode.Value };
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.NonPremultiplied, null, null, base.GraphicsDevice.RasterizerState);

            Cursor.Draw(gameTime);

            Console.Draw(gameTime);

            if (Menu != null)
                Menu.Draw(gameTime);

            spriteBatch.End();

            base.Draw(gameTime);
        }
        #endregion

        /// <summary>
        /// Tests the ray only against each mesh's transformed bounding sphere, returning true on
        /// the first hit.
        /// </summary>
        public static bool RayIntersectsModel(Ray ray, Model model, Matrix worldTransform, Matrix[] absoluteBoneTransforms)
        {
            foreach (ModelMesh mesh in model.Meshes)
            {
                // The mesh's BoundingSphere is stored relative to the mesh itself.
                // We want to find it in world coordinates, so we must transform it
                // by the location of the mesh.
                Matrix meshTransform = absoluteBoneTransforms[mesh.ParentBone.Index] * worldTransform;

                BoundingSphere sphere = TransformBoundingSphere(mesh.BoundingSphere, meshTransform);
                if (sphere.Intersects(ray) != null)
                    return true;
            }
            return false;
        }


        public static BoundingSphere TransformBoundingSphere(BoundingSphere sphere, Matrix transform)
        {
            BoundingSphere transformedSphere;

            // Given a bounding sphere with center point C and radius R, we need to
            // create a transformed sphere with the equivalent properties after a transformation M.
            //
            // new radius = max(length(M * float3(R, 0, 0)),
            // length(M * float3(0, R, 0)),
            // length(M * float3(0, 0, R)))
            //
            // new center = M * C
            //
            // Begin by measuring the X, Y, and Z radius vectors.
            // Subsequently, transform them and measure their length.
            // TransformNormal ignores translation, so only scale and rotation affect the radius.
            float xRadius = Vector3.TransformNormal(new Vector3(sphere.Radius, 0, 0), transform).Length();
            float yRadius = Vector3.TransformNormal(new Vector3(0, sphere.Radius, 0), transform).Length();
            float zRadius = Vector3.TransformNormal(new Vector3(0, 0, sphere.Radius), transform).Length();

            // The new radius should be the longest of the three transformed vectors.
            transformedSphere.Radius = System.Math.Max(xRadius,
                System.Math.Max(yRadius, zRadius));

            // Transform the center
            transformedSphere.Center = Vector3.Transform(sphere.Center, transform);

            // Done. Return the transformed sphere, which encloses the original
            // sphere accurately.
            return transformedSphere;
        }
    }
}
