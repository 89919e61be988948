/*
 * A platform entity that a LiftSystem moves between waypoints when something stands on it.
 * OnCollideTop picks a rider and asks the LiftSystem to move up or down, depending on its state. A
 * timer, a moved flag and the last rider keep one contact from firing repeated moves. Update
 * drives the body at 200 units per second toward TargetPos. It snaps to TargetPos on overshoot,
 * drops riders who leave the platform, and passes the lift's velocity to the rider. OnLift and
 * each rider's bOnLift flag are always set or cleared together. This class only ever returns State
 * to Stationary.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using RallaNo.GameWorld;
using RallaNo.Physics.Dynamics;
using RallaNo.Physics.Collisions;
using RallaNo;
namespace Carrion.Entities
{
    public class Lift : GameEntity
    {
        /// <summary>
        /// Asked for direction, Timeout, and whether this lift is first or last. Its MoveUp and
        /// MoveDown calls start the journeys.
        /// </summary>
        public LiftSystem LiftSystem;
        public int CurrentWaypoint;
        public int TargetWaypoint;
        /// <summary>
        /// Current rider. Wherever this is cleared, the rider's bOnLift flag is reset first, so the
        /// rider never stays marked as riding.
        /// </summary>
        public GameEntity OnLift = null;
        /// <summary>
        /// Y from the end of the previous Update, used to detect that the lift passed TargetPos
        /// between frames.
        /// </summary>
        public float fLastY;
        public int LastState;
        /// <summary>
        /// Entity that last triggered a move. A different entity skips the 400 ms wait in
        /// OnCollideTop.
        /// </summary>
        public GameEntity LastTimeOnLift = null;
        /// <summary>
        /// Set only when MoveUp or MoveDown reports success, and never cleared here.
        /// </summary>
        bool bMoved = false;
        /// <summary>
        /// Milliseconds of stationary time since the last counted contact. Both timers start high
        /// so the first contact passes the greater-than-400 check.
        /// </summary>
        float TimeSinceCollide = 100000f;
        float LastTimeSinceCollide = 100000f;
        public Vector2 TargetPos = Vector2.Zero;
        /// <summary>
        /// Width, Height and Mass are assigned before base.Initialise. CreateCollisionBody reads
        /// all three to build the polygon and body.
        /// </summary>
        public override void Initialise()
        {
            Width = 160;
            Height = 32;
            Mass = 1000000f;
            base.Initialise();
            State = (int)LiftStates.Stationary;
            Set3DModel(this, "models/Lift");
            Y3DOffset = 0;
            XRotateFor3D = 0;
            YRotationFor3D = 270;
            // Gravity is off, so the lift moves only by the velocity Update sets.
            PhysicsBody.IgnoreGravity = true;
            Y3DOffset = -110;
            bLit = false;
            SetToCollisionCategory(RallaNo.Physics.Enums.CollisionCategories.Cat11);
            DisallowCollisionWithCategory(RallaNo.Physics.Enums.CollisionCategories.Cat3);
            DisallowCollisionWithCategory(RallaNo.Physics.Enums.CollisionCategories.Cat5);
            DisallowCollisionWithCategory(RallaNo.Physics.Enums.CollisionCategories.Cat4);
            DisallowCollisionWithCategory(RallaNo.Physics.Enums.CollisionCategories.Cat10);
            Collision.FrictionCoefficient = 1.0f;
            // Auto idling is off, so the body stays active while the lift waits between moves.
            PhysicsBody.IsAutoIdle = false;
            PhysicsBody.Enabled = true;
        }
        public override void OnFinishedLoopAnim(string AnimName)
        {
        }
        public override void OnFinishedAnim(string AnimName)
        {
        }
        public override void OnRaycastHit(Geom collidedWith, string RaycastName,
            Vector2 rayStart, Vector2 hitLocation)
        {
        }
        public override void OnCollideLeft(Geom collidedWith, Vector2 normal,
            Vector2 HitPosition)
        {
        }
        /// <summary>
        /// Handles contacts on the lift's top face: riders, stacked lifts, and triggering a move.
        /// </summary>
        public override void OnCollideTop(Geom collidedWith, Vector2 normal,
            Vector2 HitPosition)
        {
            if (collidedWith.AttachedEntity != null)
            {
                // Another lift touching from above sends this one back to its target, so the two
                // lifts do not push each other.
                if (collidedWith.AttachedEntity is Lift)
                {
                    Position = TargetPos;
                }
                // A player landing while the lift is already moving becomes its rider, without
                // triggering a new move.
                if (collidedWith.AttachedEntity is PlayerEntity && OnLift == null && State != (int)LiftStates.Stationary)
                {
                    OnLift = collidedWith.AttachedEntity;
                    (collidedWith.AttachedEntity as PlayerEntity).bOnLift = true;
                }

                // A Zombie with no AnimateTime left is ignored before any timer is touched.
                if (collidedWith.AttachedEntity is Zombie)
                {
                    if ((collidedWith.AttachedEntity as Zombie).AnimateTime <= 0)
                        return;
                }
                // Keeps the time since the previous contact, because TimeSinceCollide may be reset
                // just below.
                LastTimeSinceCollide = TimeSinceCollide;

                // Counts only contacts near the centre: within 64 units for most entities, within
                // 8 for Zombie and Copper. With the lift at X=500, a player at 560 counts (60),
                // while a zombie at 510 does not (10).
                if ((!(collidedWith.AttachedEntity is Zombie) &&
                !(collidedWith.AttachedEntity is Copper) &&
                Math.Abs(Position.X - collidedWith.AttachedEntity.Position.X) < 64) ||
                (collidedWith.AttachedEntity is Zombie && Math.Abs(Position.X - collidedWith.AttachedEntity.Position.X) < 8) ||
                (collidedWith.AttachedEntity is Copper && Math.Abs(Position.X - collidedWith.AttachedEntity.Position.X) < 8))
                {
                    // After a move, each counted contact restarts the timer. A rider who stays put
                    // therefore keeps LastTimeSinceCollide small and cannot chain moves.
                    if (bMoved)
                        TimeSinceCollide = 0;
                    if (LiftSystem.LiftSystemState == LiftSystemState.Up &&
                        !LiftSystem.IsLast(this))
                    {
                        // A move fires on four cases: after more than 400 ms since the last
                        // contact, before any move, or when a new entity steps on. A rider who
                        // waits 100 ms and steps back on triggers nothing.
                        if (LastTimeSinceCollide > 400f || bMoved == false
                            || collidedWith.AttachedEntity != LastTimeOnLift)
                        {
                            TimeSinceCollide = 0;
                            LastTimeSinceCollide = 0;
                            if ( LiftSystem.MoveUp())
                            {
                                bMoved = true;
                            }
                            if (collidedWith.AttachedEntity != LastTimeOnLift)
                            {
                                LastTimeOnLift = collidedWith.AttachedEntity;
                            }
                            OnLift = collidedWith.AttachedEntity;
                            // Ends handling so the Down branch cannot also act on the same
                            // contact.
                            return;

                        }
                    }
                    if (LiftSystem.LiftSystemState == LiftSystemState.Down &&
                        !LiftSystem.IsFirst(this))
                    {
                        if (LastTimeSinceCollide > 400f || bMoved == false
                            || collidedWith.AttachedEntity != LastTimeOnLift)
                        {
                            TimeSinceCollide = 0;
                            LastTimeSinceCollide = 0;
                            if (LiftSystem.MoveDown())
                            {
                                bMoved = true;
                            }
                            if (collidedWith.AttachedEntity != LastTimeOnLift)
                            {
                                LastTimeOnLift = collidedWith.AttachedEntity;
                            }
                            OnLift = collidedWith.AttachedEntity;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any live entity underneath halts the lift at its target and releases the rider, so the
        /// lift never descends onto something.
        /// </summary>
        public override void OnCollideBottom(Geom collidedWith, Vector2 normal,
            Vector2 HitPosition)
        {
            if ((collidedWith.AttachedEntity != null) && (!collidedWith.AttachedEntity.Deleted))
            {
                Position = TargetPos;
                if (OnLift != null && OnLift is Zombie)
                    (OnLift as Zombie).bOnLift = false;
                if (OnLift != null && OnLift is PlayerEntity)
                    (OnLift as PlayerEntity).bOnLift = false;
                if (OnLift != null && OnLift is Copper)
                    (OnLift as Copper).bOnLift = false;
                OnLift = null;
                PhysicsBody.LinearVelocity = new Vector2(0, 0);
                State = (int)LiftStates.Stationary;
            }
        }
        public override void OnCollideRight(Geom collidedWith, Vector2 normal,
            Vector2 HitPosition)
        {
        }
        /// <summary>
        /// Each frame: freeze the body, drive it toward TargetPos, update the rider, then detect
        /// arrival or overshoot.
        /// </summary>
        public override void Update(GameTime time)
        {
            // On game over the lift is frozen, and base.Update is skipped.
            if (CharacterManager.bGameOver)
                return;
            LastState = State;
            // Counts stationary time only. Milliseconds is the millisecond part of the frame time.
            if (State == (int)LiftStates.Stationary)
                TimeSinceCollide += time.ElapsedGameTime.Milliseconds;
            // Clears rotation, forces and velocity every frame, so collisions cannot tilt or push
            // the lift. Only the velocity set below moves it.
            PhysicsBody.Rotation = 0;
            PhysicsBody.ClearTorque();
            PhysicsBody.ClearImpulse();
            PhysicsBody.AngularVelocity = 0;
            PhysicsBody.LinearVelocity = Vector2.Zero;

            // While the LiftSystem's Timeout is positive, the lift stays still with its zeroed
            // velocity.
            if (LiftSystem.Timeout > 0)
            {
                base.Update(time);
                return;
            }

            bool bStop = false;

            // Up is negative Y. The lift keeps moving only while TargetPos is still ahead,
            // otherwise bStop ends the journey.
            if (State == (int)LiftStates.MovingUp && TargetPos.Y < Position.Y)
            {
                PhysicsBody.LinearVelocity = new Vector2(0, -200);
            }
            else if (State == (int)LiftStates.MovingDown && TargetPos.Y > Position.Y)
            {
                PhysicsBody.LinearVelocity = new Vector2(0, 200);
            }
            else
            {
                bStop = true;
            }
            if (State == (int)LiftStates.Stationary)
            {
                if (OnLift != null && OnLift is Zombie)
                    (OnLift as Zombie).bOnLift = false;
                if (OnLift != null && OnLift is PlayerEntity)
                    (OnLift as PlayerEntity).bOnLift = false;
                if (OnLift != null && OnLift is Copper)
                    (OnLift as Copper).bOnLift = false;
                OnLift = null;
            }
            else
            {
                // Zombie and Copper riders lose horizontal velocity but keep vertical, so they
                // ride without walking off.
                if (OnLift != null && OnLift is Zombie)
                {
                    (OnLift as Zombie).PhysicsBody.LinearVelocity =
                        new Vector2(0, (OnLift as Zombie).PhysicsBody.LinearVelocity.Y);
                    (OnLift as Zombie).bOnLift = true;
                }
                if (OnLift != null && OnLift is Copper)
                {
                    (OnLift as Copper).PhysicsBody.LinearVelocity =
                        new Vector2(0, (OnLift as Copper).PhysicsBody.LinearVelocity.Y);
                    (OnLift as Copper).bOnLift = true;
                }
                if (OnLift != null && OnLift is PlayerEntity)
                    (OnLift as PlayerEntity).bOnLift = true;
            }
            // Drops the rider when it is more than 110 above or 60 below the lift centre, or more
            // than Width/2 (80) to either side. With the lift at Y=400, a rider at Y=280 gives 120
            // and is released.
            if (OnLift != null)
            {
                if (PhysicsBody.Position.Y - OnLift.Position.Y > 110f)
                {
                    if (OnLift is Zombie)
                        (OnLift as Zombie).bOnLift = false;
                    if (OnLift is Copper)
                        (OnLift as Copper).bOnLift = false;
                    if (OnLift is PlayerEntity)
                        (OnLift as PlayerEntity).bOnLift = false;
                    OnLift = null;
                }
                else if (PhysicsBody.Position.Y - OnLift.Position.Y < -60f)
                {
                    if (OnLift is Zombie)
                        (OnLift as Zombie).bOnLift = false;
                    if (OnLift is Copper)
                        (OnLift as Copper).bOnLift = false;
                    if (OnLift is PlayerEntity)
                        (OnLift as PlayerEntity).bOnLift = false;
                    OnLift = null;
                }
                else if (Math.Abs(OnLift.Position.X - PhysicsBody.Position.X) > Width/2)
                {
                    if (OnLift is Zombie)
                        (OnLift as Zombie).bOnLift = false;
                    if (OnLift is Copper)
                        (OnLift as Copper).bOnLift = false;
                    if (OnLift is PlayerEntity)
                        (OnLift as PlayerEntity).bOnLift = false;
                    OnLift = null;
                }
            }
            // Catches a step that jumped past TargetPos, which happens only while carrying a
            // rider. Example: fLastY 395, target 400, now 403, so the lift snaps to 400 and stops.
            if (OnLift != null && TargetPos.Y != PhysicsBody.Position.Y &&
                fLastY != PhysicsBody.Position.Y)
            {
                if (fLastY < TargetPos.Y && PhysicsBody.Position.Y > TargetPos.Y)
                {
                    bStop = true;
                    PhysicsBody.Position = TargetPos;
                }
                else if (fLastY > TargetPos.Y && PhysicsBody.Position.Y < TargetPos.Y)
                {
                    bStop = true;
                    PhysicsBody.Position = TargetPos;
                }
            }
            // Arrival or halt: release the rider, zero velocity and go Stationary.
            if (bStop)
            {
                if (OnLift != null && OnLift is Zombie)
                    (OnLift as Zombie).bOnLift = false;
                if (OnLift != null && OnLift is PlayerEntity)
                    (OnLift as PlayerEntity).bOnLift = false;
                if (OnLift != null && OnLift is Copper)
                    (OnLift as Copper).bOnLift = false;
                OnLift = null;
                PhysicsBody.LinearVelocity = new Vector2(0, 0);
                State = (int)LiftStates.Stationary;
            }
            else if (OnLift != null)
            {
                // A rider that is a CartoonPhysicsEntity gets the lift's velocity as
                // ExtraVelocities, so it moves with the platform.
                CartoonPhysicsEntity c = OnLift as CartoonPhysicsEntity;
                if (c != null)
                {
                    c.ExtraVelocities = PhysicsBody.LinearVelocity;
                }
            }
            // Stored for the next frame's overshoot check.
            fLastY = Position.Y;
            base.Update(time);
        }
        /// <summary>
        /// Builds a rectangle centred on the body origin. At 160 by 32 its corners run from
        /// (-80,-16) to (80,16). SubDivideEdges adds points along the edges before the body and
        /// geometry are made.
        /// </summary>
        public override void CreateCollisionBody()
        {
            Vertices v = new Vertices();
            v.Add(new Vector2(-(Width) / 2f, -(Height) / 2f));
            v.Add(new Vector2((Width) / 2f, -(Height) / 2f));

            v.Add(new Vector2((Width) / 2f, (Height) / 2f));
            v.Add(new Vector2(-(Width) / 2f, (Height) / 2f));
            v.SubDivideEdges(16);
            PhysicsBody = RallaNo.Physics.Dynamics.BodyFactory.Instance.CreatePolygonBody(
                RallaNo.Engine.Get().PhysicsSimulator, v, Mass);
            Collision =
                RallaNo.Physics.Collisions.GeomFactory.Instance.CreatePolygonGeom(
                RallaNo.Engine.Get().PhysicsSimulator, PhysicsBody,
                v, 8f);
            // Collision callbacks read AttachedEntity to map a geometry back to its entity. This
            // link lets other objects recognise the lift.
            Collision.AttachedEntity = this;
        }
    }
}
