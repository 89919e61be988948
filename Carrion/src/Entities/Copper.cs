/*
 * Drives a walking non-player character through a per-frame state machine kept in the int State,
 * cast from CopperStates. It runs to DoorLocation, waits, then walks on into a Wandering phase
 * where it turns at level edges through two raycast feelers, kicks nearby loose bodies and works
 * nearby switches. In Leaving it runs back to SpawnLocation. Facing and the millisecond timers
 * SwitchTimeout, KickTimeout and TimeInBuilding are shared by Update, KickClosestObject and
 * SwitchNearestSwitch. Initialise must run before Update, because it sets up the collision flags,
 * the feelers and the shared icon texture.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using RallaNo;
using RallaNo.Physics.Collisions;
using RallaNo.Physics.Enums;
using RallaNo.GameWorld;
using RallaNo.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using RallaNo.Graphics;
using RallaNo.MapEngine;
using RallaNo.Physics.Dynamics;
using Carrion;

namespace Carrion.Entities
{
    /// <summary>
    /// State holds CopperStates values as ints. Update reads Arriving, Knocking, Wandering,
    /// GettingEaten and Leaving, but here it only ever assigns Arriving, Knocking and Wandering.
    /// </summary>
    public class Copper : Visitor
    {

        /// <summary>
        /// Counts Update calls, not milliseconds. With a maximum of 1, the first Knocking update
        /// takes the counter to 0, so the idle wait at the door lasts a single frame.
        /// </summary>
        public const int nWaitForAnswerTimeoutMax = 1;
        public int nWaitForAnswerTimeout=nWaitForAnswerTimeoutMax;
        /// <summary>
        /// Besides limiting the kick search radius, this value is the vertical window for spotting
        /// a nearby lift and is passed as both MoveAlongGround arguments while walking.
        /// </summary>
        const float MaxKickDistance = 100;
        /// <summary>
        /// Milliseconds until the next kick is allowed. A kick sets it to 1000, and it only counts
        /// down in the Wandering branch of Update.
        /// </summary>
        float KickTimeout = 0;
        /// <summary>
        /// Milliseconds before a switch may be used again. It counts down every Update, can go
        /// negative, is set to 3000 after a switch use or a random refusal, and is held at 4000
        /// while bOnLift is true.
        /// </summary>
        public float SwitchTimeout = 0;
        public const int JumpMaxTime = 55;
        public int JumpTime = 0;
        /// <summary>
        /// BeingBitten only blocks kicking here; nothing in this class sets it.
        /// </summary>
        public Zombie BeingBittenBy=null;
        public bool BeingBitten=false;
        public Zombie ZombieFriend = null;
        /// <summary>
        /// A 30000 ms budget spent only while Wandering. Once it reaches zero, every wandering
        /// frame disallows Cat5 collisions again.
        /// </summary>
        float TimeInBuilding = 30000;
        /// <summary>
        /// While true, Update keeps the copper counted as grounded, pins SwitchTimeout and skips
        /// the Wandering branch.
        /// </summary>
        public bool bOnLift = false;

        /// <summary>
        /// Shared by all instances and loaded once, on the first Initialise that finds it null. It
        /// is used as the icon registered with Iconatron on arrival.
        /// </summary>
        static Texture2D WhoTexture;
        static Texture2D WhoTextureRed;
        public static Texture2D VisitorHappy;

        //SCRIPT PARAMS
        public RallaNo.MapEngine.ScriptPosition SpawnLocation;
        /// <summary>
        /// Update runs no state logic at all while DoorLocation is null. SpawnLocation is read only
        /// in Leaving.
        /// </summary>
        public RallaNo.MapEngine.ScriptPosition DoorLocation;

        public Random rand = new Random();
        /// <summary>
        /// Initialise later replaces this model with a different one and sets bFlipNormalZ again.
        /// </summary>
        public Copper() : base(-1)
        {
            this.Set3DModel(this, "models/Bobby_Anim");
            Play3DAnim("Run", true);
            ModelInstance.bFlipNormalZ = true;
            
        }

        /// <summary>
        /// Size and mass are set before base.Initialise and the collision changes after it.
        /// </summary>
        public override void Initialise()
        {
            State = (int)CopperStates.Arriving;
            Width = 40;
            Height = 88;

            Mass = 200;

            base.Initialise();

            // A large value makes the copper count as airborne, so Update's grounded check (below
            // 16) holds off all state logic until it first touches the ground.
            Collision.SinceHitBottom = 10000;

            this.Set3DModel(this, "models/Log_Anim");
            ModelInstance.bFlipNormalZ = true;
            // Cat5 stays excluded until Knocking ends. Leaving and an expired TimeInBuilding
            // exclude it again.
            Collision.DisallowCollisionWithCategory(CollisionCategories.Cat5);
            Collision.AllowCollisionWithCategory(CollisionCategories.Cat2);
            Collision.SetToCollisionCategory(CollisionCategories.Cat7);

            if (WhoTexture == null)
            {
                WhoTexture = AssetManager.Get().GetTexture("visitoricons/bobby");
            }

            // Two feelers sit 90 units to either side, each casting a 20-unit ray along negative
            // Y. OnRaycastHit uses them to reverse direction.
            float rayLength = -20;
            AttachRaycast("FeelerLeft", new Vector2(-(90), 0), new Vector2(0, (rayLength)), Color.Red);
            AttachRaycast("FeelerRight", new Vector2(+90, 0), new Vector2(0, (rayLength)), Color.Blue);

            ModelInstance.bFlipNormalZ = true;

        }
 

        /// <summary>
        /// Only the feeler on the side being faced counts. A hit on geometry with no attached
        /// entity reverses Facing, and hits on entities are ignored. Names are matched with
        /// Contains, so any ray name holding the feeler name also triggers this.
        /// </summary>
        public override void OnRaycastHit(Geom collidedWith, string RaycastName, Vector2 rayStart, Vector2 hitLocation)
        {
            if (RaycastName.Contains("FeelerRight") && Facing == Facing.Right)
            {
                if (collidedWith.AttachedEntity == null)
                {
                    Facing = Facing.Left;
                    
                }
            }
            else if (RaycastName.Contains("FeelerLeft") && Facing == Facing.Left)
            {
                if (collidedWith.AttachedEntity == null)
                {
                    Facing = Facing.Right;
                    
                }

            }
        }

        /// <summary>
        /// Example: a model at (500, 300, 0) gives (500, 210, 0).
        /// </summary>
        public Vector3 GetTrackedPosition()
        {
            Vector3 pos = ModelInstance.Position;
            pos.Y -= (90);
            return pos;
        }

        /// <summary>
        /// All four side handlers do the same thing. Contact with a Zombie starts the caught
        /// tutorial, then the base handler runs.
        /// </summary>
        public override void OnCollideRight(Geom collidedWith, Vector2 normal, Vector2 HitPosition)
        {

            if (collidedWith.AttachedEntity != null && collidedWith.AttachedEntity is Zombie)
            {
                TutorialManager.SetupCopperCaughtTutorial(this);
            }
            base.OnCollideRight(collidedWith, normal, HitPosition);
        }
        public override void OnCollideLeft(Geom collidedWith, Vector2 normal, Vector2 HitPosition)
        {
            if (collidedWith.AttachedEntity != null && collidedWith.AttachedEntity is Zombie)
            {
                TutorialManager.SetupCopperCaughtTutorial(this);
            }
            base.OnCollideLeft(collidedWith, normal, HitPosition);
        }

        public override void OnCollideBottom(Geom collidedWith, Vector2 normal, Vector2 HitPosition)
        {
            if (collidedWith.AttachedEntity != null && collidedWith.AttachedEntity is Zombie)
            {
                TutorialManager.SetupCopperCaughtTutorial(this);
            }
            base.OnCollideBottom(collidedWith, normal, HitPosition);
        }

        public override void OnCollideTop(Geom collidedWith, Vector2 normal, Vector2 HitPosition)
        {
            if (collidedWith.AttachedEntity != null && collidedWith.AttachedEntity is Zombie)
            {
                TutorialManager.SetupCopperCaughtTutorial(this);
            }
            base.OnCollideTop(collidedWith, normal, HitPosition);
        }

        /// <summary>
        /// Returns true only when something was kicked. It scans every geom in the simulator for
        /// the nearest dynamic, non-Zombie, non-Lift body within MaxKickDistance on the facing
        /// side. That body must also be in a category this copper collides with and not Cat4. A
        /// nearest body belonging to another Copper is not kicked and only affects Facing.
        /// </summary>
        public bool KickClosestObject()
        {
            if (KickTimeout > 0.0f)
            {
                return false;
            }
            if (BeingBitten)
            {
                return false;
            }
            Geom closestObject = null;
            float closestDist = MaxKickDistance;

            Vector2 PosDiff;
            foreach (Geom geom in Engine.Get().PhysicsSimulator.GeomList)
            {
                if (geom.Body.IsStatic == true) continue;


                PosDiff = geom.Body.Position - this.Position;
                // A body exactly level in X (PosDiff.X == 0) counts as in front for either facing.
                if ((PosDiff.X <= 0 && Facing == Facing.Left) ||
                    (PosDiff.X >= 0 && Facing == Facing.Right))
                {

                    if (!geom.Body.IsStatic && geom != this.Collision && PosDiff.Length() < closestDist)
                    {
                        if (geom.AttachedEntity != null && geom.AttachedEntity is Lift)
                        {
                            continue;

                        }

                        if (geom.CollisionCategories == CollisionCategories.Cat4 || (this.Collision.CollidesWith & geom.CollisionCategories) == CollisionCategories.None) continue;

                        if (geom.AttachedEntity == this) continue;
                        if (geom.AttachedEntity is Zombie) continue;

                        // Shrinking the limit means each later candidate must be strictly nearer
                        // to replace this one.
                        closestDist = PosDiff.Length();
                        closestObject = geom;
                    
                    }
                }



            }

            if (closestObject != null && !(closestObject.AttachedEntity is Copper))
            {
                //kick it
                KickTimeout = 1000;
                // The kick's X velocity takes its sign from Facing, while Y is applied unchanged.
                // Example: facing left with KickVelocity (a, b) gives (-a, b).
                if (Facing == Facing.Right)
                {
                    closestObject.Body.LinearVelocity = new Vector2(Globals.KickVelocity.X, Globals.KickVelocity.Y);
                }
                else
                {
                    closestObject.Body.LinearVelocity = new Vector2(-Globals.KickVelocity.X, Globals.KickVelocity.Y);
                }
                
                this.BlendTo3DAnim("Kick", false, 50);
                // The exact type comparison means subclasses of PlayerEntity are not put into the
                // mid-air state here. For the player it clears floor attachment and turns them to
                // the kicker's direction.
                if (closestObject.AttachedEntity != null && closestObject.AttachedEntity.GetType() == typeof(PlayerEntity))
                {
                    ((PlayerEntity)closestObject.AttachedEntity).AttachToFloor = false;
                    ((PlayerEntity)closestObject.AttachedEntity).State = GameEntityState.Mid_Air;
                    ((PlayerEntity)closestObject.AttachedEntity).Facing = this.Facing;
                }
                // Marks the kicked body as long since it last hit bottom.
                closestObject.SinceHitBottom = 10000;
                

                return true;
            }

            // When the nearest body is another Copper facing the opposite way, this copper takes
            // that copper's direction. Example: the other faces Right and this faces Left, so this
            // turns Right.
            if (closestObject != null && closestObject.AttachedEntity is Copper)
            {
                if ((((closestObject.AttachedEntity as Copper).Facing == Facing.Right && Facing == Facing.Left)))
                {
                    
                    this.Facing = Facing.Right;
                } else if (((closestObject.AttachedEntity as Copper).Facing == Facing.Left && Facing == Facing.Right))
                {
                    this.Facing = Facing.Left;
                }
            }

            return false;
        }

        /// <summary>
        /// Needs SwitchTimeout at or below 0 and SinceHitBottom at most 16. It picks the nearest
        /// script position whose name contains "Switch" within 60 units. Its name from index 6
        /// onward selects angle-joint controllers; if there are none, the five characters from
        /// index 6 select a lift system. Example: "Switch12345" gives "12345" for both lookups.
        /// Substring(6, 5) throws ArgumentOutOfRangeException for names shorter than 11 characters.
        /// </summary>
        public bool SwitchNearestSwitch()
        {
            if (SwitchTimeout > 0.0f)
            {
                return false;
            }
            if (Collision.SinceHitBottom > 16)
            {
                return false;
            }
            List<ScriptPosition> sps = GameWorld.Get().Map.GetAllScriptPositionsContainingString("Switch");


            ScriptPosition closestSP = null;
            float closestDist = 60;

            Vector2 PosDiff;

            foreach (ScriptPosition sp in sps)
            {
                PosDiff = new Vector2(sp.x,sp.y) - this.Position;
                if (PosDiff.Length() < closestDist)
                {
                    closestDist = PosDiff.Length();
                    closestSP = sp;

                }

            }

            if (closestSP != null)
            {

                // One chance in three to ignore the switch, wait 3000 ms and report false.
                if (rand.Next(3) == 0)
                {
                    SwitchTimeout = 3000;
                    return false;
                }

                List<AngleJointController> jcs = GameWorld.Get().Map.GetJointControllersContainingName(closestSP.name.Substring(6));


                if (jcs.Count > 0)
                {
                    //it's a joint controller
                    foreach (AngleJointController jc in jcs)
                    {
                        // Each matched controller is toggled, and its switch is animated Left if
                        // it ends at its minimum, otherwise Right.
                        jc.Switch();
                        if (jc.AtMinimum)
                        {
                            FlipPlatformManager.AnimateSwitch(jc.name, FlipState.Left);
                        }
                        else
                        {
                            FlipPlatformManager.AnimateSwitch(jc.name, FlipState.Right);
                        }
                    }
                    SwitchTimeout = 3000;

                }
                else
                {
                    //it's a lift controller
                    LiftSystem ls = LiftManager.GetSystem(closestSP.name.Substring(6, 5));

                    // A lift switch is used only when it lies on the side being faced. A switch at
                    // exactly the same X passes both checks.
                    if (closestSP.x > this.Position.X && this.Facing == Facing.Left)
                    {
                        return false;
                    }

                    if (closestSP.x < this.Position.X && this.Facing == Facing.Right)
                    {
                        return false;
                    }

                    if (ls != null)
                    {
                        // i is each lift's index in LiftList. A lift within MaxKickDistance
                        // vertically that is not the last allows Down, and one that is not the
                        // first allows Up. Example: with three lifts, being near index 1 allows
                        // both, and near index 0 allows Down only.
                        int i = 0;

                        bool bCanGoUp = false;
                        bool bCanGoDown = false;
                        foreach (Lift lift in ls.LiftList)
                        {

                            //look for a nonedge lift which is close to the copper vertically
                            if (Math.Abs(this.Position.Y - lift.Position.Y) < MaxKickDistance)
                            {
                                if (i < ls.LiftList.Count - 1)
                                {
                                    bCanGoDown = true;
                                }
                                if (i > 0)
                                {
                                    bCanGoUp = true;
                                }
                            }

                            i++;
                        }

                        // Only a system that is Off and has an allowed direction sets
                        // SwitchTimeout here. That is the case the facing code further down reacts
                        // to.
                        if (ls.LiftSystemState == LiftSystemState.Off)
                        {
                            if (bCanGoDown != false)
                            {
                                SwitchTimeout = 3000;
                            }
                            else if (bCanGoUp)
                            {
                                SwitchTimeout = 3000;
                            }
                        }

                        // Only Up allowed gives bDown true, only Down allowed gives false, both
                        // allowed gives a coin flip, and neither gives false.
                        bool bDown = false;
                        if (bCanGoUp && !bCanGoDown)
                        {
                            bDown = true;
                        }
                        else if (!bCanGoUp && bCanGoDown == true)
                        {
                            bDown = false;
                        } else if (bCanGoDown)
                        {
                            if (bCanGoUp)
                            {
                                bDown = (rand.Next(2) == 0);
                            }
                        }

                        //close so up or down

                        if (ls != null && !LiftManager.IsAnimating(closestSP.name))
                        {
                            // The pending next state, taken before this change, becomes
                            // LastLiftSystemState and is passed to the switch animation. Nothing
                            // changes while this switch is still animating.
                            LiftSystemState lastState = ls.NextLiftSystemState;

                            // From Up, bDown requests Down. Otherwise it requests Off only if Down
                            // is not allowed, and leaves the pending state alone if it is.
                            if (ls.LiftSystemState == LiftSystemState.Up)
                            {
                                if (bDown)
                                {
                                    ls.NextLiftSystemState = LiftSystemState.Down;
                                }
                                else if (!bCanGoDown)
                                {
                                    ls.NextLiftSystemState = LiftSystemState.Off;
                                }
                            }
                            else if (ls.LiftSystemState == LiftSystemState.Down)
                            {
                                // From Down, !bDown requests Up. Otherwise it requests Off only if
                                // Up is not allowed.
                                if (!bDown)
                                {
                                    ls.NextLiftSystemState = LiftSystemState.Up;
                                }
                                else if (!bCanGoUp)
                                {
                                    ls.NextLiftSystemState = LiftSystemState.Off;
                                }
                            }
                            else if (ls.LiftSystemState == LiftSystemState.Off)
                            {
                                if (bDown == true)
                                {
                                    ls.NextLiftSystemState = LiftSystemState.Down;
                                }
                                else if (bDown == false)
                                {
                                    ls.NextLiftSystemState = LiftSystemState.Up;
                                }
                            }

                            ls.LastLiftSystemState = lastState;

                            LiftManager.AnimateSwitch(closestSP.name, ls.NextLiftSystemState, ls.LastLiftSystemState);

                            // SwitchTimeout was at or below 0 on entry, so it is positive here
                            // only when the Off-system branch set it. The copper then turns toward
                            // the first lift in the list.
                            if (SwitchTimeout > 0)
                            {
                                if (ls.LiftList[0].Position.X > this.Position.X)
                                {
                                    Facing = Facing.Right;

                                }
                                else
                                {
                                    Facing = Facing.Left;

                                }

                            }


                        }
                        
                    }
                }
                // True is returned for any switch that was not randomly refused, even when no lift
                // system was found or the lift was mid-animation.
                return true;
            }
            return false;

        }


        /// <summary>
        /// Stops entirely once the game is over. Each frame it follows the player's layer and sets
        /// the model yaw from Facing, 80 for Right and 280 for Left. base.Update runs before the
        /// state logic and ForceEntityAngle after it.
        /// </summary>
        public override void Update(GameTime time)
        {
            if (CharacterManager.bGameOver)
            {
                return;
            }

            CurrentLayer = CharacterManager.Player.CurrentLayer;


            if (bOnLift == true)
            {
                SwitchTimeout = 4000;
                Collision.SinceHitBottom = 0;
            }

            SwitchTimeout -= time.ElapsedGameTime.Milliseconds;

            if (Facing == Facing.Right)
            {
                YRotationFor3D = 80;
            }
            else if (Facing == Facing.Left)
            {
                YRotationFor3D = 280;
            }

            Collision.DrawDebug = false;

            base.Update(time);

            ForceEntityAngle();

            // State logic runs only with a door set and SinceHitBottom below 16, so an airborne
            // copper just keeps its current motion.
            if (DoorLocation != null && Collision.SinceHitBottom < 16)
            {


                if (State == (int)CopperStates.Arriving)
                {
                    // It stops within 16 units of the door's X. Example: door at 1000 and copper
                    // at 980 gives a difference of 20, so it keeps running right.
                    if (Math.Abs(DoorLocation.x - Position.X) > 16)
                    {              
                        if (DoorLocation.x > Position.X)
                        {
                            BlendTo3DAnim("Run", true, 200);
                            MoveAlongGround(MaxKickDistance, MaxKickDistance);
                            Facing = Facing.Right;

                        }
                        else if (DoorLocation.x < Position.X)
                        {
                            BlendTo3DAnim("Run", true, 200);
                            MoveAlongGround(-MaxKickDistance, -MaxKickDistance);
                            Facing = Facing.Left;
                        }
                    }
                    else
                    {
                        // On reaching the door it picks a random zombie as ZombieFriend, registers
                        // its icon with Iconatron and starts Knocking.
                        ZombieFriend = CharacterManager.GetRandomZombie();
                        Iconatron.TrackObject(WhoTexture, this);
                        State = (int)CopperStates.Knocking;

                        BlendTo3DAnim("Idle", true, 200);
                    }

                }
                else if (State == (int)CopperStates.Knocking)
                {
                    this.nWaitForAnswerTimeout--;
                    if (this.nWaitForAnswerTimeout > 0)
                    {
                        BlendTo3DAnim("Idle", true, 200);
                    }

                    // Velocity is cleared every Knocking frame before any MoveAlongGround call in
                    // the same frame.
                    PhysicsBody.LinearVelocity = new Vector2(0, 0);
                    if (nWaitForAnswerTimeout <= 0)
                    {
                        // After the wait it keeps its facing and runs until it is 192 units past
                        // the door, then starts Wandering with Cat5 collisions allowed. Example: a
                        // door at 1000, facing right, switches state once X reaches 1192.
                        if (Facing == Facing.Right && DoorLocation.x + 192 > Position.X)
                        {
                            BlendTo3DAnim("Run", true, 200);
                            MoveAlongGround(MaxKickDistance, MaxKickDistance);
                        }
                        else if (Facing == Facing.Left && DoorLocation.x - 192 < Position.X)
                        {
                            BlendTo3DAnim("Run", true, 200);
                            MoveAlongGround(-MaxKickDistance, -MaxKickDistance);
                        }
                        else
                        {
                            State = (int)CopperStates.Wandering;
                            AllowCollisionWithCategory(CollisionCategories.Cat5);
                        }
                    }
                }
                else if (State == (int)CopperStates.Wandering && !bOnLift)
                {
                    // Each wandering frame runs in the facing direction, then tries a switch and a
                    // kick. Both limit themselves through their timeouts, and KickTimeout is
                    // reduced only after the kick attempt.
                    TimeInBuilding -= time.ElapsedGameTime.Milliseconds;
                    if (Facing == Facing.Right)
                    {
                        BlendTo3DAnim("Run", true, 200);
                        MoveAlongGround(MaxKickDistance, MaxKickDistance);
                    }
                    else
                    {
                        BlendTo3DAnim("Run", true, 200);
                        MoveAlongGround(-MaxKickDistance, -MaxKickDistance);
                    }

                    if (TimeInBuilding <= 0)
                    {
                        DisallowCollisionWithCategory(CollisionCategories.Cat5);
                    }



                    SwitchNearestSwitch();
                    KickClosestObject();
                    KickTimeout -= time.ElapsedGameTime.Milliseconds;

                    // A wandering copper is removed once its X is below 200 or above 4450.
                    if (Position.X < 200 || Position.X > 4450)
                    {
                        CharacterManager.RemoveCopper(this);
                    }
                }
                else if (State == (int)CopperStates.GettingEaten)
                {
                    // GettingEaten only plays the bite animation; nothing here moves the copper or
                    // ends the state.
                    BlendTo3DAnim("GetBit", true, 100);
                }
                else if (State == (int)CopperStates.Leaving)
                {
                    // It runs back toward SpawnLocation with 200 passed to MoveAlongGround instead
                    // of MaxKickDistance, and is removed once within 16 units of its X.
                    DisallowCollisionWithCategory(CollisionCategories.Cat5);
                    if (Math.Abs(SpawnLocation.x - Position.X) > 16)
                    {

                        if (SpawnLocation.x > Position.X)
                        {
                            BlendTo3DAnim("Run", true, 200);
                            Facing = Facing.Right;
                            MoveAlongGround(200, 200);
                        }
                        else if (SpawnLocation.x < Position.X)
                        {
                            BlendTo3DAnim("Run", true, 200);
                            Facing = Facing.Left;
                            MoveAlongGround(-200, -200);
                        }

                    }
                    else
                    {
                        CharacterManager.RemoveCopper(this);
                    }
                
                }

            }
        }
    }
}
