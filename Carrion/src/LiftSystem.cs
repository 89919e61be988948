/*
 * Runs one chain of lifts along an ordered list of waypoints, with one lift resting on each
 * waypoint. MoveUp and MoveDown shift every idle lift one waypoint toward the higher or lower
 * index, drop the lift that runs off the end, and arm a 2000 ms timer. Update then spawns the
 * replacement at the opposite end and swaps the audio as lifts stop. It also forces lifts onto
 * their targets after 4300 ms of movement, and adopts NextLiftSystemState only once no lift is
 * moving. LiftList is kept in waypoint order, with index 0 holding waypoint 0.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using RallaNo.MapEngine;
using RallaNo.GameWorld;
using RallaNo;
using Carrion.Entities;

namespace Carrion
{
    /// <summary>
    /// Stored as ints in each Lift's State. Off is 0, so it is also the default value of an unset
    /// field such as LiftSystemState.
    /// </summary>
    public enum LiftSystemState
    {
        Up = 1,
        Off = 0,
        Down = 2,
        Invalid = 3,
    }

    ///<summary>
    ///This class controls how the lifts work.
    ///</summary>
    public class LiftSystem
    {
        public List<Vector2> Waypoints = new List<Vector2>();
        public List<Lift> LiftList = new List<Lift>();
        public LiftSystemState LastLiftSystemState = LiftSystemState.Down;
        public float UpSpeed = 100;
        public float DownSpeed = 100;
        public LiftSystemState LiftSystemState;
        public LiftSystemState NextLiftSystemState;
        /// <summary>
        /// Milliseconds accumulated since the last MoveUp or MoveDown while some lift was still
        /// moving.
        /// </summary>
        float TimeMoving = 0;
        public float CreateTopIn;
        public float CreateBottomIn;
        /// <summary>
        /// Set by MoveDown and MoveUp respectively, and cleared once the pending lift has been
        /// spawned.
        /// </summary>
        bool CreatingTop;
        bool CreatingBottom;
        /// <summary>
        /// Decreased by elapsed milliseconds in every Update and not floored at zero.
        /// </summary>
        public float Timeout = 0;
        public MapLayer layer = null;
        public string system;

        public LiftSystem(string system)
        {
            this.system = system;
        }

        ///<summary>
        ///Returns true if lift is in bottom position.
        ///</summary>
        public bool IsLast(Lift lift)
        {
            // Because list order follows waypoint order, the last entry is the lift at the highest
            // waypoint index; an empty list gives false.
            if (LiftList.Count == 0) return false;
            
            if ((lift == LiftList[LiftList.Count - 1])) return true;
            return false;
        }

        ///<summary>
        ///Returns true if lift is in top position.
        ///</summary>
        public bool IsFirst(Lift lift)
        {
            // Index 0 is the lift at waypoint 0; an empty list gives false.
            if (LiftList.Count == 0) return false;
            
            if ((lift == LiftList[0])) return true;
            return false;
        }

        ///<summary>
        ///Updates the lift.
        ///</summary>
        public void Update(GameTime time)
        {
            // When the previous state equals the requested one, it is replaced so the two differ:
            // Off becomes Down, while Up and Down become Off.
            if (LastLiftSystemState == NextLiftSystemState)
            {
                if (NextLiftSystemState == LiftSystemState.Off) LastLiftSystemState = LiftSystemState.Down;
                if (NextLiftSystemState == LiftSystemState.Up) LastLiftSystemState = LiftSystemState.Off;
                if (NextLiftSystemState == LiftSystemState.Down) LastLiftSystemState = LiftSystemState.Off;
            }

                Timeout -= time.ElapsedGameTime.Milliseconds;

            #region Top

            if (CreatingTop)
            {
                CreateTopIn -= time.ElapsedGameTime.Milliseconds;
                // Once CreateTopIn has counted down after a MoveDown, an idle lift is spawned at
                // the highest waypoint. It is appended so that list order still matches waypoint
                // order.
                if (CreateTopIn <= 0)
                {
                    Lift lift = new Lift();
                    lift.LiftSystem = this;
                    lift.Position = this.Waypoints[Waypoints.Count - 1];
                    lift.CurrentLayer = layer;
                    lift.State = (int)(LiftSystemState.Off);
                    GameWorld.Get().AddEntity(lift);
                    lift.TargetPos = this.Waypoints[Waypoints.Count - 1];
                    lift.CurrentWaypoint = Waypoints.Count - 1;
                    lift.TargetWaypoint = Waypoints.Count - 1;
                    LiftList.Add(lift);
                    
                    CreatingTop = false;
                }
            }

            #endregion

            #region Bottom

            if (CreatingBottom)
            {
                CreateBottomIn -= time.ElapsedGameTime.Milliseconds;
                // Mirrors the top spawn for MoveUp: the new lift goes to waypoint 0 and is
                // inserted at the front of the list.
                if (CreateBottomIn <= 0)
                {

                    Lift lift = new Lift();
                    lift.LiftSystem = this;
                    lift.Position = this.Waypoints[0];
                    lift.CurrentLayer = layer;
                    lift.State = (int)(LiftSystemState.Off);
                    GameWorld.Get().AddEntity(lift);
                    lift.TargetPos = this.Waypoints[0];
                    lift.CurrentWaypoint = 0;
                    lift.TargetWaypoint = 0;             
                    LiftList.Insert(0,lift);

                    CreatingBottom = false;
                }
            }

            #endregion

            bool bOK = true;

            // A pending state change is taken only when every lift is Off; with no change
            // requested, bOK stays true.
            if (NextLiftSystemState != this.LiftSystemState)
            {
                foreach (Lift lift in LiftList)
                {
                    if (lift.State != (int)LiftSystemState.Off) bOK = false;
                }
            }

            bool bMoving = false;

            // Any lift that is not Off marks the system as moving. An Off lift whose LastState
            // still differs from State gets its loop sound replaced by the end sound.
            foreach (Lift lift in LiftList)
            {
                if(lift.State!=(int)LiftSystemState.Off)
                {
                    bMoving = true;
                }
                else
                {
                    if (lift.LastState != lift.State)
                    {
                        EVDATIXAudioSystem.Stop3DSound(lift, "elevator1");
                        EVDATIXAudioSystem.Play3DSound(lift, "liftend", -0.2f);
                    }
                }
            }

            if (bMoving)
            {
                TimeMoving += time.ElapsedGameTime.Milliseconds;
                // After more than 4300 ms of accumulated movement, every lift is snapped to its
                // target and set Off. The state change below can then happen on the next frame,
                // because bOK was already computed.
                if (TimeMoving > 4300)
                {
                    foreach (Lift lift in LiftList)
                    {
                        lift.Position = lift.TargetPos;
                        lift.State = (int)LiftSystemState.Off;
                    }
                }
            }

            if (bOK)
            {
                this.LiftSystemState = NextLiftSystemState;
            }


            return;
        }

        ///<summary>
        ///Sets up lift.
        ///</summary>
        public void SetupLifts()
        {
            // Creates one idle lift per waypoint, in order, so LiftList.Count equals
            // Waypoints.Count, which MoveUp and MoveDown require.
            int nIndex = 0;
            foreach (Vector2 v in Waypoints)
            {
                Lift lift = new Lift();
                lift.LiftSystem = this;
                lift.CurrentLayer = layer;
                lift.Position = v;
                lift.State = (int)LiftSystemState.Off;
                GameWorld.Get().AddEntity(lift);
                lift.TargetPos = lift.Position;
                lift.CurrentWaypoint = nIndex;
                lift.TargetWaypoint = nIndex;
                lift.UpdateDepth();
                LiftList.Add(lift);
                nIndex++;
            }
        }

        ///<summary>
        ///Tells the lift to move up.
        ///</summary>
        public bool MoveUp()
        {
            List<Lift> deleteLifts = new List<Lift>();

            // During the 2000 ms before a replacement appears the list is one lift short, so the
            // move is refused.
            if (LiftList.Count != Waypoints.Count)
            {
                return false;
            }

            foreach (Lift lift in LiftList)
            {
                if (lift.State != (int)LiftSystemState.Off) 
                    return false;
            }
                TimeMoving = 0;
            foreach (Lift lift in LiftList)
            {
                EVDATIXAudioSystem.Play3DSound(lift, "elevator1", -0.2f);
                // With three waypoints, lifts at 0, 1 and 2 target 1, 2 and 3; the third lift
                // exceeds the range and is removed, and the others move Up.
                lift.TargetWaypoint++;

                if (lift.TargetWaypoint >= this.Waypoints.Count)
                {
                    deleteLifts.Add(lift);
                    continue;
                }

                lift.State = (int)LiftSystemState.Up;
                lift.TargetPos = this.Waypoints[lift.TargetWaypoint];    
            }

            // Removal happens after the loop because LiftList cannot change while it is being
            // enumerated.
            foreach (Lift lift in deleteLifts)
            {
                LiftList.Remove(lift);
                GameWorld.Get().MarkEntityForDestruction(lift);
            }

            // Update restores the count by spawning a lift at waypoint 0 after 2000 ms.
            CreatingBottom = true;
            CreateBottomIn = 2000f;

            return true;
        }

        ///<summary>
        ///Tells the lift to move down.
        ///</summary>
        public bool MoveDown()
        {
            if (LiftList.Count != Waypoints.Count)
            {
                return false;
            }
            List<Lift> deleteLifts = new List<Lift>();

            foreach (Lift lift in LiftList)
            {
                if (lift.State != (int)LiftSystemState.Off) return false;
            }

                TimeMoving = 0;

            float dist = LiftList[0].DistFromCentreOfScreen();
            float extra = dist / 7000;
            extra /= 2;
            extra = 1 - extra;
            extra /= 3;


            foreach (Lift lift in LiftList)
            {
                EVDATIXAudioSystem.Play3DSound(lift, "elevator1", -0.2f);
                // Mirrors MoveUp: the lift at waypoint 0 targets -1 and is removed from the world
                // immediately rather than marked for destruction.
                lift.TargetWaypoint--;

                if (lift.TargetWaypoint < 0)
                {
                    deleteLifts.Add(lift);
                    continue;
                }

                lift.State = (int)LiftSystemState.Down;
                lift.TargetPos = this.Waypoints[lift.TargetWaypoint];
            }

            foreach (Lift lift in deleteLifts)
            {
                LiftList.Remove(lift);
                GameWorld.Get().RemoveEntity(lift);
            }

            // Update spawns the replacement at the highest waypoint after 2000 ms.
            CreatingTop = true;
            CreateTopIn = 2000f;

            return true;
        }
    }
}
