/*
 * Gives a world object a physics body and an upright box geom, built in the constructor through
 * the virtual Initialise and CreateCollisionBody, and optionally an animated model. Update
 * refreshes Depth from CurrentLayer, then moves and turns the model to match the body. GameWorld
 * runs Update before its physics step, so the model shows the position from before that step.
 * GameWorld calls the OnCollide hooks after the step, and subclasses override them to react.
 */
using Microsoft.Xna.Framework;
using RallaNo.Camera;
using RallaNo.MapEngine;
using RallaNo.Physics.Collisions;
using RallaNo.Physics.Dynamics;
using RallaNo.Physics.Enums;
using Xclna.Xna.Animation;

namespace RallaNo.GameWorld
{
    /// <summary>
    /// Something in the world with a physics box and, optionally, an animated model that follows it. The
    /// constructor runs Initialise, which builds the box from Width, Height and Mass.
    /// </summary>
    public class GameEntity
    {
        /// <summary>
        /// Created by CreateCollisionBody; Position reads and writes it, so it must exist before
        /// Position is used.
        /// </summary>
        public Body PhysicsBody;
        /// <summary>
        /// Its AttachedEntity points back here so GameWorld can route contacts to this entity's
        /// hooks.
        /// </summary>
        public Geom Collision;
        public int State;
        public float Width = 32;
        public float Height = 32;
        public float Mass = 1;
        /// <summary>
        /// Set by GameWorld when the entity is marked or removed; contact dispatch and ray casting
        /// skip deleted entities.
        /// </summary>
        public bool Deleted;
        /// <summary>
        /// When null, the model sits at depth 0.
        /// </summary>
        public MapLayer CurrentLayer;

        public AnimatedModelInstance ModelInstance;
        public float Y3DOffset;
        public float Z3DOffset;
        /// <summary>
        /// These rotations are in degrees; GameWorld.Draw converts them to radians.
        /// </summary>
        public float XRotateFor3D;
        public float YRotationFor3D;
        public bool bLit = true;

        /// <summary>
        /// The layer's depth, the model's Z before Z3DOffset.
        /// </summary>
        float Depth;

        public GameEntity()
        {
            // This runs before a subclass's constructor body, so overrides see subclass field
            // initialisers but not values set in that body; Width, Height and Mass must already be
            // right.
            Initialise();
        }

        public Vector2 Position
        {
            get { return PhysicsBody.Position; }
            set { PhysicsBody.Position = value; }
        }

        /// <summary>
        /// Another name for Z3DOffset.
        /// </summary>
        public float ZOffset
        {
            get { return Z3DOffset; }
            set { Z3DOffset = value; }
        }

        public virtual void Initialise()
        {
            CreateCollisionBody();
        }

        /// <summary>
        /// A Width x Height box centred on Position.
        /// </summary>
        public virtual void CreateCollisionBody()
        {
            // Corners are relative to the body's centre: the default 32 x 32 gives (-16,-16) to
            // (16,16).
            Vertices v = new Vertices();
            v.Add(new Vector2(-Width / 2f, -Height / 2f));
            v.Add(new Vector2(Width / 2f, -Height / 2f));
            v.Add(new Vector2(Width / 2f, Height / 2f));
            v.Add(new Vector2(-Width / 2f, Height / 2f));
            PhysicsBody = BodyFactory.Instance.CreatePolygonBody(Engine.Get().PhysicsSimulator, v, Mass);
            Collision = GeomFactory.Instance.CreatePolygonGeom(Engine.Get().PhysicsSimulator, PhysicsBody, v, 8f);
            Collision.AttachedEntity = this;
        }

        /// <summary>
        /// Advances the model's blend and puts the model where the entity is.
        /// </summary>
        public virtual void Update(GameTime time)
        {
            // Runs even without a model, so Set3DModel can use a current Depth.
            UpdateDepth();
            if (ModelInstance == null)
                return;
            ModelInstance.Update(time);
            // Example: Position (100, 50), Y3DOffset 10, layer depth -5 and Z3DOffset 2 put the
            // model at (100, 60, -3).
            ModelInstance.Position = new Vector3(Position.X, Position.Y + Y3DOffset, Depth + Z3DOffset);
            ModelInstance.Rotation = new Vector3(XRotateFor3D, YRotationFor3D, 0);
            ModelInstance.bLight = bLit;
        }

        public void UpdateDepth()
        {
            Depth = CurrentLayer == null ? 0 : CurrentLayer.depth;
        }

        public float DistFromCentreOfScreen()
        {
            // Only the camera's X and Y count.
            return (Position - new Vector2(SmartCamera.Cam.Position.X, SmartCamera.Cam.Position.Y)).Length();
        }

        /// <summary>
        /// Replaces the entity's model with an instance of the model at modelPath.
        /// </summary>
        public void Set3DModel(GameEntity owner, string modelPath)
        {
            DisposeModel();
            // Places the new model from owner's position, offsets and rotation, but with this
            // entity's Depth.
            ModelInstance = ModelManager.CreateAnimModelInstance(owner, modelPath,
                new Vector3(owner.Position.X, owner.Position.Y + owner.Y3DOffset, Depth + owner.Z3DOffset),
                new Vector3(owner.XRotateFor3D, owner.YRotationFor3D, 0));
        }

        /// <summary>
        /// Takes the model's animator and controllers out of the game's components (the instance stays readable).
        /// </summary>
        internal void DisposeModel()
        {
            if (ModelInstance == null)
                return;
            // Controllers leave Game.Components so they stop being updated.
            foreach (AnimationController controller in ModelInstance.Controllers)
                Engine.Get().Game.Components.Remove(controller);
            ModelInstance.Dispose();
        }

        public void Play3DAnim(string anim, bool bLoop)
        {
            // Needs a model; with ModelInstance null this throws NullReferenceException.
            ModelInstance.RunController(anim, bLoop);
        }

        public void BlendTo3DAnim(string anim, bool bLoop, float blendTime)
        {
            ModelInstance.RunBlendController(anim, bLoop, blendTime);
        }

        public void SetToCollisionCategory(CollisionCategories category)
        {
            // A pair collides only when each geom's CollidesWith mask includes the other's
            // category (see Geom.CollidesWithGeom).
            Collision.SetToCollisionCategory(category);
        }

        public void AllowCollisionWithCategory(CollisionCategories category)
        {
            Collision.AllowCollisionWithCategory(category);
        }

        public void DisallowCollisionWithCategory(CollisionCategories category)
        {
            Collision.DisallowCollisionWithCategory(category);
        }

        public virtual void OnFinishedAnim(string AnimName)
        {
        }

        public virtual void OnFinishedLoopAnim(string AnimName)
        {
        }

        public virtual void OnRaycastHit(Geom collidedWith, string RaycastName, Vector2 rayStart, Vector2 hitLocation)
        {
        }

        /// <summary>
        /// Called by GameWorld.Dispatch after the physics step; the sign of the contact normal
        /// picks which side hook runs.
        /// </summary>
        public virtual void OnCollideLeft(Geom collidedWith, Vector2 normal, Vector2 HitPosition)
        {
        }

        public virtual void OnCollideRight(Geom collidedWith, Vector2 normal, Vector2 HitPosition)
        {
        }

        public virtual void OnCollideTop(Geom collidedWith, Vector2 normal, Vector2 HitPosition)
        {
        }

        public virtual void OnCollideBottom(Geom collidedWith, Vector2 normal, Vector2 HitPosition)
        {
        }
    }
}
