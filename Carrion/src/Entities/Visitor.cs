using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RallaNo;
using RallaNo.GameWorld;
using RallaNo.Physics.Enums;
using RallaNo.MapEngine;

namespace Carrion.Entities
{
    /// <summary>
    /// A caller at one of the doors. Walks from SpawnLocation to DoorLocation, knocks, then waits
    /// behind the closed door until Herbert comes near; then asks for a zombie friend and waits
    /// with the door open. Fooled by the friend (Zombie sets ReanimateZombie) it walks back and is
    /// removed; out of patience it fetches the police and flees the same way. Copper derives from
    /// it and runs its own flow after the shared part of Update.
    /// </summary>
    public class Visitor : CartoonPhysicsEntity, ITrackableIconObject
    {
        /// <summary>
        /// The tutorial's names: Dead = answered (door open, waiting for the friend);
        /// WatchingZombie = fooled by the friend, leaving content.
        /// </summary>
        public enum States
        {
            Dead = VisitorState.RequestingFriendSuccess,
            WatchingZombie = VisitorState.ReanimateZombie
        }

        const float KnockTime = 3f;
        const float FriendWaitMax = 120f;
        const float AnswerDistance = 150f;
        const float WalkSpeed = 100f;
        const float RunSpeed = 200f;

        public static Texture2D VisitorHappy;

        public int nProfile;
        public Zombie ZombieFriend;
        public Zombie EatenBy;

        //SCRIPT PARAMS
        public ScriptPosition SpawnLocation;
        public ScriptPosition DoorLocation;

        /// <summary>
        /// Seconds left knocking and waiting behind the closed door before fetching the police.
        /// </summary>
        public float WaitForAnswerTimeout = 120f;

        float KnockTimeLeft = KnockTime;
        float FriendTimeLeft;
        int StateBeforeBite;

        /// <summary>
        /// Tenths of a second left waiting for the friend; ten times this is scored when fooled.
        /// </summary>
        public int WaitingForFriendScore
        {
            get { return (int)(FriendTimeLeft * 10f); }
        }

        public Visitor(int profileIndex)
        {
            // -1 is a Copper, which sets up its own model and icon.
            nProfile = profileIndex;
            if (nProfile == -1)
                return;

            Set3DModel(this, CharacterManager.VisitorProfiles[nProfile].AliveModel);
            Iconatron.TrackObject(AssetManager.Get().GetTexture(CharacterManager.VisitorProfiles[nProfile].Icon), this);

            if (VisitorHappy == null)
                VisitorHappy = AssetManager.Get().GetTexture("visitoricons/happy");

            ModelInstance.bFlipNormalZ = true;
            Play3DAnim("Walk", true);
            State = (int)VisitorStates.Arriving;
        }

        public override void Initialise()
        {
            Width = 40;
            Height = 88;
            Mass = 200;

            base.Initialise();

            Collision.SinceHitBottom = 10000;
            SetToCollisionCategory(CollisionCategories.Visitor);
            DisallowCollisionWithCategory(CollisionCategories.Player);
        }

        public Vector3 GetTrackedPosition()
        {
            Vector3 pos = ModelInstance.Position;
            pos.Y -= (90);
            return pos;
        }

        public override void Update(GameTime time)
        {
            if (CharacterManager.bGameOver)
                return;

            CurrentLayer = CharacterManager.Player.CurrentLayer;

            if (Facing == Facing.Right)
                YRotationFor3D = 80;
            else
                YRotationFor3D = 280;

            Collision.DrawDebug = false;
            base.Update(time);

            if (this is Copper || CharacterManager.bDebugStopAllVisitors)
                return;

            ForceEntityAngle();

            float Seconds = (float)time.ElapsedGameTime.TotalSeconds;

            // Held while the zombie keeps biting; a dropped bite resumes what the visitor was doing.
            if (State == VisitorState.BeingEaten)
            {
                if (EatenBy != null && EatenBy.BiteVictim == this)
                {
                    BlendTo3DAnim("GetBit", true, 100);
                    PhysicsBody.LinearVelocity = new Vector2(0, PhysicsBody.LinearVelocity.Y);
                    return;
                }
                State = StateBeforeBite;
            }
            StateBeforeBite = State;

            if (State == (int)VisitorStates.Arriving)
            {
                if (WalkTo(DoorLocation.x, WalkSpeed, "Walk"))
                {
                    State = VisitorState.BehindClosedDoor;
                    BlendTo3DAnim("Knock", true, 200);
                }
            }
            else if (State == VisitorState.BehindClosedDoor || State == VisitorState.RequestingFriend2)
            {
                PhysicsBody.LinearVelocity = new Vector2(0, PhysicsBody.LinearVelocity.Y);
                WaitForAnswerTimeout -= Seconds;
                KnockTimeLeft -= Seconds;

                if (State == VisitorState.BehindClosedDoor && KnockTimeLeft <= 0)
                {
                    State = VisitorState.RequestingFriend2;
                    BlendTo3DAnim("Idle", true, 200);
                }

                if ((CharacterManager.Player.Position - Position).Length() < AnswerDistance)
                    AskForFriend();
                else if (WaitForAnswerTimeout <= 0)
                    FetchPolice();
            }
            else if (State == VisitorState.RequestingFriendSuccess)
            {
                PhysicsBody.LinearVelocity = new Vector2(0, PhysicsBody.LinearVelocity.Y);

                // The opening tutorial keeps its visitor waiting.
                if (!(TutorialManager.TutorialStage is Carrion.TutorialStages.TutorialOpening))
                    FriendTimeLeft -= Seconds;

                if (FriendTimeLeft <= 0)
                    FetchPolice();
            }
            else if (State == VisitorState.ReanimateZombie)
            {
                if (WalkTo(SpawnLocation.x, WalkSpeed, "Walk"))
                    CharacterManager.RemoveVisitor(this);
            }
            else if (State == VisitorState.Fleeing)
            {
                if (WalkTo(SpawnLocation.x, RunSpeed, "Run"))
                    CharacterManager.RemoveVisitor(this);
            }
        }

        /// <summary>
        /// Walks toward x while on the ground; true once within 16 units.
        /// </summary>
        bool WalkTo(float x, float Speed, string Anim)
        {
            if (Math.Abs(x - Position.X) <= 16)
                return true;

            if (Collision.SinceHitBottom < 16)
            {
                if (x > Position.X)
                    Facing = Facing.Right;
                else
                    Facing = Facing.Left;

                BlendTo3DAnim(Anim, true, 200);
                if (Facing == Facing.Right)
                    MoveAlongGround(Speed, Speed);
                else
                    MoveAlongGround(-Speed, -Speed);
            }
            return false;
        }

        /// <summary>
        /// The door is answered: ask for the zombie friend (the newest zombie if there is one) and
        /// show its icon.
        /// </summary>
        void AskForFriend()
        {
            ZombieFriend = CharacterManager.NextZombieFriend;
            CharacterManager.NextZombieFriend = null;
            if (ZombieFriend == null)
                ZombieFriend = CharacterManager.GetRandomZombie();

            Iconatron.SetIcon(ZombieFriend.AskIcon, this);
            Iconatron.EnsureShowForMilliseconds(5000, this);

            FriendTimeLeft = FriendWaitMax;
            State = VisitorState.RequestingFriendSuccess;
            BlendTo3DAnim("Idle", true, 200);
        }

        void FetchPolice()
        {
            State = VisitorState.Fleeing;
            TutorialManager.SetupVisitorLeftTutorial(this);
            CharacterManager.SpawnCopper();
        }
    }
}
