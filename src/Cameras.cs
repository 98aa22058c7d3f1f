/*
 * Camera controllers and a HUD container. SmoothLerp2D blends position, zoom, rotation and radius
 * between a source and a target controller, updating both each frame before blending. Cam_Target
 * moves its position, and optionally its rotation, toward a ScreenAsset plus an offset by a fixed
 * fraction on each update. HUD holds an optional Camera, a list of screen assets and a Menu, and
 * forwards Initialize, Update and Draw to the assets first and the menu last.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace IxmeRio
{
    #region SmoothLerp2D

    /// <summary>
    /// The SmoothLerp2D is a CameraController2D that Lerps its values.
    /// It takes a Source and Target CameraController2D, and applies
    /// a smooth Lerp to the property values from the Source to the Target.
    /// </summary>
    public class SmoothLerp2D : CameraController2D
    {
        /// <summary>
        /// Passed unchanged as the blend fraction on every Smooth call, so it fixes a point between
        /// source and target rather than acting as a per-frame step; with MathHelper.SmoothStep, 0
        /// gives the source value and 1 the target value.
        /// </summary>
        public float LerpAmount;
        public CameraController2D SourceController;
        public CameraController2D TargetController;

        public SmoothLerp2D(CameraController2D source, CameraController2D target, float lerpAmount)
        {
            // A SmoothLerp2D source is not held directly: a new CameraController2D is constructed
            // from it, and Update below is called on that controller instead of on the nested
            // lerp.
            if (source is SmoothLerp2D)
                SourceController = new CameraController2D(source);
            else SourceController = source;
            TargetController = target;
            LerpAmount = lerpAmount;
            // Smooth runs in the constructor so the blended values exist before the first Update.
            Smooth();
        }

        public override void Update(GameTime gameTime)
        {
            // Both controllers are updated before Smooth, so the blend uses their values for this
            // frame.
            SourceController.Update(gameTime);
            TargetController.Update(gameTime);
            Smooth();
            base.Update(gameTime);
        }

        private void Smooth()
        {
            Position = Tools.SmoothLerpV2(SourceController.Position, TargetController.Position, LerpAmount);
            Zoom = Tools.SmoothLerpV2(SourceController.Zoom, TargetController.Zoom, LerpAmount);
            Rotation = MathHelper.SmoothStep(SourceController.Rotation, TargetController.Rotation, LerpAmount);
            Radius = MathHelper.SmoothStep(SourceController.Radius, TargetController.Radius, LerpAmount);
        }
    }
    #endregion

    public class HUD
    {
        public Camera2D Camera;
        public Menu Menu;
        public List<ScreenAsset> Assets = new List<ScreenAsset>();

        /// <summary>
        /// Menu has no initializer, so the null check holds in both constructors and each HUD
        /// starts with its own new Menu.
        /// </summary>
        public HUD()
        {
            if (Menu == null)
                Menu = new Menu();
        }

        public HUD(Camera2D camera)
        {
            Camera = camera;
            if (Menu == null)
                Menu = new Menu();
        }

        public virtual void Initialize()
        {
            foreach (ScreenAsset screenAsset in Assets)
                screenAsset.Initialize();
            if (Menu != null)
                Menu.Initialize();
        }

        public virtual void Update(GameTime gameTime)
        {
            for (int i = 0; i < Assets.Count; i++)
                Assets[i].Update(gameTime);
            if (Menu != null)
                Menu.Update(gameTime);
        }

        public virtual void Draw(GameTime gameTime)
        {
            for (int i = 0; i < Assets.Count; i++)
                Assets[i].Draw(gameTime);
            if (Menu != null)
                Menu.Draw(gameTime);
        }
    }

    public class Cam_Target : CameraController2D
    {
        #region Variables
        private ScreenAsset cTarget;
        private Vector2 v2PosOffset;
        /// <summary>
        /// Fraction of the remaining gap closed per Update: with 0.1 and the target 100 units away,
        /// the position goes to 10, then 19, then 27.1; a value of 1 snaps to the target and 0
        /// never moves.
        /// </summary>
        private float fInertia = .1f;
        private bool bFollowRotation = true;
        #endregion

        #region Properties

        public float Inertia
        {
            get { return fInertia; }
            set { fInertia = value; }
        }
        public bool FollowRotation
        {
            get { return bFollowRotation; }
            set { bFollowRotation = value; }
        }

        #endregion

        #region Constructors

        public Cam_Target(Vector2 staticPosition)
        {
            // The fixed point is wrapped in a ScreenAsset so the follow code in Update can track
            // it like any other target.
            cTarget = new ScreenAsset(staticPosition);
            CentreMouse = false;
            Position = cTarget.Position + v2PosOffset;
        }

        public Cam_Target(ScreenAsset target)
        {
            cTarget = target;
            CentreMouse = false;
            Position = cTarget.Position + v2PosOffset;
        }

        /// <summary>
        /// Chains to the one-argument constructor, which places the camera with a zero offset;
        /// Position is recomputed once the offset is stored.
        /// </summary>
        public Cam_Target(ScreenAsset target, Vector2 offset)
            : this(target)
        {
            v2PosOffset = offset;
            Position = cTarget.Position + v2PosOffset;
        }

        #endregion

        public override void Update(GameTime gameTime)
        {
            // The rotation gap is passed through Tools.WrapAngle before it is scaled by fInertia.
            if (bFollowRotation)
                Rotation += Tools.WrapAngle(cTarget.Rotation - Rotation) * fInertia;
            Position += ((cTarget.Position + v2PosOffset) - Position) * fInertia;
            base.Update(gameTime);
        }
    }
}
