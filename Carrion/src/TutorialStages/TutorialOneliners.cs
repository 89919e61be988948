/*
 * Plays in-game narration one-liners as a small state machine. TutState is public, starts at
 * PersonRuns and names the entry state. Whenever the current narration timer has run out, During
 * runs that state's case: it queues text and audio, keeps the timer from the last narration call,
 * and moves to a follow-up state or End. Two-step entries let a first part finish before the
 * second starts. End restores the pause flag, clears the tutorial prompt and returns Remove.
 * Several cases show text only at narration level 3, and the copper-arrest states play at every
 * level and set game over.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using RallaNo;
using RallaNo.GameWorld;
using RallaNo.Camera;
using RallaNo.Graphics;
using Carrion.MainStates;
using Carrion.Entities;

namespace Carrion.TutorialStages
{
    ///<summary>
    ///This class contains the tutorial stages for the on-the-fly onliners during the flow of the game.
    ///</summary>
    public class TutorialOneliners : TutorialStage
    {
        /// <summary>
        /// The value this holds when During first runs picks which one-liner sequence plays.
        /// </summary>
        public TutorialOnelinersStates TutState = TutorialOnelinersStates.PersonRuns;

        /// <summary>
        /// Null until a case first sets it, so the first During call always enters the switch.
        /// </summary>
        Timer TextTimer = null;

        public Visitor Visitor = null;
        public Zombie Zombie = null;
        public Copper Copper = null;
        public Lift Lift = null;

        /// <summary>
        /// End copies this flag into Globals.bPause when the stage finishes.
        /// </summary>
        bool bWasPaused = false;

        public override bool AllowVisitorSpawn()
        {
            return true;        
        }

        public override bool AllowPlayerControl()
        {
            return true;
        }

        public override StateAction Enter(GameTime gameTime)
        {
            return base.Enter(gameTime);
        }

        /// <summary>
        /// Always true: the stage has no completion goal of its own and finishes through the End
        /// case or the narration-level check in During.
        /// </summary>
        public override bool Completed()
        {
            return true;
        }

        public override StateAction During(GameTime gameTime)
        {
            // At narration level 1 or below the stage returns Remove before anything plays. The
            // two copper-arrest states are exempt because they carry the game-over sequence.
            if ((Globals.NarrationLevel <= 1) && (TutState!=TutorialOnelinersStates.CopperCaught) && (TutState!=TutorialOnelinersStates.CopperCaught2))
                return StateAction.Remove;

            // A case runs only once the previous timer has expired. A case that leaves TextTimer
            // unchanged lets the next state run on the following frame, because the old timer is
            // still expired or still null.
            if (TextTimer == null || TextTimer.Expired )
            {
                switch (TutState)
                {
                    case TutorialOnelinersStates.PersonRuns:
                        // Each Init or Append call returns a timer and TextTimer keeps the last
                        // one. The switch therefore waits for that final timer to report Expired
                        // before it reaches End.
                        TextTimer = InitNarrationText("Oh daisies. A visitor has been waiting too long", 5);
                        TextTimer = AppendNarrationText("and gone and fetched the coppers!", 3);
                        TextTimer = AppendNarrationText("Keep your zombies away from that filthy rozzer, Herbert", 3);
                        TextTimer = AppendNarrationText("or he'll arrest you!", 3);
                        TextTimer = AppendNarrationText("For crimes against necromancy, presumably.", 4);
                        RallaNo.EVDATIXAudioSystem.PlayNarration("ingame_08", 2, "ingame_");
                        TutState = TutorialOnelinersStates.End;
                        break;

                    // Plays nothing itself; the new five-second timer only delays the WhoopsEaten2
                    // narration.
                    case TutorialOnelinersStates.WhoopsEaten:
                        TutState = TutorialOnelinersStates.WhoopsEaten2;
                        TextTimer = new Timer();
                        TextTimer.SetSecondsToExpire(5);
                        TextTimer.Start();
                        break;

                    // Freezes play, swings the camera to the copper, purges audio and plays the
                    // "end" sound, then fades FadeOut from transparent to opaque starting after a
                    // 1.5-second delay.
                    case TutorialOnelinersStates.CopperCaught:
                        Globals.bPause = true;
                        SmartCamera.Cam.MoveToCharacterAtAngle(gameTime, Copper, -10, 0, 0, 1, 800);
                        TutState = TutorialOnelinersStates.CopperCaught2;
                        TextTimer = new Timer();
                        // When this 6.9-second timer expires, CopperCaught2 runs and flags game
                        // over.
                        TextTimer.SetSecondsToExpire(6.9f);
                        RallaNo.EVDATIXAudioSystem.Purge();
                        RallaNo.EVDATIXAudioSystem.PlaySound("end", 2.5f);
                        FadeOut.SetA(0);
                        FadeOut.SetFadeDelay(1.5f);
                        FadeOut.SetFadeDuration(6.6f);
                        FadeOut.FadeTo(255);
                        // The timer starts only after the audio and fade are set up, so its 6.9
                        // seconds count from this frame.
                        TextTimer.Start();
                        break;

                    // Unpauses and flags game over. TextTimer still holds the expired timer, so
                    // the switch runs again on the very next frame.
                    case TutorialOnelinersStates.CopperCaught2:
                        Globals.bPause = false;
                        CharacterManager.bGameOver = true;
                        TutState = TutorialOnelinersStates.End;
                        break;

                    // Below narration level 3 no text is shown, and with TextTimer left expired,
                    // End follows on the next frame.
                    case TutorialOnelinersStates.WhoopsEaten2:
                        if (Globals.NarrationLevel == 3)
                        {
                            TutorialManager.TutorialTexture = AssetManager.Get().GetTexture("UI/skull");
                            TutorialManager.TutorialTextureString = "The wrong zombie got to the visitor!";

                            RallaNo.EVDATIXAudioSystem.PlayNarration("ingame_04", 2, "ingame_");
                            TextTimer = InitNarrationText("Ooh botheration. There's some... body at the door.", 6.2f);
                            TextTimer = AppendNarrationText("Looks like they fell foul of Herbert's little menagerie of wandering corpses.", 6f);
                            TextTimer = AppendNarrationText("That's one more undead person for our Herbie to contend with", 4.5f);
                            TextTimer = AppendNarrationText("one more person with family and friends who'll eventually come a-knocking.", 5);
                            TextTimer = AppendNarrationText("It's only a matter of time until someone discovers what he's been up to!", 5);
                            TextTimer = AppendNarrationText("How much longer can he keep this minor zombie apocalypse of his quiet?", 5);
                        }
                        TutState = TutorialOnelinersStates.End;
                        break;

                    // Split in two so this 4.5-second exclamation finishes before the longer
                    // explanation in ZombieSwitch2 starts.
                    case TutorialOnelinersStates.ZombieSwitch:
                        RallaNo.EVDATIXAudioSystem.PlayNarration("ingame_13", 2, "ingame_");
                        TextTimer = InitNarrationText("Ooh crumbs alive - that's not good.",4.5f);
                        TutState = TutorialOnelinersStates.ZombieSwitch2;
                        break;

                    case TutorialOnelinersStates.ZombieSwitch2:
                        TextTimer = InitNarrationText("One of your undead guests seems to have figured out how to use switches!",5.8f);
                        TextTimer = AppendNarrationText("Serum must have made him cleverer. ",2.5f);
                        TextTimer = AppendNarrationText("That's... ",1.2f);
                        TextTimer = AppendNarrationText("that's going to make keeping the shuffling little buggers",2.5f);
                        TextTimer = AppendNarrationText("that little bit harder to keep in check.",3);
                        TutState = TutorialOnelinersStates.End;
                        break;

                    // Both audio clips start here, with ingame_11 queued behind ingame_10, while
                    // the on-screen text is split across Switches and Switches2.
                    case TutorialOnelinersStates.Switches:
                        if (Globals.NarrationLevel == 3)
                        {
                            RallaNo.EVDATIXAudioSystem.PlayNarration("ingame_10", 2, "ingame_");
                            RallaNo.EVDATIXAudioSystem.QueueNarration("ingame_11", 2);
                            TutorialManager.TutorialTexture = AssetManager.Get().GetTexture("UI/ALT");
                            TutorialManager.TutorialTextureString = "Pull switches!";
                            TextTimer = InitNarrationText("Switches on the floor flip and change things in Herbert's confusingly maze-like abode.", 7f);
                        }
                        // Advances even below level 3, where TextTimer is not renewed, so
                        // Switches2 runs on the next frame and goes straight to End.
                        TutState = TutorialOnelinersStates.Switches2;
                        break;

                    case TutorialOnelinersStates.Switches2:
                        if (Globals.NarrationLevel == 3)
                        {
                            TextTimer = InitNarrationText("Changes to the layout will prove fortuitous in guiding those wanton zombies from A...", 6.5f);
                            TextTimer = AppendNarrationText("to the seemingly inevitable... B",4);
                            TextTimer = AppendNarrationText("Lifts can go up...",2);
                            TextTimer = AppendNarrationText("or down...",2);
                            TextTimer = AppendNarrationText("depending on how the switch is flipped.",4);
                        }
                        TutState = TutorialOnelinersStates.End;
                        break;

                    case TutorialOnelinersStates.SecondReanimation:
                        if (Globals.NarrationLevel == 3)
                        {
                            RallaNo.EVDATIXAudioSystem.PlayNarration("ingame_12", 2, "ingame_");
                            TextTimer = InitNarrationText("Strange, the side-effects of Herbert's serum.",4);
                            TextTimer = AppendNarrationText("After a couple of injections, the zombies seem to become smarter...",5);
                            TextTimer = AppendNarrationText("faster...",1.5f);
                            TextTimer = AppendNarrationText("more aggressive. ",2);
                        }
                        TutState = TutorialOnelinersStates.End;
                        break;

                    // The sentence continues in ZombieCollapsed2 once this part's timer runs out.
                    case TutorialOnelinersStates.ZombieCollapsed:
                        if (Globals.NarrationLevel == 3)
                        {
                            RallaNo.EVDATIXAudioSystem.PlayNarration("ingame_07", 2, "ingame_");
                            TextTimer = InitNarrationText("Oh my: the serum that was coursing through this zomboid's undead veins",5);
                            TextTimer = AppendNarrationText("has somewhat inconveniently run bone dry,",4.5f);
                        }
                        TutState = TutorialOnelinersStates.ZombieCollapsed2;
                        break;
                    case TutorialOnelinersStates.ZombieCollapsed2:
                        if (Globals.NarrationLevel == 3)
                        {
                            TextTimer = InitNarrationText("causing it to stumble and falter. ",3.2f);
                            TextTimer = AppendNarrationText("A quick jab should sort it right out, and bring it kicking and screaming back...",6);
                            TextTimer = AppendNarrationText("into un-life!",2);
                        }

                        TutState = TutorialOnelinersStates.End;
                        break;

                    // The audio and all three text lines play at every narration level that gets
                    // this far; only the on-screen key prompt needs level 3.
                    case TutorialOnelinersStates.GettingBit:
                        RallaNo.EVDATIXAudioSystem.PlayNarration("ingame_05", 2, "ingame_");
                        if (Globals.NarrationLevel == 3)
                        {
                            TutorialManager.TutorialTexture = AssetManager.Get().GetTexture("UI/CTRL");
                            TutorialManager.TutorialTextureString = "Hammer 'kick' to escape!";
                        }
                        TextTimer = InitNarrationText("Shake free of that pesky zombie, Herbert!", 3.2f);
                        TextTimer = AppendNarrationText("Stamp and kick like never before",3);
                        TextTimer = AppendNarrationText("break free of its ghoulish embrace and crop it a kick to the goolies.",5);
                        TutState = TutorialOnelinersStates.End;
                        break;

                    // Only changes state, so with TextTimer still expired or null, BodiesPileUp2
                    // plays on the next frame.
                    case TutorialOnelinersStates.BodiesPileUp:
                        TutState = TutorialOnelinersStates.BodiesPileUp2;
                        break;

                    case TutorialOnelinersStates.BodiesPileUp2:
                        RallaNo.EVDATIXAudioSystem.PlayNarration("ingame_06a", 2, "ingame_");
                        TextTimer = InitNarrationText("As the cadavers pile up, Herbert's task becomes somewhat tricksy",6.5f);
                        TextTimer = AppendNarrationText("How much longer can he evade the policey-chaps?",5);
                        TutState = TutorialOnelinersStates.End;
                        break;

                    // Reached once the last sequence's timer expires. Clearing TutorialTexture
                    // removes any key hint that a case put on screen.
                    case TutorialOnelinersStates.End:
                        if (bWasPaused) Globals.bPause = true;
                        else Globals.bPause = false;

                        TutorialManager.TutorialTexture = null;
                        return StateAction.Remove;
                }

            }

            // base.During runs on every frame the stage stays, whether or not a case ran.
            base.During(gameTime);

            return StateAction.Stay;
        }
    }
}
