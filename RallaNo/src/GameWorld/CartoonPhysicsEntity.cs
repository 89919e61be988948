using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RallaNo.Physics.Collisions;

namespace RallaNo.GameWorld
{
    /// <summary>
    /// A character: walks, jumps and stays upright, and casts named feeler rays each frame (hits come back
    /// through OnRaycastHit).
    /// </summary>
    public class CartoonPhysicsEntity : GameEntity
    {
        /// <summary>
        /// AddVerticalThrust changes the vertical speed by thrust x ThrustScale per second.
        /// </summary>
        const float ThrustScale = 6f;

        public Facing Facing = Facing.Right;

        /// <summary>
        /// The velocity of the platform under the entity (a lift sets it); walking speeds are relative to its X.
        /// </summary>
        public Vector2 ExtraVelocities;
        public float LastAskedRunVelocity;

        Dictionary<string, Vector2[]> Raycasts = new Dictionary<string, Vector2[]>();
        float Seconds = 1f / 60f;

        public Vector2 Velocity
        {
            get { return PhysicsBody.LinearVelocity; }
            set { PhysicsBody.LinearVelocity = value; }
        }

        /// <summary>
        /// While set, walking off a step keeps the entity on the ground below. Kicks and jumps clear it; it is
        /// set again on landing.
        /// </summary>
        public bool AttachToFloor
        {
            get { return PhysicsBody.bStickToFloor; }
            set { PhysicsBody.bStickToFloor = value; }
        }

        public override void Initialise()
        {
            base.Initialise();
            AttachToFloor = true;
        }

        public override void Update(GameTime time)
        {
            Seconds = (float)time.ElapsedGameTime.TotalSeconds;
            if (Collision.HitBottom && Velocity.Y >= 0)
                AttachToFloor = true;
            base.Update(time);
        }

        /// <summary>
        /// Speeds up along the ground by fAcceleration (signed) until the speed reaches fMaxSpeed.
        /// </summary>
        public void MoveAlongGround(float fAcceleration, float fMaxSpeed)
        {
            LastAskedRunVelocity = fMaxSpeed;
            Move(fAcceleration, fMaxSpeed);
        }

        /// <summary>
        /// Speeds up sideways by fAcceleration (signed) until the speed reaches fMaxSpeed; used in the air.
        /// </summary>
        public void Move(float fAcceleration, float fMaxSpeed)
        {
            Vector2 v = PhysicsBody.LinearVelocity;
            v.X = ExtraVelocities.X + Approach(v.X - ExtraVelocities.X, fAcceleration, fMaxSpeed);
            PhysicsBody.LinearVelocity = v;
        }

        /// <summary>
        /// Pushes up (negative thrust) for this frame, never past fMaxSpeed.
        /// </summary>
        public void AddVerticalThrust(float fThrust, float fMaxSpeed)
        {
            Vector2 v = PhysicsBody.LinearVelocity;
            v.Y = Approach(v.Y, fThrust * ThrustScale * Seconds, fMaxSpeed);
            PhysicsBody.LinearVelocity = v;
        }

        static float Approach(float speed, float change, float limit)
        {
            if (change > 0 && speed < limit)
                return Math.Min(speed + change, limit);
            if (change < 0 && speed > limit)
                return Math.Max(speed + change, limit);
            return speed;
        }

        /// <summary>
        /// Adds a ray from Position + offset along ray, cast every frame. The colour is for debug drawing, which
        /// only outlines geoms.
        /// </summary>
        public void AttachRaycast(string name, Vector2 offset, Vector2 ray, Color debugColor)
        {
            Raycasts[name] = new Vector2[] { offset, ray };
        }

        internal void CastRays()
        {
            foreach (KeyValuePair<string, Vector2[]> ray in Raycasts)
            {
                Vector2 start = Position + ray.Value[0];
                Vector2 hit;
                Geom geom = Engine.Get().PhysicsSimulator.Raycast(start, start + ray.Value[1], Collision, out hit);
                if (geom != null)
                    OnRaycastHit(geom, ray.Key, start, hit);
            }
        }

        /// <summary>
        /// Keeps the entity upright.
        /// </summary>
        public void ForceEntityAngle()
        {
            PhysicsBody.Rotation = 0;
            PhysicsBody.AngularVelocity = 0;
        }
    }
}
