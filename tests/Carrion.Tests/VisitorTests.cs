/*
 * Drives whole games through GameDriver and checks what visitors, zombies, coppers, the tutorial,
 * pause, map and end-of-game screens do. Each test starts a game, stages a situation by moving
 * characters or setting their state through the static CharacterManager lists, then advances
 * frames with Step or StepUntil and asserts on states, the door model's animation, icons, score
 * and the current main state. The helpers build on one another: Knocking brings a visitor to the
 * door, Answer opens it, and RiseBeside sends a zombie in from the house side. CharacterManager,
 * Globals and TutorialManager are static, so tests that change them put values back in finally
 * blocks.
 */
using System.Collections.Generic;
using System.Reflection;
using Carrion.Entities;
using Carrion.MainStates;
using Carrion.TutorialStages;
using Microsoft.Xna.Framework;
using RallaNo.GameWorld;
using RallaNo.MapEngine;
using Xunit;

namespace Carrion.Tests
{
    /// <summary>
    /// Visitors at the doors, the zombies and coppers they meet, the opening tutorial, pause, map and the end of a game.
    /// Situations are staged by placing characters; the rules run in the game's own Update.
    /// </summary>
    public class VisitorTests
    {
        /// <summary>
        /// Read through CharacterManager on every use, so it always gives the player of the game
        /// most recently started rather than one from an earlier test.
        /// </summary>
        static PlayerEntity Player { get { return CharacterManager.Player; } }

        static void Place(GameEntity e, float x)
        {
            // Only X changes; Y is kept, so placing a character never lifts it off the line it
            // walks on.
            e.Position = new Vector2(x, e.Position.Y);
        }

        /// <summary>Starts a game without narration; the first visitor walks the last 250 units to door 1, past Herbert
        /// standing out of answering distance, and knocks.</summary>
        static Visitor Knocking(GameDriver g)
        {
            g.StartPlaying(0);
            // StepUntil is asserted true, so the test fails if the first visitor has not appeared
            // within 200 frames.
            Assert.True(g.StepUntil(() => CharacterManager.VisitorList.Count == 1, 200));
            Visitor v = CharacterManager.VisitorList[0];
            // Herbert stands 180 units left of the door and the visitor 250 units left of it, so
            // the visitor walks right towards the door and past Herbert.
            Place(Player, v.DoorLocation.x - 180);
            Place(v, v.DoorLocation.x - 250);
            Assert.True(g.StepUntil(() => v.State == (int)VisitorStates.Knocking, 200));
            // The visitor must stop more than 150 units right of Herbert, which keeps him out of
            // answering distance until Answer moves him.
            Assert.True(v.Position.X > Player.Position.X + 150);
            return v;
        }

        /// <summary>Places Herbert within answering distance of the visitor, then moves him away again.</summary>
        static void Answer(GameDriver g, Visitor v)
        {
            // At 100 units right of the visitor Herbert is close enough that the door must be
            // answered within 5 frames.
            Place(Player, v.Position.X + 100);
            Assert.True(g.StepUntil(() => v.State == (int)VisitorStates.WaitingForFriend, 5));
            // Moved to x 1700 so later frames run without Herbert standing beside the visitor.
            Place(Player, 1700);
        }

        /// <summary>Sets a corpse rising 80 units to the visitor's right (house side); risen, it walks left into the visitor.</summary>
        static void RiseBeside(Zombie z, Visitor v)
        {
            z.Position = new Vector2(v.Position.X + 80, v.Position.Y);
            z.State = (int)ZombieState.Reanimating;
        }

        [Fact]
        public void OpeningTutorialRunsAtFullNarrationAndMovesOnWhenTheDoorIsAnswered()
        {
            using (var g = new GameDriver())
            {
                // Narration level 3, unlike the 0 used elsewhere, starts the opening tutorial
                // before any visitor exists.
                g.StartPlaying(3);
                var opening = Assert.IsType<TutorialOpening>(TutorialManager.TutorialStage);
                Assert.Equal(TutorialOpeningStates.HerbertWorking, opening.TutState);
                Assert.Empty(CharacterManager.VisitorList);
                // Up to 1500 frames are allowed for the tutorial to reach the stage where its
                // visitor waits at the door.
                Assert.True(g.StepUntil(() => opening.TutState == TutorialOpeningStates.AnswerDoor, 1500));
                Visitor v = CharacterManager.VisitorList[0];
                Assert.Equal((int)VisitorStates.WaitingForAnswer, v.State);
                Assert.True(v.WaitForAnswerTimeout > 1000000); // the tutorial's visitor never fetches the police

                Place(Player, v.Position.X + 100);
                Assert.True(g.StepUntil(() => opening.TutState == TutorialOpeningStates.TalkingToVisitor, 5));
                // When the tutorial moves on to talking, its visitor's state already reads as
                // Visitor.States.Dead.
                Assert.Equal((int)Visitor.States.Dead, v.State);
                Assert.True(g.StepUntil(() => opening.TutState == TutorialOpeningStates.FindZombie, 700));
                Assert.Equal(1200, v.WaitingForFriendScore); // the opening keeps its visitor waiting
                // The same opening stage object is still current, so answering the door moved its
                // inner state on without replacing the stage.
                Assert.Same(opening, TutorialManager.TutorialStage);
            }
            using (var g = new GameDriver())
            {
                // The second game, without narration, shows that no tutorial stage is created at
                // any point in the first 300 frames.
                g.StartPlaying(0);
                Assert.False(TutorialManager.bDoTutorial);
                Assert.Null(TutorialManager.TutorialStage);
                Assert.Single(CharacterManager.VisitorList); // visitors come at once
                g.Step(300);
                Assert.Null(TutorialManager.TutorialStage);
            }
        }

        [Fact]
        public void VisitorKnocksWaitsAndIsAnsweredOnlyWhenHerbertComesNear()
        {
            using (var g = new GameDriver())
            {
                Visitor v = Knocking(g);
                Assert.Equal("Closed", ModelManager.GetModelInstance("Door1").Anim);
                // Patience is captured once knocking has begun, to compare against after waiting.
                float patience = v.WaitForAnswerTimeout;
                Assert.Equal(120f, patience); // patience keeps while arriving
                Assert.True(g.StepUntil(() => v.State == (int)VisitorStates.WaitingForAnswer, 200)); // knocks 3 s
                // At 200 units Herbert is too far: after 30 frames the visitor is still waiting,
                // its patience has fallen by more than 3, and the door stays closed.
                Place(Player, v.Position.X + 200);
                g.Step(30);
                Assert.Equal((int)VisitorStates.WaitingForAnswer, v.State);
                Assert.True(v.WaitForAnswerTimeout < patience - 3);
                Assert.Equal("Closed", ModelManager.GetModelInstance("Door1").Anim);

                // At 140 units the door is answered within 2 frames, so answering distance lies
                // somewhere between 140 and 200 units.
                Place(Player, v.Position.X + 140);
                g.Step(2);
                Assert.Equal((int)VisitorStates.WaitingForFriend, v.State);
                Assert.Equal("Open", ModelManager.GetModelInstance("Door1").Anim);
                Assert.Contains(v.ZombieFriend, CharacterManager.ZombieList);
                // Once answered, the icon shown for the visitor is the AskIcon of the zombie it
                // asked for.
                Assert.Same(v.ZombieFriend.AskIcon, Iconatron.GetIcon(v));
                int score = v.WaitingForFriendScore;
                g.Step(60);
                // Over 60 frames the waiting score drops by about 10, anywhere from 9 to 11.
                Assert.InRange(v.WaitingForFriendScore, score - 11, score - 9); // patience for the friend runs down
            }
        }

        static string ScoreShown()
        {
            // Reads the private static list of text boxes drawn this frame by reflection, then
            // takes the first one starting with "Score: "; Find gives null when none matches, so
            // the .Text read throws and the test fails.
            var boxes = (List<TextBox>)typeof(TextManager).GetField("TextBoxThisFrameList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            return boxes.Find(b => b.Text.StartsWith("Score: ")).Text;
        }

        [Fact]
        public void FooledVisitorScoresTenTimesItsWaitingScoreAndLeavesContent()
        {
            using (var g = new GameDriver())
            {
                Visitor v = Knocking(g);
                Answer(g, v);
                // These 60 frames let the waiting score run down before the friend arrives, which
                // is why it lands below its start.
                g.Step(60);
                RiseBeside(v.ZombieFriend, v);
                Assert.True(g.StepUntil(() => v.State == (int)VisitorStates.LeavingContent, 400));
                // The score is still between 1100 and 1190 when the visitor leaves, so, for
                // example, 1150 earns the player 11500.
                Assert.InRange(v.WaitingForFriendScore, 1100, 1190);
                Assert.Equal(v.WaitingForFriendScore * 10, Player.Score);
                // One more frame is needed before the on-screen score text reflects the new total.
                g.Step(1);
                Assert.Equal("Score: " + Player.Score, ScoreShown());
                Assert.Equal(1, CharacterManager.VisitorsFooled);
                Assert.Same(Visitor.VisitorHappy, Iconatron.GetIcon(v));
                Assert.Empty(CharacterManager.CopperList);
                Assert.True(g.StepUntil(() => !CharacterManager.VisitorList.Contains(v), 900)); // walks back and goes
                // A content visitor walks back left and is removed only once it is more than 800
                // units left of its door.
                Assert.True(v.Position.X < v.DoorLocation.x - 800);
                Assert.Null(Iconatron.GetIcon(v));
            }
        }

        [Fact]
        public void ImpatientVisitorFetchesACopperAndEveryVisitorFlees()
        {
            using (var g = new GameDriver())
            {
                Visitor v = Knocking(g);
                // Allowing two visitors at once brings a second one within 10 frames, still
                // arriving when the first runs out of patience.
                CharacterManager.MaxVisitorsAtOnce = 2;
                Assert.True(g.StepUntil(() => CharacterManager.VisitorList.Count == 2, 10));
                Visitor other = CharacterManager.VisitorList[1];
                Assert.Equal((int)VisitorStates.Arriving, other.State);
                // Half a unit of patience, yet the visitor is still knocking 20 frames later and
                // no copper exists: patience has not run out while knocking.
                v.WaitForAnswerTimeout = 0.5f;
                g.Step(20);
                Assert.Equal((int)VisitorStates.Knocking, v.State);
                Assert.Empty(CharacterManager.CopperList);

                // Within the next 20 frames patience runs out, one copper appears and the other
                // visitor, though only arriving, leaves as well.
                Assert.True(g.StepUntil(() => v.State == (int)VisitorStates.LeavingForPolice, 20));
                Assert.Single(CharacterManager.CopperList);
                Assert.Equal((int)VisitorStates.LeavingForPolice, other.State);
                Copper copper = CharacterManager.CopperList[0];
                // The copper comes to a door different from both visitors' doors.
                Assert.NotEqual(v.DoorLocation.name, copper.DoorLocation.name);
                Assert.NotEqual(other.DoorLocation.name, copper.DoorLocation.name);

                // Both run back to where they came from and go; no visitor comes while the copper is about.
                Assert.True(g.StepUntil(() => CharacterManager.VisitorList.Count == 0, 600));
                // The two came from opposite sides: the first leaves past 800 units left of its
                // door and the second past 800 units right of its own.
                Assert.True(v.Position.X < v.DoorLocation.x - 800 && other.Position.X > other.DoorLocation.x + 800);
                g.Step(60);
                Assert.Empty(CharacterManager.VisitorList);
            }
        }

        [Fact]
        public void ZombieBitingAVisitorMakesANewZombie()
        {
            using (var g = new GameDriver())
            {
                try
                {
                    Visitor v = Knocking(g);
                    Assert.True(g.StepUntil(() => v.State == (int)VisitorStates.WaitingForAnswer, 200));
                    // Three zombies exist at the start, so the first is used as the biter and a
                    // fourth appearing marks the new one.
                    Zombie biter = CharacterManager.ZombieList[0];
                    RiseBeside(biter, v);
                    Assert.True(g.StepUntil(() => v.State == (int)VisitorStates.GettingEaten, 400));
                    Assert.Same(v, biter.BiteVictim);
                    Assert.Same(biter, v.EatenBy);
                    g.Step(1);
                    Assert.Equal("Open", ModelManager.GetModelInstance("Door1").Anim);

                    // With BiteTimeout set to 500 the bite has to finish and raise the new zombie
                    // within the 60 frames allowed.
                    biter.BiteTimeout = 500;
                    Assert.True(g.StepUntil(() => CharacterManager.ZombieList.Count == 4, 60));
                    Zombie risen = CharacterManager.ZombieList[3];
                    Assert.DoesNotContain(v, CharacterManager.VisitorList);
                    Assert.Null(Iconatron.GetIcon(v));
                    // The new zombie stands 192 units right of where the visitor was, compared
                    // with precision 0 (rounded to whole units).
                    Assert.Equal(v.Position.X + 192, risen.Position.X, 0);
                    Assert.Same(risen, CharacterManager.NextZombieFriend); // the next visitor asks for this one
                    Assert.Equal((int)ZombieState.Walk, biter.State);
                    Assert.Null(biter.BiteVictim);
                }
                finally
                {
                    // The bite leaves the new zombie set as NextZombieFriend, which later tests'
                    // visitors would otherwise ask for.
                    CharacterManager.NextZombieFriend = null; // statics outlive the game
                }
            }
        }

        [Fact]
        public void CopperMeetingAZombieEndsTheGame()
        {
            using (var g = new GameDriver())
            {
                g.StartPlaying(0);
                // A copper is spawned directly and given 5 frames to appear before a zombie is set
                // 30 units to its right.
                CharacterManager.SpawnCopper();
                g.Step(5);
                Copper copper = CharacterManager.CopperList[0];
                Zombie z = CharacterManager.ZombieList[0];
                z.Position = new Vector2(copper.Position.X + 30, copper.Position.Y);

                Assert.True(g.StepUntil(() => Globals.bPause, 10)); // caught: play freezes
                var caught = Assert.IsType<TutorialOneliners>(TutorialManager.TutorialStage);
                Assert.Equal(TutorialOnelinersStates.CopperCaught2, caught.TutState);
                // While the caught line plays the game is paused but not yet over; within 500
                // frames it ends, the pause lifts and the game-over state follows within 3 frames.
                Assert.False(CharacterManager.bGameOver);
                Assert.True(g.StepUntil(() => CharacterManager.bGameOver, 500));
                Assert.False(Globals.bPause);
                Assert.True(g.StepUntil(() => g.Current is GameOverState, 3));
            }
        }

        [Fact]
        public void PPausesAndThePauseMenuContinuesOrQuits()
        {
            using (var g = new GameDriver())
            {
                try
                {
                    g.StartPlaying(0);
                    Visitor v = CharacterManager.VisitorList[0];
                    // A single "p" keypress sets both the pause and the pause menu flags.
                    g.Key("p");
                    Assert.True(Globals.bPause && Globals.bPauseMenu);
                    float x = v.Position.X;
                    g.Step(30);
                    // No frame moves the visitor while paused, so its X is unchanged after 30
                    // frames.
                    Assert.Equal(x, v.Position.X);

                    g.Key("Return");
                    Assert.False(Globals.bPause || Globals.bPauseMenu);
                    g.Step(30);
                    // After Return closes the menu, the visitor covers more than 30 units in the
                    // next 30 frames.
                    Assert.True(v.Position.X > x + 30);

                    // Pausing again and pressing Down moves the menu choice; only the following
                    // Return makes the game exit.
                    g.Key("p", "Down");
                    Assert.False(g.Exited);
                    g.Key("Return");
                    Assert.True(g.Exited);
                }
                finally
                {
                    Globals.bPause = Globals.bPauseMenu = false; // statics outlive the game
                }
            }
        }

        [Fact]
        public void HoldingTabDrawsTheMapWithEveryonesIcon()
        {
            using (var g = new GameDriver())
            {
                g.StartPlaying(0);
                // The flag is cleared first so that only drawing while Tab is held can set it.
                MapScreen.bDrawn = false;
                g.KeyDown("Tab");
                g.Step(3);
                Assert.True(MapScreen.bDrawn);
                g.KeyUp("Tab");
                g.Step(3);
                // Cleared again after Tab is released; it must stay false, so the map is drawn
                // only while the key is down.
                MapScreen.bDrawn = false;
                g.Step(3);
                Assert.False(MapScreen.bDrawn);

                Assert.NotNull(PlayerEntity.Icon);
                // All three starting zombies and the first visitor have an icon for the map, as
                // does the player.
                Assert.Equal(3, CharacterManager.ZombieList.Count);
                foreach (Zombie z in CharacterManager.ZombieList)
                    Assert.NotNull(Iconatron.GetIcon(z));
                Assert.NotNull(Iconatron.GetIcon(CharacterManager.VisitorList[0]));
            }
        }

        [Fact]
        public void GameOverIsFollowedByTheCreditsThenTheHighScores()
        {
            using (var g = new GameDriver())
            {
                g.StartPlaying(0);
                // Setting the flag directly is enough for the next frame to switch to the
                // game-over state, with no copper involved.
                CharacterManager.bGameOver = true;
                g.Step(1);
                Assert.IsType<GameOverState>(g.Current);
                g.Step(20);
                // Return on the game-over screen goes to the credits, and Escape there goes to the
                // high scores.
                g.Key("Return");
                Assert.IsType<CreditsState>(g.Current);
                g.Step(20);
                g.Key("Escape");
                Assert.IsType<HighScoreState>(g.Current);
            }
            using (var g = new GameDriver())
            {
                g.StartPlaying(0);
                CharacterManager.bGameOver = true;
                g.Step(1);
                // Without any key, 320 frames are allowed for the game-over screen to pass on to
                // the credits by itself.
                Assert.True(g.StepUntil(() => g.Current is CreditsState, 320)); // "Game Over" shows for 5 s
            }
        }
    }
}
