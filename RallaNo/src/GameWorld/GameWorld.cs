/*
 * Keeps the current map and its entities as one shared instance and runs each frame in a fixed
 * order: timers, entity updates, the physics step, contact hooks for both geoms of each contact,
 * ray casts, then the deferred adds and removals, the input snapshot, chunks and camera. While
 * bUpdating is set, AddEntity and MarkEntityForDestruction queue their work instead of changing
 * EntityList, and the loops walk copies so callbacks can still call RemoveEntity. Draw then
 * renders each entity's model from the position and rotation that Update gave it.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using RallaNo.Camera;
using RallaNo.Graphics;
using RallaNo.Input;
using RallaNo.MapEngine;
using RallaNo.Physics;
using RallaNo.Physics.Collisions;

namespace RallaNo.GameWorld
{
    /// <summary>
    /// The entities of the current map. Entities added or marked for destruction while the world updates join
    /// or leave once the update is done.
    /// </summary>
    public class GameWorld
    {
        static GameWorld World = new GameWorld();

        public static GameWorld Get()
        {
            return World;
        }

        public Map Map;
        public List<GameEntity> EntityList = new List<GameEntity>();

        List<GameEntity> AddList = new List<GameEntity>();
        List<GameEntity> DestroyList = new List<GameEntity>();
        /// <summary>
        /// True only from the entity updates through the ray casts in Update.
        /// </summary>
        bool bUpdating;

        public void SetCurrentMap(Map map)
        {
            Map = map;
        }

        public void Update(GameTime time)
        {
            // Runs first, so ControlSystem.Snapshot later in this call sees this frame's
            // TimerManager.Time.
            TimerManager.Update(time);
            PhysicsSimulator simulator = Engine.Get().PhysicsSimulator;

            bUpdating = true;
            // Loops over a copy, because updates may add or remove entities.
            foreach (GameEntity entity in EntityList.ToArray())
                entity.Update(time);

            simulator.Update((float)time.ElapsedGameTime.TotalSeconds);
            foreach (Contact contact in simulator.Contacts.ToArray())
            {
                // Each contact is reported to both sides: a normal of (0, -1) tells A its bottom
                // hit, and the flipped (0, 1) tells B its top hit.
                Dispatch(contact.GeomA, contact.GeomB, contact.Normal, contact.Position);
                Dispatch(contact.GeomB, contact.GeomA, contact.Normal * -1f, contact.Position);
            }
            // Runs after the step, so rays start from the new positions.
            foreach (GameEntity entity in EntityList.ToArray())
            {
                CartoonPhysicsEntity character = entity as CartoonPhysicsEntity;
                if (character != null && !character.Deleted)
                    character.CastRays();
            }
            bUpdating = false;

            // Entities added during this frame get their first Update next frame.
            EntityList.AddRange(AddList);
            AddList.Clear();
            foreach (GameEntity entity in DestroyList)
                Destroy(entity);
            DestroyList.Clear();

            // Runs after the entity updates, so Pressed read during them compares against the
            // previous frame's snapshot.
            ControlSystemManager.Get().Update();
            ChunkManager.CreateBuffers();
            ChunkManager.Update(time);
            SmartCamera.Cam.Update(time);
        }

        /// <summary>
        /// Tells self's entity which of its sides touched other (normal pushes self away from other).
        /// </summary>
        static void Dispatch(Geom self, Geom other, Vector2 normal, Vector2 position)
        {
            GameEntity entity = self.AttachedEntity;
            if (entity == null || entity.Deleted)
                return;
            // Y wins over X: a normal of (0.7, -0.7) counts as bottom, and a zero normal reaches
            // OnCollideRight.
            if (normal.Y < 0)
                entity.OnCollideBottom(other, normal, position);
            else if (normal.Y > 0)
                entity.OnCollideTop(other, normal, position);
            else if (normal.X > 0)
                entity.OnCollideLeft(other, normal, position);
            else
                entity.OnCollideRight(other, normal, position);
        }

        /// <summary>
        /// Draws the entities' models.
        /// </summary>
        public void Draw(GameTime time, EVDATIXSpriteBatch batch)
        {
            foreach (GameEntity entity in EntityList)
            {
                AnimatedModelInstance model = entity.ModelInstance;
                if (model == null)
                    continue;
                // Rotation is in degrees and is applied X, then Y, then Z, before the move to the
                // model's position.
                model.Animator.World = Matrix.CreateRotationX(MathHelper.ToRadians(model.Rotation.X))
                    * Matrix.CreateRotationY(MathHelper.ToRadians(model.Rotation.Y))
                    * Matrix.CreateRotationZ(MathHelper.ToRadians(model.Rotation.Z))
                    * Matrix.CreateTranslation(model.Position);
                model.Animator.Draw(time);
            }
        }

        public void AddEntity(GameEntity entity)
        {
            if (bUpdating)
                AddList.Add(entity);
            else
                EntityList.Add(entity);
        }

        /// <summary>
        /// Marks the entity Deleted; it leaves the world after the current update (at once outside an update).
        /// </summary>
        public void MarkEntityForDestruction(GameEntity entity)
        {
            entity.Deleted = true;
            if (bUpdating)
                DestroyList.Add(entity);
            else
                Destroy(entity);
        }

        /// <summary>
        /// Takes the entity out of the world at once (the update loops run over copies).
        /// </summary>
        public void RemoveEntity(GameEntity entity)
        {
            entity.Deleted = true;
            Destroy(entity);
        }

        void Destroy(GameEntity entity)
        {
            PhysicsSimulator simulator = Engine.Get().PhysicsSimulator;
            // The non-short-circuit | runs all three removals; if none of them found the entity,
            // it was already destroyed and nothing more is done.
            if (!(EntityList.Remove(entity) | AddList.Remove(entity) | simulator.GeomList.Remove(entity.Collision)))
                return;
            simulator.BodyList.Remove(entity.PhysicsBody);
            entity.DisposeModel();
        }

        /// <summary>
        /// Removes every entity.
        /// </summary>
        public void Clear()
        {
            foreach (GameEntity entity in EntityList.ToArray())
                RemoveEntity(entity);
            foreach (GameEntity entity in AddList.ToArray())
                RemoveEntity(entity);
            // Pending destructions are dropped; any of their entities still in EntityList or
            // AddList were removed by the loops above.
            DestroyList.Clear();
        }

        /// <summary>
        /// Removes every entity and forgets the map.
        /// </summary>
        public void Purge()
        {
            Clear();
            Map = null;
        }
    }
}
