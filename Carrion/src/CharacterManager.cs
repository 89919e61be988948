/*
 * Keeps the shared static lists of visitors, zombies and coppers, spawns and removes them, and
 * drives the in-game narration warnings. Update is the per-frame entry: it runs the warning
 * checks, tries to spawn a visitor through SpawnVisitor and counts enabled animators. Each visitor
 * and zombie owns one slot of VisitorProfiles by index: SetupStartZombies and SpawnVisitorAlways
 * mark a slot unavailable, RemoveVisitor frees it, and ZombifyVisitor hands the same slot to the
 * new zombie. Init fills VisitorProfiles, so it must run before any spawn, and Reset also needs
 * Player to be set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using RallaNo;
using RallaNo.GameWorld;
using RallaNo.MapEngine;
using Carrion.Entities;

namespace Carrion
{
    public class CharacterManager
    {

        /// <summary>
        /// Each warning timer, while running, mutes its warning check so the same narration can't
        /// repeat until it expires (15 s for impatience, 30 s for a close zombie).
        /// </summary>
        private static Timer ZombieCloseWarningTimer = new Timer();
        private static Timer VisitorBoredWarningTimer = new Timer();

        public static bool bGameOver = false;
        /// <summary>
        /// Recomputed by each Update as the number of enabled animators plus one for the player.
        /// </summary>
        public static int nAnimatedDrawn = 0;

        /// <summary>
        /// Matches the length of VisitorProfiles, and is used as the exclusive bound of rand.Next
        /// when picking a profile index, giving 0 to 9.
        /// </summary>
        public const int MaxZombies = 10;
        /// <summary>
        /// Both caps start at 1, grow as nVisitorTally crosses VisitorCountIncreaseLevels, and are
        /// clamped by Init to 5 visitors and 4 coppers.
        /// </summary>
        public static int MaxVisitorsAtOnce = 1;
        public static int MaxCoppersAtOnce = 1;
        public static bool bDebugStopAllVisitors = false;

        public static PlayerEntity Player;

        public static List<Visitor> VisitorList = new List<Visitor>();
        public static List<Zombie> ZombieList = new List<Zombie>();
        public static List<Copper> CopperList = new List<Copper>();

        /// <summary>
        /// Tally before the latest spawn; with nVisitorTally it marks the range checked for crossed
        /// thresholds.
        /// </summary>
        public static int nVisitorTallyLast = 0;

        public static int CoppersAvoided = 0;
        public static int VisitorsFooled = 0;
        public static int ZombiesReanimated = 0;

        /// <summary>
        /// Tally thresholds (3, 6, 12, 16, 20) at which both spawn caps rise by one.
        /// </summary>
        private static List<int> VisitorCountIncreaseLevels = new List<int>();

        private static Random rand = new Random();

        /// <summary>
        /// Counts visitors spawned (+1 each) and zombified (+2 each); values 0 to 3 select the
        /// fixed entry points in SpawnVisitorAlways.
        /// </summary>
        public static int nVisitorTally = 0;

        /// <summary>
        /// The two most recent results of GetRandomZombie, newest first, used to avoid repeats.
        /// </summary>
        public static Zombie LastZombieRequested1 = null;
        public static Zombie LastZombieRequested2 = null;

        public static Zombie NextZombieFriend = null;

        public static VisitorProfile[] VisitorProfiles = new VisitorProfile[10];

        /// <summary>
        /// Calls Init before resetting the caps to 1, so Init's clamp is overridden here; Player
        /// must be non-null because its score is cleared.
        /// </summary>
        public static void Reset()
        {
            Init();

            MaxVisitorsAtOnce = 1;
            MaxCoppersAtOnce = 1;
            ZombiesReanimated = 0;
            VisitorsFooled = 0;
            nVisitorTallyLast = 0;
            nVisitorTally = 0;
            CoppersAvoided = 0;
            Player.Score = 0;

            VisitorList.Clear();
            CopperList.Clear();
            ZombieList.Clear();
        }

        /// <summary>
        /// Restores thresholds and profiles without touching the lists or counters; on its own it
        /// keeps grown caps but limits them to 4 coppers and 5 visitors.
        /// </summary>
        public static void Init()
        {
            bGameOver = false;

            if (MaxCoppersAtOnce > 4)
                MaxCoppersAtOnce = 4;
            if (MaxVisitorsAtOnce > 5)
                MaxVisitorsAtOnce = 5;

            VisitorCountIncreaseLevels.Clear();
            VisitorCountIncreaseLevels.Add(3);
            VisitorCountIncreaseLevels.Add(6);
            VisitorCountIncreaseLevels.Add(12);
            VisitorCountIncreaseLevels.Add(16);
            VisitorCountIncreaseLevels.Add(20);

            VisitorProfiles[0] = new VisitorProfile("models/Visitor_07_Anim", "models/Zombie_07_Anim", "visitoricons/visitor10");
            VisitorProfiles[1] = new VisitorProfile("models/Visitor_08_Anim", "models/Zombie_08_Anim", "visitoricons/visitor8");
            VisitorProfiles[2] = new VisitorProfile("models/Visitor_09_Anim", "models/Zombie_09_Anim", "visitoricons/visitor11");
            VisitorProfiles[3] = new VisitorProfile("models/Visitor_03_Anim", "models/Zombie_03_Anim", "visitoricons/visitor3");
            VisitorProfiles[4] = new VisitorProfile("models/Visitor_01_Anim", "models/Zombie_01_Anim", "visitoricons/visitor1");
            VisitorProfiles[5] = new VisitorProfile("models/Visitor_04_Anim", "models/Zombie_04_Anim", "visitoricons/visitor4" );
            VisitorProfiles[6] = new VisitorProfile("models/Visitor_10_Anim", "models/Zombie_10_Anim", "visitoricons/visitor12");
            VisitorProfiles[7] = new VisitorProfile("models/Visitor_02_Anim", "models/Zombie_02_Anim", "visitoricons/visitor2");
            VisitorProfiles[8] = new VisitorProfile("models/Visitor_06_Anim", "models/Zombie_06_Anim", "visitoricons/visitor6");
            VisitorProfiles[9] = new VisitorProfile("models/Visitor_05_Anim", "models/Zombie_05_Anim", "visitoricons/visitor5");
        }

        /// <summary>
        /// Returns the first visitor, in list order, whose door name contains the decimal text of
        /// nDoor; matching is by substring, not equality.
        /// </summary>
        public static Visitor GetVisitorAtDoor(int nDoor)
        {
            foreach (Visitor v in VisitorList)
            {
                if (v.DoorLocation != null && v.DoorLocation.name.Contains(Convert.ToString(nDoor)))
                    return(v);
            }

            return (null);
        }

        /// <summary>
        /// A door counts as taken if any visitor or copper has it by exact name; zombies are not
        /// checked.
        /// </summary>
        public static bool DoorUsedUp(string doorName)
        {
            foreach (Visitor v in VisitorList)
            {
                if (v.DoorLocation != null && v.DoorLocation.name == doorName)
                    return(true);
            }
            foreach (Copper v in CopperList)
            {
                if (v.DoorLocation != null && v.DoorLocation.name == doorName)
                    return(true);
            }

            return (false);
        }

        /// <summary>
        /// Needs a non-empty ZombieList. With three or more zombies it redraws until the pick
        /// differs from the last two, e.g. zombies A, B, C after picks A then B always yield C;
        /// with one or two zombies repeats are allowed, which keeps the loop from spinning forever.
        /// </summary>
        public static Zombie GetRandomZombie()
        {
            Zombie z = ZombieList[rand.Next(ZombieList.Count)];

            while ((z == LastZombieRequested1 || z == LastZombieRequested2) && ZombieList.Count > 2)
            {
                z = ZombieList[rand.Next(ZombieList.Count)];
            }

            LastZombieRequested2 = LastZombieRequested1;
            LastZombieRequested1 = z;

            return (z);
        }

        /// <summary>
        /// Clears all three lists and places one zombie at each map position whose name contains
        /// "StartZombie", each with a distinct random profile.
        /// </summary>
        public static void SetupStartZombies()
        {
            ZombieList.Clear();
            VisitorList.Clear();
            CopperList.Clear();

            Map map = GameWorld.Get().Map;

            List<ScriptPosition> list = map.GetAllScriptPositionsContainingString("StartZombie");

            int n = 0;

            foreach (ScriptPosition sc in list)
            {
                int rnd = rand.Next(MaxZombies);
                bool skip = false;

                // If no profile is still available, the method returns and any remaining start
                // positions get no zombie.
                foreach (VisitorProfile pro in VisitorProfiles)
                {
                    if (pro.Available)
                        skip = true;
                }
                if (skip == false)
                    return;

                // Rejection sampling: redraw until the index lands on an available profile, which
                // the check above guarantees exists.
                while (VisitorProfiles[rnd].Available == false)
                {
                    rnd = rand.Next(MaxZombies);
                }

                // spawn a zombie at this script position			
                Zombie z = new Zombie(rnd);
                // Claims the profile so no later visitor or zombie is given the same model.
                VisitorProfiles[rnd].Available = false;

                z.CurrentLayer = sc.Layer;
                z.UpdateDepth();
                z.Position = new Vector2(sc.x, sc.y);

                ZombieList.Add(z);
                GameWorld.Get().EntityList.Add(z);

                n++;
            }
        }

        /// <summary>
        /// Every current visitor is set to flee even when the copper cap stops a new copper from
        /// spawning.
        /// </summary>
        public static void SpawnCopper()
        {
            // flee all visitors!
            foreach (Visitor v in VisitorList)
            {
                v.State = VisitorState.Fleeing;
            }

            // The music swaps from "rag" to "copper" only when the first copper arrives;
            // RemoveCopper swaps it back when the last leaves.
            if (CopperList.Count == 0)
            {
                EVDATIXAudioSystem.StopSound("rag");
                EVDATIXAudioSystem.PlaySoundRepeat("copper", 0.4f);
                EVDATIXAudioSystem.Blend("Music", 1.5f);
            }

            if (CopperList.Count >= MaxCoppersAtOnce)
                return;

            Map map = GameWorld.Get().Map;


            List<ScriptPosition> list = map.GetAllScriptPositionsContainingString("VisitorStart");

            // list only unused entrances
            List<ScriptPosition> valid = new List<ScriptPosition>();
            // Reads the first five "VisitorStart" positions, so the map needs at least five. The
            // last character of each name picks its door, e.g. "VisitorStart3" maps to
            // "VisitorDoor3".
            for (int i = 0; i < 5; i++)
            {
                ScriptPosition sc = list[i];

                ScriptPosition door = map.GetScriptPosition("VisitorDoor" + sc.name.Substring(sc.name.Length - 1));

                if (DoorUsedUp(door.name) == false)
                {
                    valid.Add(sc);
                }
            }
            // With every door taken by a visitor or copper, no copper spawns.
            if (valid.Count <= 0)
                return;

            Copper visitor = new Copper();

            ScriptPosition sp = valid[rand.Next(valid.Count)];

            visitor.SpawnLocation = sp;
            visitor.DoorLocation = map.GetScriptPosition("VisitorDoor" + sp.name.Substring(sp.name.Length - 1));

            // The layer comes from the door position, while the position comes from the start
            // point.
            visitor.CurrentLayer = visitor.DoorLocation.Layer;

            // Place me just off-screen on the correct side of the map
            visitor.Position = new Vector2(sp.x, sp.y);

            CopperList.Add(visitor);
           
            // The policeman line is queued only if the low-priority "uh oh" actually started, and
            // then the low-priority timeout is set to 5 s.
            if (EVDATIXAudioSystem.PlayNarrationLowPri("ingame_uhoh", 1f, "ingame_"))
            {
                EVDATIXAudioSystem.QueueNarration("ingame_policeman", 1f);
                EVDATIXAudioSystem.LowPriorityNarrationTimeout.SetSecondsToExpire(5f);
                EVDATIXAudioSystem.LowPriorityNarrationTimeout.Start();
            }

            GameWorld.Get().AddEntity(visitor);
        }

        /// <summary>
        /// Spawns one visitor if caps allow, with no tutorial gate. With nine or more zombies it
        /// spawns a copper instead, and no visitors appear while any copper exists.
        /// </summary>
        public static void SpawnVisitorAlways()
        {
            if (ZombieList.Count >= 9)
            {
                SpawnCopper();
                return;
            }

            if (CopperList.Count > 0) 
                return;

            if (MaxVisitorsAtOnce <= VisitorList.Count)
                return;

            // A hard limit of five visitors, regardless of MaxVisitorsAtOnce.
            if (VisitorList.Count > 4)
                return;

            Map map = GameWorld.Get().Map;


            int rnd = rand.Next(MaxZombies);
            bool skip = false;

            // Returns without spawning when every profile is taken; otherwise the loop below
            // redraws until it finds a free one.
            foreach (VisitorProfile pro in VisitorProfiles)
            {
                if (pro.Available)
                    skip = true;
            }
            if (skip == false)
                return;

            while (VisitorProfiles[rnd].Available == false)
            {
                rnd = rand.Next(MaxZombies);
            }
                
            Visitor visitor = null;
            // The profile is claimed here, before the entry point is chosen.
            VisitorProfiles[rnd].Available = false;

            // The first four spawns (tally 0 to 3) use start points 1 to 4 in order, with no check
            // that the door is free. Because ZombifyVisitor adds 2 to the tally, a value can be
            // stepped over, e.g. 1 to 3 skips the tally-2 case.
            List<ScriptPosition> list = map.GetAllScriptPositionsContainingString("VisitorStart");
            ScriptPosition sp = null;
            // pick a rnd or linear entry point!
            if (nVisitorTally == 0)
            {
                visitor = new Visitor(rnd);
                list = map.GetAllScriptPositionsContainingString("VisitorStart1");
                sp = list[0];

                visitor.SpawnLocation = sp;
                visitor.DoorLocation = map.GetScriptPosition("VisitorDoor" + sp.name.Substring(sp.name.Length - 1));
            }
            else if (nVisitorTally == 1)
            {
                visitor = new Visitor(rnd);
                list = map.GetAllScriptPositionsContainingString("VisitorStart2");
                sp = list[0];

                visitor.SpawnLocation = sp;
                visitor.DoorLocation = map.GetScriptPosition("VisitorDoor" + sp.name.Substring(sp.name.Length - 1));
            }
            else if (nVisitorTally == 2)
            {
                visitor = new Visitor(rnd);

                // The third spawn also starts the switches tutorial on the first lift of lift
                // system "A".
                TutorialManager.SetupSwitchesTutorial(LiftManager.SystemMap["A"].LiftList[0]);

                list = map.GetAllScriptPositionsContainingString("VisitorStart3");
                sp = list[0];
            
                visitor.SpawnLocation = sp;
                visitor.DoorLocation = map.GetScriptPosition("VisitorDoor" + sp.name.Substring(sp.name.Length - 1));
            }
            else if (nVisitorTally == 3)
            {
                visitor = new Visitor(rnd);

                list = map.GetAllScriptPositionsContainingString("VisitorStart4");
                sp = list[0];

                visitor.SpawnLocation = sp;
                visitor.DoorLocation = map.GetScriptPosition("VisitorDoor" + sp.name.Substring(sp.name.Length - 1));
            }
            else
            {
                // list only unused entrances
                List<ScriptPosition> valid = new List<ScriptPosition>();
                // From the fifth spawn on, picks randomly among the first five "VisitorStart"
                // positions whose doors are free, using the same name-suffix mapping as
                // SpawnCopper.
                for (int i = 0; i < 5; i++)
                {
                    ScriptPosition sc = list[i];

                    ScriptPosition door = map.GetScriptPosition("VisitorDoor" + sc.name.Substring(sc.name.Length - 1));

                    if (DoorUsedUp(door.name) == false)
                    {
                        valid.Add(sc);
                    }
                }
                if (valid.Count <= 0)
                    return;

                visitor = new Visitor(rnd);
                sp = valid[rand.Next(valid.Count)];

                visitor.SpawnLocation = sp;
                visitor.DoorLocation = map.GetScriptPosition("VisitorDoor" + sp.name.Substring(sp.name.Length - 1));
            }

            // Raises both caps once for each threshold crossed since the previous spawn. For
            // example, with nVisitorTallyLast 4 and nVisitorTally 7 after a zombify, only 6 lies
            // in (4, 7], so each cap goes up by one.
            foreach (int i in VisitorCountIncreaseLevels)
            {
                if (nVisitorTallyLast < i && nVisitorTally >= i)
                {
                    MaxVisitorsAtOnce++;
                    MaxCoppersAtOnce++;
                }
            }
            
            visitor.CurrentLayer = visitor.DoorLocation.Layer;

            // Place me just off-screen on the correct side of the map
            visitor.Position = new Vector2(sp.x, sp.y);

            VisitorList.Add(visitor);
            GameWorld.Get().EntityList.Add(visitor);

            // Set after the threshold check so the next spawn measures from this tally.
            nVisitorTallyLast = nVisitorTally;
            nVisitorTally++;
        }

        /// <summary>
        /// Per-frame spawn attempt, blocked while the tutorial disallows visitors.
        /// </summary>
        public static void SpawnVisitor()
        {
            if (TutorialManager.AllowVisitorSpawn() == false)
                return;

            SpawnVisitorAlways();
        }


        /// <summary>
        /// Frees the visitor's profile for reuse, then drops it from the list, icon tracking and
        /// the world.
        /// </summary>
        public static void RemoveVisitor(Visitor visitor)
        {
            VisitorProfiles[visitor.nProfile].Available = true;
            VisitorList.Remove(visitor);
            
            Map map = GameWorld.Get().Map;

            Iconatron.StopTrackingObject(visitor);

            GameWorld.Get().MarkEntityForDestruction(visitor);
        }

        /// <summary>
        /// Restores the "rag" loop when the last copper leaves, and counts each copper removed as
        /// avoided.
        /// </summary>
        public static void RemoveCopper(Copper visitor)
        {
            CopperList.Remove(visitor);
            if (CopperList.Count == 0)
            {
                EVDATIXAudioSystem.StopSound("copper");
                EVDATIXAudioSystem.PlaySoundRepeat("rag", 0.8f);
            }
            Map map = GameWorld.Get().Map;

            Iconatron.StopTrackingObject(visitor);

            GameWorld.Get().MarkEntityForDestruction(visitor);

            CoppersAvoided++;
        }

        /// <summary>
        /// The zombie reuses the visitor's profile index, so the profile stays claimed. It is
        /// shifted 192 units toward the door side: a visitor whose spawn point lies left of its
        /// door gets its zombie 192 to the right, otherwise 192 to the left.
        /// </summary>
        public static void ZombifyVisitor(Visitor visitor)
        {
            Zombie z = new Zombie(visitor.nProfile);

            z.CurrentLayer = visitor.CurrentLayer;
            Vector2 vC = visitor.Position;
            if (visitor.SpawnLocation.x < visitor.DoorLocation.x)
            {
                vC.X = vC.X + 192;
            }
            else
            {
                vC.X = vC.X - 192;
            }
            z.Position = vC;

            ZombieList.Add(z);
            GameWorld.Get().AddEntity(z);

            VisitorList.Remove(visitor);
            Iconatron.StopTrackingObject(visitor);

            Map map = GameWorld.Get().Map;

            // Zombifying adds two to the tally, which can move spawning past the fixed entry
            // points and cross cap thresholds sooner.
            nVisitorTally += 2;

            GameWorld.Get().MarkEntityForDestruction(visitor);

            // Stores the new zombie in NextZombieFriend.
            NextZombieFriend = z;
        }

        /// <summary>
        /// Warns about a visitor that is close to running out of patience, in RequestingFriend2
        /// with WaitForAnswerTimeout under 75, or in RequestingFriendSuccess with
        /// WaitingForFriendScore under 250.
        /// </summary>
        public static void CheckForImpatientWarning()
        {
            if (VisitorBoredWarningTimer.Running)
                return;

            foreach (Visitor v in VisitorList)
            {
                if ((v.WaitForAnswerTimeout < 75f && v.State == VisitorState.RequestingFriend2) || (v.WaitingForFriendScore < 250 && v.State == VisitorState.RequestingFriendSuccess) )
                {
                    // Even odds between "uh oh" followed by the impatience line, and the alarm
                    // alone. The 15 s mute starts only if the narration was accepted.
                    if (rand.Next(2) == 0)
                    {
                        if (EVDATIXAudioSystem.PlayNarrationLowPri("ingame_uhoh", 1f, "ingame_"))
                        {
                            EVDATIXAudioSystem.QueueNarration("ingame_visitorinpatient", 1f);
                            VisitorBoredWarningTimer.SetSecondsToExpire(15f);
                            VisitorBoredWarningTimer.Start();
                        }
                    }
                    else
                    {
                        if (EVDATIXAudioSystem.PlayNarrationLowPri("ingame_alarm", 1f, "ingame_"))
                        {
                            VisitorBoredWarningTimer.SetSecondsToExpire(15f);
                            VisitorBoredWarningTimer.Start();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Warns when a zombie faces a visitor from 550 to 700 units away horizontally and within
        /// 100 vertically. For example, a zombie at x 1600 facing left and a visitor at x 1000 are
        /// 600 apart, so it counts.
        /// </summary>
        public static void CheckForZombieWarning()
        {
            if (ZombieCloseWarningTimer.Running)
                return;

            foreach (Visitor v in VisitorList)
            {
                foreach (Zombie z in ZombieList)
                {
                    if (Math.Abs(z.Position.Y - v.Position.Y) < 100f && Math.Abs(z.Position.X - v.Position.X) < 700f && Math.Abs(z.Position.X - v.Position.X) > 550)
                    {
                        if ((z.Position.X > v.Position.X && z.Facing == Facing.Left) ||
                            (z.Position.X < v.Position.X && z.Facing == Facing.Right))
                        {
                            // Only when the visitor is in RequestingFriendSuccess or the zombie
                            // has been reanimated more than twice, and never for the visitor's own
                            // ZombieFriend.
                            if (v.State == VisitorState.RequestingFriendSuccess || z.ReanimationCount > 2)
                            {
                                if (v.ZombieFriend != z)
                                {
                                    if (EVDATIXAudioSystem.PlayNarrationLowPri("ingame_uhoh", 1f, "ingame_"))
                                    {
                                        EVDATIXAudioSystem.QueueNarration("ingame_zombieclose", 1f);
                                        ZombieCloseWarningTimer.SetSecondsToExpire(30f);
                                        ZombieCloseWarningTimer.Start();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing until a map is loaded.
        /// </summary>
        public static void Update(GameTime game)
        {
            if (GameWorld.Get().Map == null)
                return;

            // These one-time lines play when more than seven characters in total, or more than
            // five zombies, are present.
            if (VisitorList.Count + ZombieList.Count + CopperList.Count > 7)
            {
                EVDATIXAudioSystem.PlayNarrationLowPriOnce("ingame_complicated", 1f, "ingame_");
            }
            if (ZombieList.Count > 5)
            {
                EVDATIXAudioSystem.PlayNarrationLowPriOnce("ingame_badworse", 1f, "ingame_");
            }

            CheckForImpatientWarning();
            CheckForZombieWarning();

            // Adds the millisecond part of the frame time to the time since the last narration.
            EVDATIXAudioSystem.TimeSinceLastNarration += game.ElapsedGameTime.Milliseconds;

            // Each frame has a 1-in-3500 chance to play the "failed" line, but only after more
            // than 10 s without narration.
            if (rand.Next(3500) == 0 && EVDATIXAudioSystem.TimeSinceLastNarration > 10000f)
            {
                EVDATIXAudioSystem.PlayNarrationLowPri("ingame_failed", 2f, "ingame_");
            }
            // F12 sets the debug stop flag; nothing here ever clears it.
            if (Keyboard.GetState().IsKeyDown(Keys.F12))
            {
                bDebugStopAllVisitors = true;
            }

            // Runs every frame; the caps in SpawnVisitorAlways keep this to at most one new
            // visitor per call.
            SpawnVisitor();

            nAnimatedDrawn = 0;

            foreach (Zombie z in ZombieList)
            {
                if (z.ModelInstance.Animator.Enabled == true)
                    nAnimatedDrawn++;
            }
            foreach (Visitor z in VisitorList)
            {
                if (z.ModelInstance.Animator.Enabled == true)
                    nAnimatedDrawn++;
            }
            foreach (Copper z in CopperList)
            {
                if (z.ModelInstance.Animator.Enabled == true)
                    nAnimatedDrawn++;
            }

            // player
            nAnimatedDrawn++;
        }
    }
}
