/*
 * Drives the player character: Initialise registers it as CharacterManager.Player and sets its
 * size, model and collision filters, and Update then runs once per frame as the main control loop.
 * Each Update sets model yaw and tutorial posing, counts down timers, calls base.Update, and then
 * handles input. The Y button flips the nearest switch; B escapes a bite, kicks the nearest object
 * or reanimates the nearest zombie. Running applies while grounded, keyboard steering applies in
 * the air, and A gives a jump with variable height. The bite fields, KickTimeout and JumpTime
 * carry state between frames, and OnFinishedAnim returns one-shot animations to Idle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RallaNo.Physics.Collisions;
using RallaNo.GameWorld;
using RallaNo.Input;
using RallaNo.Physics.Enums;
using RallaNo.Camera;
using RallaNo.Physics.Mathematics;
using RallaNo;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Carrion.Entities
{
    public class PlayerEntity : CartoonPhysicsEntity
    {
        /// <summary>
        /// Public and created with the player, so a profile always exists before Initialise runs.
        /// </summary>
        public HighScoreProfile Profile = new HighScoreProfile();

        /// <summary>
        /// Kick cooldown in milliseconds: set to 1000 by a successful kick and lowered by elapsed
        /// time each Update, and KickClosestObject refuses while it is above zero.
        /// </summary>
        private float KickTimeout = 0;

        /// <summary>
        /// Escape needs EscapeBitePresses to exceed this, so the fifth B press while bitten breaks
        /// free.
        /// </summary>
        private const int MinEscapeBitePresses = 4;

        /// <summary>
        /// Search radius for kick targets, compared with the distance between body positions; only
        /// targets strictly closer count.
        /// </summary>
        private const float MaxKickDistance = 100f;

        /// <summary>
        /// Static, so every instance shares it; Initialise reloads it from the asset manager.
        /// </summary>
        public static Texture2D Icon;

        /// <summary>
        /// Budget in milliseconds of extra upward thrust while A stays held after a jump.
        /// </summary>
        public const float JumpMaxTime = 250;
        /// <summary>
        /// Remaining thrust budget; set to JumpMaxTime on takeoff and lowered by elapsed
        /// milliseconds while A is held.
        /// </summary>
        public float JumpTime = 0;

        /// <summary>
        /// The zombie currently biting the player; while set, movement, jumping and switch use are
        /// blocked in Update.
        /// </summary>
        public Zombie BeingBittenBy = null;

        /// <summary>
        /// Kept apart from BeingBittenBy: the bite lock in Update reads this flag, and the B
        /// handler clears both when the bite ends.
        /// </summary>
        public bool BeingBitten = false;

        /// <summary>
        /// Counts B presses during one bite; it is reset to zero only after a successful escape.
        /// </summary>
        public int EscapeBitePresses = 0;
        /// <summary>
        /// Used only for the rare narration while bitten; the escape narration uses the separate
        /// random field.
        /// </summary>
        private Random rand = new Random();

        /// <summary>
        /// Read in Update; while true, SinceHitBottom is forced to zero so the player counts as
        /// grounded on a lift.
        /// </summary>
        public bool bOnLift;

        public int Score;

        public override void Initialise()
        {
            // Registers this instance as the global player, so the most recently initialised
            // player is the one other code sees.
            CharacterManager.Player = this;
            // Width, Height and Mass are assigned before base.Initialise, while Collision and
            // PhysicsBody are touched only after it.
            Width = 40;
            Height = 90;
            Mass = 400;
            base.Initialise();
            Y3DOffset = -8;
            Z3DOffset = 0;
            Set3DModel(this, "models/Herbie_Anim");
            Icon = AssetManager.Get().GetTexture("visitoricons/herbert");
            Play3DAnim("Idle", true);
            SetToCollisionCategory(CollisionCategories.Player);
            // The player passes through lifts and large platforms; riding a lift relies on bOnLift
            // rather than on contact.
            Collision.DisallowCollisionWithCategory(CollisionCategories.Lift);
            Collision.DisallowCollisionWithCategory(CollisionCategories.LargePlatform);
            Collision.FrictionCoefficient = 0.9f;
            PhysicsBody.IsAutoIdle = false;
            PhysicsBody.Enabled = true;
            PhysicsBody.IsAutoIdle = false;
            PhysicsBody.Enabled = true;
        }

        /// <summary>
        /// Returns one-shot animations to a looping Idle, with a short 100 ms blend after Reanimate
        /// and 600 ms after the others.
        /// </summary>
        public override void OnFinishedAnim(string AnimName)
        {
            if (AnimName == "LabLook")
            {
                BlendTo3DAnim("Idle", true, 600);
            }

            if (AnimName == "Land")
            {
                BlendTo3DAnim("Idle", true, 600);
            }

            if (AnimName == "Reanimate")
            {
                BlendTo3DAnim("Idle", true, 100);
            }

            if (AnimName == "Kick")
            {
                BlendTo3DAnim("Idle", true, 600);
            }

            // A finished Turn mirrors Facing and goes straight into the looping Run, not Idle.
            if (AnimName == "Turn")
            {
                if (Facing == Facing.Left)
                    Facing = Facing.Right;
                else
                    Facing = Facing.Left;

                Play3DAnim("Run", true);
            }
        }

        public Random random = new Random();

        //flip switch
        public bool SwitchNearestSwitch()
        {
            // Switches only work while grounded or within 16 of ground contact, matching the
            // grounded window Update uses for movement.
            if(Collision.SinceHitBottom > 16)
                return false;

            List<RallaNo.MapEngine.ScriptPosition> SwitchList = GameWorld.Get().Map.GetAllScriptPositionsContainingString("Switch"); // for flip platforms and moving platforms

            RallaNo.MapEngine.ScriptPosition ClosestSwitch = null;
            // Starting radius: only switches closer than 100 units are candidates, and the closest
            // of those wins.
            float ClosestDistance = 100;

            foreach (RallaNo.MapEngine.ScriptPosition switchObject in SwitchList)
            {
                Microsoft.Xna.Framework.Vector2 Distance = new Vector2(switchObject.x, switchObject.y) - Position;
                if (Distance.Length() < ClosestDistance)
                {
                    ClosestSwitch = switchObject;
                    ClosestDistance = Distance.Length();
                }
            }

            if (ClosestSwitch != null)
            {
                // Drops the first six characters of the switch name and uses the rest to find
                // joint controllers, e.g. "SwitchGate2" looks up controllers whose names contain
                // "Gate2".
                List<RallaNo.Physics.Dynamics.AngleJointController> AngleJointControllerList = GameWorld.Get().Map.GetJointControllersContainingName(ClosestSwitch.name.Substring(6));

                // Each controller found is toggled, and the switch animation is chosen from
                // AtMinimum after the toggle, so it shows the new position.
                if (AngleJointControllerList.Count > 0) // moving platform
                {
                    foreach (RallaNo.Physics.Dynamics.AngleJointController JointContr in AngleJointControllerList)
                    {
                        JointContr.Switch();

                        if (JointContr.AtMinimum == true)
                        {
                            FlipPlatformManager.AnimateSwitch(JointContr.name, FlipState.Left);
                        }
                        else
                        {
                            FlipPlatformManager.AnimateSwitch(JointContr.name, FlipState.Right);
                        }
                    }
                }
                else
                {
                    // Without controllers the switch is treated as a lift switch, keyed by the
                    // five characters after the first six, so the name needs at least 11
                    // characters here.
                    LiftSystem Sy = LiftManager.GetSystem(ClosestSwitch.name.Substring(6, 5));

                    // A press while the switch is still animating changes nothing but still
                    // reports success.
                    if (Sy != null && LiftManager.IsAnimating(ClosestSwitch.name))
                    {
                        return true;
                    }
                    else if (Sy != null)
                    {
                        // Lift cycle: Off after Up goes Down, Off after Down goes Up, and Up or
                        // Down goes Off. For example, with Last=Up and Next=Off a press gives
                        // Next=Down and Last=Off, the next press gives Next=Off and Last=Down, and
                        // the next gives Next=Up and Last=Off.
                        LiftSystemState TempLastState = Sy.NextLiftSystemState;

                        if (Sy.NextLiftSystemState == LiftSystemState.Off && Sy.LastLiftSystemState == LiftSystemState.Up)
                            Sy.NextLiftSystemState = LiftSystemState.Down;
                        else if (Sy.NextLiftSystemState == LiftSystemState.Off && Sy.LastLiftSystemState == LiftSystemState.Down)
                            Sy.NextLiftSystemState = LiftSystemState.Up;
                        else if (Sy.NextLiftSystemState == LiftSystemState.Up)
                            Sy.NextLiftSystemState = LiftSystemState.Off;
                        else if (Sy.NextLiftSystemState == LiftSystemState.Down)
                            Sy.NextLiftSystemState = LiftSystemState.Off;

                        Sy.LastLiftSystemState = TempLastState;
                        LiftManager.AnimateSwitch(ClosestSwitch.name, Sy.NextLiftSystemState, Sy.LastLiftSystemState);
                    }
                }
                // Reports success whenever a switch was in range, even if no lift system matched
                // its name.
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Overridden with an empty body, so ground contact triggers nothing here; landing
        /// animation is driven from Collision.HitBottom in Update.
        /// </summary>
        public override void OnCollideBottom(Geom collidedWith, Microsoft.Xna.Framework.Vector2 normal, Vector2 HitPosition)
        {
        }

        public bool KickClosestObject()
        {
            // Cooldown and bite both make the kick fail, and a false return lets Update fall
            // through to ReanimateClosestZombie.
            if (KickTimeout > 0)
                return false;

            if (BeingBitten)
                return false;

            Geom ClosestObject = null;
            float ClosestDistance = MaxKickDistance;

            // Scans every geometry in the physics simulator, so cost grows with the number of
            // bodies in the world.
            foreach (Geom object1 in Engine.Get().PhysicsSimulator.GeomList)
            {
                if (!object1.Body.IsStatic)
                {
                    Microsoft.Xna.Framework.Vector2 Distance = (object1.Body.Position - Position );

                    // Only objects on the side the player faces qualify; an object at exactly the
                    // same X qualifies for either facing.
                    if ((Distance.X <= 0 && Facing == Facing.Left) || (Distance.X >= 0 && Facing == Facing.Right))
                    {
                        // object1 != Collision excludes the player's own geometry from the scan.
                        if (!object1.Body.IsStatic && object1 != Collision && Distance.Length() < ClosestDistance)
                        {
                            // Lift bodies are never kicked.
                            if (object1.AttachedEntity == null || !(object1.AttachedEntity is Lift))
                            {
                                // Visitors are skipped, and so are categories the player does not
                                // collide with, which includes lifts and large platforms after
                                // Initialise.
                                if (object1.CollisionCategories != CollisionCategories.Visitor && (Collision.CollidesWith & object1.CollisionCategories) != CollisionCategories.None)
                                {
                                    ClosestObject = object1;
                                    ClosestDistance = Distance.Length();
                                }
                            }
                        }
                    }
                }
            }

            if (ClosestObject != null)
            {
                // Starts a one-second cooldown.
                KickTimeout = 1000;
                if (Facing == Facing.Right)
                {
                    // Only the X part of Globals.KickVelocity is mirrored by facing, so the upward
                    // part is the same both ways.
                    ClosestObject.Body.LinearVelocity = new Vector2(Globals.KickVelocity.X, Globals.KickVelocity.Y);
                }
                else
                {
                    ClosestObject.Body.LinearVelocity = new Vector2(-Globals.KickVelocity.X, Globals.KickVelocity.Y);
                }
                BlendTo3DAnim("Kick", false, 50);

                if (ClosestObject.AttachedEntity != null)
                {
                    // Exact type match, so a subclass of Zombie would not be set dying here.
                    if (ClosestObject.AttachedEntity.GetType() == typeof(Zombie))
                    {
                        ((Zombie)ClosestObject.AttachedEntity).AttachToFloor = false;
                        ((Zombie)ClosestObject.AttachedEntity).State = GameEntityState.Dying;
                        ((Zombie)ClosestObject.AttachedEntity).bKickedThisFrame = true;
                        ((Zombie)ClosestObject.AttachedEntity).Facing = Facing;

                        EVDATIXAudioSystem.Play3DSound(this, "Kicked", 0.9f);
                    }
                }

                EVDATIXAudioSystem.Play3DSound(this, "Kick1", -0.1f);

                // Marks the kicked body as long off the ground, the same value Update gives a
                // zombie that is knocked off the player.
                ClosestObject.SinceHitBottom = 10000;
                return true;
            }
            return false;
        }

        public bool ReanimateClosestZombie()
        {
            if (BeingBitten)
                return false;

            // Reach for reanimation in world units, compared strictly.
            float KickDistance = 120;

            Zombie ClosestObject = null;
            // The large start value makes the first zombie the initial best, and an empty list
            // leaves ClosestObject null so the method returns false.
            float ClosestDistance = 10000000;

            foreach (Zombie zombie in CharacterManager.ZombieList)
            {
                Microsoft.Xna.Framework.Vector2 Distance = (zombie.Position - Position);

                if (Distance.Length() < ClosestDistance)
                {
                    ClosestDistance = Distance.Length();
                    ClosestObject = zombie;
                }
            }

            // Only the single nearest zombie is tried: if it is out of reach or not Idle, a
            // farther Idle zombie in reach is not considered.
            if (ClosestObject != null && ClosestDistance < KickDistance && ClosestObject.State == GameEntityState.Idle)
            {
                if (TutorialManager.TutorialStage is Carrion.TutorialStages.TutorialOpening)
                {
                    //During the tutorial, we only want to allow reanimation when the zombie has been infected (used for tutorial)
                    if (CharacterManager.VisitorList.Count > 0)
                    {
                        // In the opening tutorial, only the first visitor's ZombieFriend may be
                        // reanimated; with no visitors the tutorial adds no restriction.
                        if (ClosestObject != CharacterManager.VisitorList[0].ZombieFriend)
                        {
                            return false;
                        }
                    }
                }

                ClosestObject.State = GameEntityState.Reanimating;

                EVDATIXAudioSystem.PlaySound("Reanim1", 0.8f);
                BlendTo3DAnim("Reanimate", false, 200);

                // Counts successful reanimations across the whole game in CharacterManager.
                CharacterManager.ZombiesReanimated += 1;
                return true;
            }
            return false;
        }

        public override void Update(GameTime time)
        {
            // After game over nothing runs, base.Update included.
            if (CharacterManager.bGameOver){ return;}
            if (Facing == Facing.Right)
            {
                // Running yaw is 80 or 280; Idle then uses 50 or 310, each turned 30 degrees
                // further, and both pairs mirror about 180.
                YRotationFor3D = 80;
            }
            else if (Facing == Facing.Left)
            {
                YRotationFor3D = 280;
            }

            if (ModelInstance.PlayingAnim("Idle"))
            {
                if (Facing == Facing.Right)
                {
                    YRotationFor3D = 50;
                }
                else if (Facing == Facing.Left)
                {
                    YRotationFor3D = 310;
                }
            }

            // model y,z
            if (TutorialManager.TutorialStage != null)
            {
                // In these four opening tutorial states, and outside tutorials while FadeOut is
                // visible with NarrationLevel at 2 or more, the model is turned to -90 and set
                // back 50 on Z. In other tutorial states Z3DOffset keeps whatever value it last
                // had.
                if (TutorialManager.TutorialStage is Carrion.TutorialStages.TutorialOpening)
                {
                    if ((TutorialManager.TutorialStage as Carrion.TutorialStages.TutorialOpening).TutState == Carrion.TutorialStages.TutorialOpeningStates.HerbertWorking
                        || (TutorialManager.TutorialStage as Carrion.TutorialStages.TutorialOpening).TutState == Carrion.TutorialStages.TutorialOpeningStates.SomeoneAtDoor
                        || (TutorialManager.TutorialStage as Carrion.TutorialStages.TutorialOpening).TutState == Carrion.TutorialStages.TutorialOpeningStates.SomeoneAtDoor2
                        || (TutorialManager.TutorialStage as Carrion.TutorialStages.TutorialOpening).TutState == Carrion.TutorialStages.TutorialOpeningStates.Deadies)
                    {
                        YRotationFor3D = -90;
                        Z3DOffset = -50;
                    }
                }
            }
            else if (FadeOut.Alpha > 0 && !CharacterManager.bGameOver && Globals.NarrationLevel >= 2)
            {
                YRotationFor3D = -90;
                Z3DOffset = -50;
            }
            else
            {
                Z3DOffset = 0;
            }

            // Milliseconds is only the millisecond part of ElapsedGameTime, so a frame of a second
            // or longer subtracts less than its full length.
            KickTimeout -= time.ElapsedGameTime.Milliseconds;
            Collision.DrawDebug = false;
            base.Update(time);
            // HitBottom is read after base.Update; landing only blends to Land when the model was
            // showing JumpDown.
            if (Collision.HitBottom)
            {
                if(ModelInstance.Anim == "JumpDown" || ModelInstance.BlendAnim == "JumpDown")
                {
                    BlendTo3DAnim("Land", false, 200);
                }
            }

            // Y flips the nearest switch; its result is ignored, and it is blocked while bitten.
            if (ControlSystemManager.Get().Systems[0].Pressed(ControlSystemButtons.Y) && TutorialManager.AllowPlayerControl() && !BeingBitten)
            {
                SwitchNearestSwitch(); // searches for closest switch within radius of player
            }

            if (ControlSystemManager.Get().Systems[0].Pressed(ControlSystemButtons.B) && TutorialManager.AllowPlayerControl())
            {
                // Stale bite: if the biter has left the Biting state or is more than 100 units
                // away, this press only frees the player and returns the zombie to Lunging with a
                // 5000 BiteDelay.
                if (BeingBittenBy != null)
                {
                    Vector2 Distance = BeingBittenBy.Position - Position;

                    if (BeingBittenBy.State != GameEntityState.Biting || Distance.Length() > 100)
                    {
                        BeingBittenBy.State = GameEntityState.Lunging;
                        BeingBittenBy.BiteDelay = 5000;
                        BeingBittenBy.BlendTo3DAnim("Walk", true, 300);
                        BeingBittenBy.BiteVictim = null;
                        BeingBittenBy = null;
                        BeingBitten = false;
                    }
                }

                if (BeingBitten)
                {
                    // Button mashing: each B press during a bite counts, and the fifth breaks
                    // free.
                    EscapeBitePresses += 1;
                    if (EscapeBitePresses > MinEscapeBitePresses)
                    {
                        //Player kicks away zombie and escapes
                        BeingBitten = false;
                        // The kick goes away from the biter: a zombie left of the player makes the
                        // player face left and sends the zombie left, otherwise both go right.
                        if (BeingBittenBy.Position.X < Position.X)
                        {
                            //kick left
                            Facing = Facing.Left;
                            BlendTo3DAnim("Kick", false, 20);
                            EVDATIXAudioSystem.Play3DSound(this, "Kicked", 0.9f);
                            EVDATIXAudioSystem.Play3DSound(this, "Kick1", -0.1f);

                            // Outside tutorials there is a one in ten chance of failure narration
                            // per escape.
                            if (TutorialManager.TutorialStage == null && random.Next(10) == 0)
                            {
                                EVDATIXAudioSystem.PlayNarrationLowPri("ingame_failed", 2f, "ingame_");
                            }
                            BeingBittenBy.PhysicsBody.LinearVelocity = new Vector2(-Globals.KickVelocity.X, Globals.KickVelocity.Y);
                            // Lifted by one unit along with the kick velocity.
                            BeingBittenBy.Position = new Vector2(BeingBittenBy.Position.X, BeingBittenBy.Position.Y - 1);
                            BeingBittenBy.Facing = Facing.Left;
                            BeingBittenBy.State = GameEntityState.Lunging;
                            BeingBittenBy.BiteDelay = 5000;
                            BeingBittenBy.BlendTo3DAnim("Walk", true, 300);
                            BeingBittenBy.BiteVictim = null;
                        }
                        else
                        {
                            //kick right
                            Facing = Facing.Right;
                            BlendTo3DAnim("Kick", false, 20);

                            EVDATIXAudioSystem.Play3DSound(this, "Kicked", 0.9f);
                            EVDATIXAudioSystem.Play3DSound(this, "Kick1", -0.1f);

                            if (TutorialManager.TutorialStage == null && random.Next(10) == 0)
                            {
                                EVDATIXAudioSystem.PlayNarrationLowPri("ingame_failed", 2f, "ingame_");
                            }

                            BeingBittenBy.PhysicsBody.LinearVelocity = new Vector2(Globals.KickVelocity.X, Globals.KickVelocity.Y);
                            BeingBittenBy.Position = new Vector2(BeingBittenBy.Position.X, BeingBittenBy.Position.Y - 1);
                            BeingBittenBy.Facing = Facing.Right;
                            BeingBittenBy.State = GameEntityState.Lunging;
                            BeingBittenBy.BiteDelay = 5000;
                            BeingBittenBy.BlendTo3DAnim("Walk", true, 300);
                            BeingBittenBy.BiteVictim = null;
                        }
                        // Shared tail for both directions: marks the zombie as long off the
                        // ground, resets its bite state and clears the link and press count.
                        BeingBittenBy.Collision.SinceHitBottom = 10000;
                        BeingBittenBy.BiteDelay = 5000;
                        BeingBittenBy.BlendTo3DAnim("Walk", true, 300);
                        BeingBittenBy.State = GameEntityState.Lunging;
                        BeingBittenBy.BiteVictim = null;
                        BeingBittenBy = null;
                        EscapeBitePresses = 0;
                    }
                }
                else if (!KickClosestObject())
                {
                    ReanimateClosestZombie();
                }
            }

            if (bOnLift)
            {
                // Lift riding counts as standing on ground every frame.
                Collision.SinceHitBottom = 0;
            }

            // Grounded window: within 16 of ground contact, the same test used for switches and
            // jumping; landing ends gliding.
            if (Collision.SinceHitBottom < 16)
            {                
                if (State == GameEntityState.Gliding)
                {
                    State = GameEntityState.Idle;
                }
                
                // Holding Right while facing left only turns the player this frame, and running
                // starts on a later frame while it stays held. The Turn and Reanimate animations
                // and an active bite all block it.
                if (ControlSystemManager.Get().Systems[0].Held(ControlSystemButtons.Right) && !ModelInstance.PlayingAnim("Turn")
                    && !ModelInstance.PlayingAnim("Reanimate") && TutorialManager.AllowPlayerControl() && BeingBittenBy == null)
                {
                    if (Facing == Facing.Right)
                    {
                        SmartCamera.Cam.ZoomTo(time, 68f, 5f);
                        // The left branch passes the same two values negated.
                        MoveAlongGround(60f, 350f); //moves with speed x along slope of surface

                        if (!ModelInstance.PlayingAnim("Run"))
                        {
                            BlendTo3DAnim("Run", true, 350);
                        }
                    }
                    else
                    {
                        SmartCamera.Cam.ZoomTo(time, 68f, 5f);
                        Facing = Facing.Right;
                    }
                    
                }
                else if (ControlSystemManager.Get().Systems[0].Held(ControlSystemButtons.Left) && !ModelInstance.PlayingAnim("Turn") 
                    && !ModelInstance.PlayingAnim("Reanimate") && TutorialManager.AllowPlayerControl() && BeingBittenBy == null)
                {
                    if (Facing == Facing.Left)
                    {
                        // speed up camera
                        SmartCamera.Cam.ZoomTo(time, 68f, 5f);
                        MoveAlongGround(-60f, -350f); //moves with speed x along slope of surface
                        
                        if (!ModelInstance.PlayingAnim("Run"))
                        {
                            BlendTo3DAnim("Run", true, 300);
                        }
                    }
                    else
                    {
                        // speed up camera
                        SmartCamera.Cam.ZoomTo(time, 68f, 5f);
                        Facing = Facing.Left;       
                    }
                }
                else if (!ControlSystemManager.Get().Systems[0].Held(ControlSystemButtons.Left) && !ControlSystemManager.Get().Systems[0].Held(ControlSystemButtons.Right) && TutorialManager.AllowPlayerControl() && BeingBittenBy == null)
                {
                    // With no direction held the requested run speed is cleared. Idle only starts
                    // when SinceHitBottom is exactly zero and no transition animation is playing,
                    // and the camera then zooms to 30.
                    LastAskedRunVelocity = 0f;
                    //Play Idle anim and don't play if playing transition anims from LabLook or Land
                    if (!(ModelInstance.PlayingAnim("Land") || ModelInstance.PlayingAnim("JumpDown") || ModelInstance.PlayingAnim("Kick") ||
                        ModelInstance.PlayingAnim("Turn") || ModelInstance.PlayingAnim("GetBit")) && Collision.SinceHitBottom == 0 && !ModelInstance.PlayingAnim("LabIdle")
                        && !ModelInstance.PlayingAnim("LabLook") && !ModelInstance.PlayingAnim("Reanimate"))
                    {
                        BlendTo3DAnim("Idle", true, 400);
                        // regular zoom when idle
                        SmartCamera.Cam.ZoomTo(time, 30f, 6.5f);
                    }
                }
            }
            else
            {


                // In the air, steering reads the keyboard arrow keys directly rather than the
                // control system, and a key is ignored while the wall on that side is touching.
                KeyboardState KeyState = Keyboard.GetState();
                if (KeyState.IsKeyDown(Keys.Right) && !Collision.HitRight && BeingBittenBy == null && TutorialManager.AllowPlayerControl())
                {
                    Move(130f, 130f);
                    Facing = Facing.Right;
                }

                KeyboardState KeyState2 = Keyboard.GetState();
                if (KeyState2.IsKeyDown(Keys.Left) && !Collision.HitLeft && BeingBittenBy == null && TutorialManager.AllowPlayerControl())
                {
                    Move(-130f, -130f);
                    Facing = Facing.Left;
                }
                
            }
            // Jump
            if (Collision.SinceHitBottom < 16 && BeingBittenBy == null && ControlSystemManager.Get().Systems[0].Pressed(ControlSystemButtons.A) && TutorialManager.AllowPlayerControl())
            {
                // Takeoff needs the grounded window and a fresh A press; it gives an initial
                // thrust and a full JumpTime budget, and AttachToFloor is released.
                State = GameEntityState.Mid_Air;
                AddVerticalThrust(-150f, -600f);
                JumpTime = JumpMaxTime;
                BlendTo3DAnim("JumpUp", true, 200);
                AttachToFloor = false;
                
            }

            // Holding A while Mid_Air adds thrust each frame until JumpTime runs out. At a steady
            // 16 ms per frame that is 16 frames, since 250 minus 15 times 16 is still 10.
            if (JumpTime > 0 && (ControlSystemManager.Get().Systems[0].Held(ControlSystemButtons.A)) && State == GameEntityState.Mid_Air && TutorialManager.AllowPlayerControl() && BeingBittenBy == null)
            {
                AddVerticalThrust(-450f, -5000f);
                BlendTo3DAnim("JumpUp", true, 200);
                JumpTime -= time.ElapsedGameTime.Milliseconds;
            }
            else if (!Keyboard.GetState().IsKeyDown(Keys.LeftControl) && State == GameEntityState.Mid_Air && TutorialManager.AllowPlayerControl() )
            {
                // When the held-jump branch fails, a Mid_Air player becomes Gliding unless
                // LeftControl is down, and the grounded check turns Gliding back to Idle.
                State = GameEntityState.Gliding;
            }

            // Jump thrust is negative Y, so a positive Y velocity means falling; JumpDown is what
            // lets the HitBottom check blend into Land.
            if (State == GameEntityState.Gliding && Velocity.Y > 0)
            {
                BlendTo3DAnim("JumpDown", true, 400);
            }
            
            // The body is kept upright every frame, whatever torque the physics applied.
            ForceEntityAngle();
            PhysicsBody.Rotation = Calculator.DegreesToRadians(0);

            if (BeingBitten)
            {
                // A one in 400 chance per frame of attack narration outside tutorials, after which
                // the low-priority narration timeout is restarted for 10 seconds.
                if (TutorialManager.TutorialStage == null && rand.Next(400) == 1)
                {
                    EVDATIXAudioSystem.PlayNarrationLowPri("ingame_zomattack", 2f, "ingame_");
                    EVDATIXAudioSystem.LowPriorityNarrationTimeout.SetSecondsToExpire(10); //wait 10 seconds befoer next one
                    EVDATIXAudioSystem.LowPriorityNarrationTimeout.Start();

                }
                TutorialManager.SetupZombieBitingTutorial(BeingBittenBy);

                if (!ModelInstance.PlayingAnim("GetBit"))
                {
                    BlendTo3DAnim("GetBit", true, 500);
                }
                // During a bite only horizontal velocity is zeroed, so the player still falls but
                // cannot slide.
                PhysicsBody.LinearVelocity = new Vector2(0, PhysicsBody.LinearVelocity.Y);
            }

            // Within 6 of ground contact all spin is cleared as well.
            if (Collision.SinceHitBottom < 6)
            {
                PhysicsBody.ClearTorque();
                PhysicsBody.AngularVelocity = 0;
            }
        }
    }
}
