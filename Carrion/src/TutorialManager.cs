/*
 * Runs the game's tutorial: a state machine holding one tutorial stage at a time, a sequence of
 * narration text boxes shown one after another, scripted walk orders for entities, and an optional
 * picture with a caption. Each Setup method clears the state machine, builds a TutorialOpening or
 * TutorialOneliners stage and starts it unlooped; the one-liner setups also clear their own flag
 * so each hint plays once per Inititalise. Update advances narration, steps the state machine and
 * then the walk orders. The Allow queries let other systems ask the current stage whether player
 * control, physics, AI and visitor spawning may run.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RallaNo;
using RallaNo.GameWorld;
using Carrion.Entities;
using Carrion.TutorialStages;

namespace Carrion
{
    /// <summary>
    /// One scripted walk: Entity is moved at Speed toward X, and LastEntityX holds its X from the
    /// previous step so a crossing of the target can be detected.
    /// </summary>
    public class WalkCommand
    {
        public CartoonPhysicsEntity Entity;
        public float X;
        public float Speed;

        public float LastEntityX;
    }

    public class TutorialManager
    {

        /// <summary>
        /// Created in Inititalise and used by every Setup, Update and Draw call, so Inititalise
        /// must run first.
        /// </summary>
        static StateMachine StateMachine;

        /// <summary>
        /// Narration boxes in display order; nCurrentIndex marks the one currently shown.
        /// </summary>
        public static List<TextBox> NarrationTextList = new List<TextBox>();
        /// <summary>
        /// Follows the state machine's current state; null means no stage is running, and every
        /// Allow query then returns true.
        /// </summary>
        public static TutorialStage TutorialStage = null;

        public static List<WalkCommand> WalkCommandList = new List<WalkCommand>();

        public static SpriteFont NarrationFont;
        public static bool bDoTutorial = true;

        /// <summary>
        /// When set, Draw shows this texture near the top of the screen with TutorialTextureString
        /// as a caption below it.
        /// </summary>
        public static Texture2D TutorialTexture = null;
        public static string TutorialTextureString;
        /// <summary>
        /// Resets every one-shot flag and bDoTutorial to true, so all hints can play again.
        /// </summary>
        public static void Inititalise(SpriteBatch batch, SpriteFont narrationFont)
        {
            StateMachine = new StateMachine(batch);

            NarrationFont = narrationFont;
            bEatVisitorTut = true;
            bVisitorFetchPoliceTut = true;
            bVisitorFetchPolice2Tut = true;
            bZombieSwitchTut = true;
            bZombieCollapsedTut = true;
            bGettingBitTut = true;
            bBodiesPileUpTut = true;
            bSwitchesTut = true;
            bSecondReanimation = true;
            bDoTutorial = true;
            bCopperCaught = true;
        }

        /// <summary>
        /// Any existing order for the same entity is removed first, so each entity has at most one.
        /// LastEntityX starts at the current position, which fixes the side the entity starts on
        /// and so its walking direction.
        /// </summary>
        public void WalkCartoonEntitytoXPosition(CartoonPhysicsEntity Entity, 
            float X, float Speed)
        {
            List<WalkCommand> RemoveList = new List<WalkCommand>();

            foreach (WalkCommand Command in WalkCommandList)
            {
                if (Command.Entity == Entity)
                {
                    RemoveList.Add(Command);
                }

            }
            foreach (WalkCommand Command in RemoveList)
            {
                WalkCommandList.Remove(Command);
            }

            WalkCommand NewCommand = new WalkCommand();
            NewCommand.Entity = Entity;
            NewCommand.X = X;
            NewCommand.Speed = Speed;
            NewCommand.LastEntityX = Entity.Position.X;

            WalkCommandList.Add(NewCommand);
        }

        /// <summary>
        /// The narration strip is 19 percent of the screen height: on a 720-pixel screen that is
        /// 136, giving a background (0, 584, width, 136) and a text area 100 pixels in from each
        /// side at Y 600 with height 104.
        /// </summary>
        public static Timer InitNarrationText(string text, float SecondsToDisplay)
        {
            int Height = (int)(Engine.Get().ScreenHeight * 0.19f);
            TextBox Tex =  new TextBox(text, NarrationFont, Color.White,
                SecondsToDisplay,
                new Rectangle(100, (int)Engine.Get().ScreenHeight - Height + 16,
                (int)Engine.Get().ScreenWidth-200, Height-32), 
                new Rectangle(0, (int)Engine.Get().ScreenHeight - Height,
                (int)Engine.Get().ScreenWidth, Height), 
                Color.Black);
            // Starting a new narration resets the sequence: the index returns to 0, the list is
            // cleared and this box is shown at once. Boxes already handed to TextManager stay
            // there.
            nCurrentIndex = 0;

            NarrationTextList.Clear();
            TextManager.AddText(Tex);
            NarrationTextList.Add(Tex); Tex.Display();
            
            // Callers can poll the returned Timer to learn when the text has finished.
            return Tex.Timer;
        }

        /// <summary>
        /// Same layout as InitNarrationText, but the box is only queued: it stays hidden until
        /// Update reaches it after the previous box's timer expires.
        /// </summary>
        public static Timer AppendNarrationText(string text, float SecondsToDisplay)
        {
            int Height = (int)(Engine.Get().ScreenHeight * 0.19f);
            TextBox Tex = new TextBox(text, NarrationFont, Color.White,
                SecondsToDisplay,
                new Rectangle(100, (int)Engine.Get().ScreenHeight - Height + 16,
                (int)Engine.Get().ScreenWidth - 200, Height - 32),
                new Rectangle(0, (int)Engine.Get().ScreenHeight - Height,
                (int)Engine.Get().ScreenWidth, Height),
                Color.Black);

            NarrationTextList.Add(Tex);

            TextManager.AddText(Tex);
            return Tex.Timer;
        }

        public static void SetupStartTutorial()
        {
            // The opening has no one-shot flag, so it starts again on every call while bDoTutorial
            // is true.
            if (!bDoTutorial)
            {
                return;
            }
            
            StateMachine.ClearStates();

            TutorialStage = new TutorialOpening();

            StateMachine.AddState(TutorialStage);
            StateMachine.Start();
            StateMachine.SetLooped(false);
        }

        public static void SetupZombieSwitchTutorial(Zombie Zombie)
        {
            if (!bZombieSwitchTut)
            {
                return;
            }
            if (!bDoTutorial)
            {
                return;
            }
            StateMachine.ClearStates();

            TutorialStage = new TutorialOneliners();
            (TutorialStage as TutorialOneliners).Zombie = Zombie;
            (TutorialStage as TutorialOneliners).TutState = TutorialOnelinersStates.ZombieSwitch;

            StateMachine.AddState(TutorialStage);
            StateMachine.Start();
            StateMachine.SetLooped(false);

            bZombieSwitchTut = false;
        }
        public static void SetupVisitorLeftTutorial(Visitor Visitor)
        {
            // Two flags let this hint play twice. First call: bVisitorFetchPoliceTut is cleared.
            // Second call: that flag is already false, so bVisitorFetchPolice2Tut is cleared as
            // well. Third call: both are false and it returns early.
            if (!bVisitorFetchPoliceTut&& !bVisitorFetchPolice2Tut)
            {
                return;
            }
            if (!bDoTutorial)
            {
                return;
            }
            StateMachine.ClearStates();

            TutorialStage = new TutorialOneliners();
            (TutorialStage as TutorialOneliners).Visitor = Visitor;
            (TutorialStage as TutorialOneliners).TutState = 
                TutorialOnelinersStates.PersonRuns;

            StateMachine.AddState(TutorialStage);
            StateMachine.Start();
            StateMachine.SetLooped(false);
            if (!bVisitorFetchPoliceTut)
            {
                bVisitorFetchPolice2Tut = false;

            }

            bVisitorFetchPoliceTut = false;
        }

        public static void SetupSecondReanimationTutorial()
        {
            if (!bSecondReanimation)
            {
                return;
            }
            if (!bDoTutorial)
            {
                return;
            }
            StateMachine.ClearStates();

            TutorialStage = new TutorialOneliners();
            (TutorialStage as TutorialOneliners).TutState =
                TutorialOnelinersStates.SecondReanimation;

            StateMachine.AddState(TutorialStage);
            StateMachine.Start();
            StateMachine.SetLooped(false);

            bSecondReanimation = false;
        }

        public static void SetupCopperCaughtTutorial(Copper Copper)
        {
            // Only this setup's own flag is checked, not bDoTutorial, so it runs even with the
            // tutorial switched off.
            if (!bCopperCaught)
            {
                return;
            }
            StateMachine.ClearStates();

            TutorialStage = new TutorialOneliners();
            (TutorialStage as TutorialOneliners).Copper = Copper;
            (TutorialStage as TutorialOneliners).TutState =
                TutorialOnelinersStates.CopperCaught;

            StateMachine.AddState(TutorialStage);
            StateMachine.Start();
            StateMachine.SetLooped(false);

            bCopperCaught = false;
        }
        public static void SetupVisitorEatenTutorial(Visitor Visitor)
        {
            if (!bEatVisitorTut)
            {
                return;
            }
            if (!bDoTutorial)
            {
                return;
            }
            StateMachine.ClearStates();

            TutorialStage = new TutorialOneliners();
            (TutorialStage as TutorialOneliners).Visitor = Visitor;
            (TutorialStage as TutorialOneliners).TutState =
                TutorialOnelinersStates.WhoopsEaten;

            StateMachine.AddState(TutorialStage);
            StateMachine.Start();
            StateMachine.SetLooped(false);

            bEatVisitorTut = false;
        }

        public static void SetupZombieBitingTutorial(Zombie Zombie)
        {
            if (!bGettingBitTut)
            {
                return;
            }
            if (!bDoTutorial)
            {
                return;
            }
            StateMachine.ClearStates();

            TutorialStage = new TutorialOneliners();
            (TutorialStage as TutorialOneliners).Zombie = Zombie;
            (TutorialStage as TutorialOneliners).TutState =
                TutorialOnelinersStates.GettingBit;

            StateMachine.AddState(TutorialStage);
            StateMachine.Start();
            StateMachine.SetLooped(false);

            bGettingBitTut = false;
        }

        public static void SetupZombieCollapsedTutorial(Zombie Zombie)
        {
            if (!bZombieCollapsedTut)
            {
                return;
            }
            if (!bDoTutorial)
            {
                return;
            }
            StateMachine.ClearStates();

            TutorialStage = new TutorialOneliners();
            (TutorialStage as TutorialOneliners).Zombie = Zombie;
            (TutorialStage as TutorialOneliners).TutState =
                TutorialOnelinersStates.ZombieCollapsed;

            StateMachine.AddState(TutorialStage);
            StateMachine.Start();
            StateMachine.SetLooped(false);

            bZombieCollapsedTut = false;
        }

        public static void SetupSwitchesTutorial(Lift Lift)
        {
            if (!bSwitchesTut)
            {
                return;
            }
            if (!bDoTutorial)
            {
                return;
            }
            StateMachine.ClearStates();

            TutorialStage = new TutorialOneliners();
            (TutorialStage as TutorialOneliners).Lift = Lift;
            (TutorialStage as TutorialOneliners).TutState =
                TutorialOnelinersStates.Switches;

            StateMachine.AddState(TutorialStage);
            StateMachine.Start();
            StateMachine.SetLooped(false);

            bSwitchesTut = false;
        }

        public static void SetupBodiesPileUpTutorial(Zombie Zombie)
        {
            if (!bBodiesPileUpTut)
            {
                return;
            }
            if (!bDoTutorial)
            {
                return;
            }
            StateMachine.ClearStates();

            TutorialStage = new TutorialOneliners();
            (TutorialStage as TutorialOneliners).Zombie = Zombie;
            (TutorialStage as TutorialOneliners).TutState =
                TutorialOnelinersStates.BodiesPileUp;

            StateMachine.AddState(TutorialStage);
            StateMachine.Start();
            StateMachine.SetLooped(false);

            bBodiesPileUpTut = false;
        }

        /// <summary>
        /// Also true for an entity that never had an order, or whose order was dropped by
        /// AbandonTutorial.
        /// </summary>
        public static bool HasCompletedMoveOrder(CartoonPhysicsEntity Entity)
        {
            foreach (WalkCommand Command in WalkCommandList)
            {
                if (Command.Entity == Entity)
                {
                   return false;
                }

            }

            return true;
        }

        public static void UpdateMovementOrders()
        {

            List<WalkCommand> RemoveList = new List<WalkCommand>();
            foreach (WalkCommand Command in WalkCommandList)
            {
                // Left of the target: if the previous X was right of it, the entity crossed the
                // target during the last step, so it is stopped and its order dropped; otherwise
                // it keeps walking right. With target 100, last X 103 and current X 98, it stops.
                if(Command.Entity.Position.X < Command.X)
                {
                    if(Command.LastEntityX > Command.X)
                    {
                        RemoveList.Add(Command);
                        Command.Entity.Velocity = Vector2.Zero;
                    }
                    else
                    {
                        Command.Entity.Facing = Facing.Right;
                        Command.Entity.MoveAlongGround(Command.Speed, Command.Speed);
                    }
                }
                else if (Command.Entity.Position.X > Command.X)
                {
                    // Mirror case for an entity right of the target, walking left.
                    if (Command.LastEntityX < Command.X)
                    {
                        RemoveList.Add(Command);
                        Command.Entity.Velocity = Vector2.Zero;
                    }
                    else
                    {
                        Command.Entity.Facing = Facing.Left;
                        Command.Entity.MoveAlongGround(-Command.Speed, -Command.Speed);
                    }
                }
                // An entity exactly on X matches neither branch, so its order is kept and it is
                // not moved.
                Command.LastEntityX = Command.Entity.Position.X;
            }

            foreach (WalkCommand Command in RemoveList)
            {
                WalkCommandList.Remove(Command);
            }
        }

        public static void Update(GameTime time)
        {
           

            // Advances at most one narration box per update and never past the last one. With
            // three boxes, box 1 is shown once box 0's timer expires, then box 2 once box 1's
            // does.
            if (nCurrentIndex < NarrationTextList.Count - 1 && 
                NarrationTextList[nCurrentIndex].Timer.Expired)
            {
                nCurrentIndex++;
                NarrationTextList[nCurrentIndex].Display();
            }

            StateMachine.Update(time);

            // The state machine may change state during its Update; the cast yields null when the
            // new state is not a TutorialStage, which makes every Allow query return true.
            if (StateMachine.CurrentState != TutorialStage)
            {
                TutorialStage = (StateMachine.CurrentState as TutorialStage);
            }

            // Once the unlooped sequence finishes, its states are cleared.
            if (StateMachine.Finished)
            {
                StateMachine.ClearStates();
            }

            // Walk orders step after the state machine, so an order issued by a stage during this
            // update is already moved this update.
            UpdateMovementOrders();
            
        }

        /// <summary>
        /// Stops the stage and every walk order; narration boxes already in TextManager are left to
        /// expire on their own timers.
        /// </summary>
        public static void AbandonTutorial()
        {
            StateMachine.ClearStates();
            TutorialStage = null;
            WalkCommandList.Clear();
        }
        public static void Draw(GameTime time)
        {
            StateMachine.Draw(time);
            if (TutorialTexture != null)
            {

                // The image is centred on screen and then raised by a third of the screen height.
                // On a 1280 by 720 screen a 200 by 100 texture gets its top-left at (540, 70).
                Vector2 DownOffset = new Vector2(0,
                    -Engine.Get().ScreenHeight / 3);
                StateMachine.SpriteBatch.Draw(TutorialTexture,
                        new Vector2(Engine.Get().ScreenWidth / 2,
                    Engine.Get().ScreenHeight / 2) -
                    new Vector2(TutorialTexture.Width / 2,
                        TutorialTexture.Height / 2) + DownOffset, Color.White);


                Vector2 pos =
                    new Vector2(Engine.Get().ScreenWidth / 2,
                    Engine.Get().ScreenHeight / 2) -
                    new Vector2(TutorialTexture.Width / 2,
                        TutorialTexture.Height / 2) + DownOffset;

                // HalfWidth holds half the width but the full height, so pos moves to the middle
                // of the image's bottom edge: (640, 170) in the example above.
                Vector2 HalfWidth = new Vector2(TutorialTexture.Width / 2,
                        TutorialTexture.Height);

                pos += HalfWidth;
                // Draws the caption nine times in translucent black at every one-pixel offset,
                // including none, to form an outline behind the white copy drawn last.
                for (int nX = -1; nX <= 1; nX++)
                {
                    for (int nY = -1; nY <= 1; nY++)
                    {
                        Vector2 textpos = pos;
                        textpos.X += nX;
                        textpos.Y += nY;
                        // These go to TextManager's per-frame list, so the caption is requeued on
                        // every Draw call to stay visible.
                        TextManager.DrawTextCentre(TutorialTextureString,
                            TextManagerFonts.IconTextBig,
                            new Color(0, 0, 0, 200), textpos);
                    }
                }
                TextManager.DrawTextCentre(TutorialTextureString,
                    TextManagerFonts.IconTextBig,
                   Color.White, pos);
            }


        }

        /// <summary>
        /// Each Allow query defers to the current stage and returns true when none is running.
        /// </summary>
        public static bool AllowPlayerControl()
        {
            if (TutorialStage == null)
            {
                return true;
            }
            return TutorialStage.AllowPlayerControl();
        }

        public static bool AllowPhysics()
        {
            if (TutorialStage == null)
            {
                return true;
            }
            return TutorialStage.AllowPhysics();
        }

        public static bool AllowAI()
        {
            if (TutorialStage == null)
            {

                return true;
            }
            return TutorialStage.AllowAI();
        }

        public static bool AllowVisitorSpawn()
        {
            if (TutorialStage == null)
            {
                return true;
            }
            return TutorialStage.AllowVisitorSpawn();
        }

        static bool bEatVisitorTut = true;
        static bool bVisitorFetchPoliceTut = true;
        static bool bVisitorFetchPolice2Tut = true;
        static bool bZombieSwitchTut = true;
        static bool bZombieCollapsedTut = true;
        static bool bGettingBitTut = true;
        static bool bBodiesPileUpTut = true;
        static bool bSwitchesTut = true;
        static bool bSecondReanimation = true;
        static bool bCopperCaught = true;
        static int nCurrentIndex = 0;
    }
}
