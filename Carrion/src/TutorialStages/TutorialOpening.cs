/*
 * Scripts the opening tutorial as a linear chain of TutorialOpeningStates: Herbert at work, a
 * visitor arriving, answering the door, finding the corpse on the map, reanimating it and kicking
 * the zombie to the visitor. Enter starts the first narration and camera move. Each During call
 * advances one step when the narration timer has expired, or, in the states Skippable lists, as
 * soon as Completed reports the goal met. Completed reads the first visitor, its zombie friend,
 * the map screen and the Tab key, and AllowPlayerControl gives control only in the interactive
 * steps. The chain returns End early on game over or below narration level 3.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using RallaNo;
using RallaNo.Graphics;
using RallaNo.GameWorld;
using RallaNo.Camera;
using RallaNo.Input;
using RallaNo.Physics;

namespace Carrion.TutorialStages
{
    public class TutorialOpening : TutorialStage
    {
        public TutorialOpeningStates TutState = TutorialOpeningStates.HerbertWorking;
        /// <summary>
        /// Set in Enter. During reads TextTimer.Expired without a null check, so Enter must run
        /// before the first During.
        /// </summary>
        RallaNo.Timer TextTimer = null;

        /// <summary>
        /// Visitor spawning stays off through the opening; the one visitor it uses comes from
        /// SpawnVisitorAlways.
        /// </summary>
        public override bool AllowVisitorSpawn()
        {
            return false;
        }

        public override bool AllowPlayerControl()
        {
            if (TutState == TutorialOpeningStates.AnswerDoor && RallaNo.Camera.SmartCamera.Cam.CameraMode == CameraMode.FollowCharacter)
            {
                return true; 
            }

            // && binds tighter than ||, so the two reanimate states need the camera in
            // FollowCharacter mode. FindZombie and GuideZombie give control whatever the camera is
            // doing.
            if ((TutState == TutorialOpeningStates.ReanimateCorpse || TutState == TutorialOpeningStates.ReanimateCorpse2) && RallaNo.Camera.SmartCamera.Cam.CameraMode == CameraMode.FollowCharacter || 
                TutState == TutorialOpeningStates.GuideZombie || TutState == TutorialOpeningStates.FindZombie)
            {
                return true;
            }

            return false;
        }

        public override StateAction Enter(GameTime gameTime)
        {
            RallaNo.Camera.SmartCamera.Cam.MoveToPointAtAngle(gameTime, new Vector3(CharacterManager.Player.Position, 0) + new Vector3(100, 0, 50), 0, 45, 0, 14, 180);
            
            TextTimer = InitNarrationText("Here he is. One Herbert West.", 2.7f);
            EVDATIXAudioSystem.PlayNarration("ingame_01", 2, "ingame_");

            return base.Enter(gameTime);
        }

        /// <summary>
        /// In these states, meeting the Completed condition advances the chain without waiting for
        /// the narration timer.
        /// </summary>
        public bool Skippable()
        {
            if (TutState == TutorialOpeningStates.FindZombie || TutState == TutorialOpeningStates.ReanimateCorpse || TutState == TutorialOpeningStates.ReanimateCorpse2 || TutState == TutorialOpeningStates.GuideZombie)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true unless the current state's goal is unmet. Any state without a check here,
        /// or an empty VisitorList, counts as complete.
        /// </summary>
        public override bool Completed()
        {
            if (TutState == TutorialOpeningStates.AnswerDoor && CharacterManager.VisitorList.Count > 0 && CharacterManager.VisitorList[0].State != (int)Carrion.Entities.Visitor.States.Dead)
            {
                return false;
            }

            // ReanimateCorpse is done once the visitor's ZombieFriend is no longer in the BaseAI
            // Dead state.
            if (TutState == TutorialOpeningStates.ReanimateCorpse && CharacterManager.VisitorList.Count > 0 && CharacterManager.VisitorList[0].ZombieFriend.State == (int)Carrion.Entities.BaseAI.States.Dead)
            {
                return false;
            }

            if (TutState == TutorialOpeningStates.FindZombie)
            {
                // FindZombie is done once the map screen has been drawn and Tab is no longer held,
                // so the player must open the map and let go.
                if (!MapScreen.bDrawn || Keyboard.GetState().IsKeyDown(Keys.Tab))
                    return false;
            }

            // GuideZombie is done when the first visitor is in the WatchingZombie state.
            if (TutState == TutorialOpeningStates.GuideZombie && CharacterManager.VisitorList.Count > 0 && CharacterManager.VisitorList[0].State != (int)Carrion.Entities.Visitor.States.WatchingZombie)
            {
                return false;
            }

            return true;
        }

        public override StateAction During(GameTime gameTime)
        {
            // End the tutorial on game over
            if (CharacterManager.bGameOver)
                return StateAction.End;

            if (TextTimer.Expired || (Skippable() && Completed()))
            {
                switch (TutState)
                {
                    case TutorialOpeningStates.HerbertWorking:
                        TextTimer = InitNarrationText("Deep in his dank, dark basement, hard at work doing what he does best. ", 6.5f);
                        TutState = TutorialOpeningStates.SomeoneAtDoor;
                        CharacterManager.SpawnVisitorAlways();

                        // WaitForAnswerTimeout is raised to 100000000 only at narration level 3,
                        // the one level that goes on to ask the player to answer the door.
                        if ( Globals.NarrationLevel == 3 )
                            CharacterManager.VisitorList[0].WaitForAnswerTimeout = 100000000;

                        break;

                    case TutorialOpeningStates.SomeoneAtDoor:
                        CharacterManager.Player.BlendTo3DAnim("LabLook", false, 10);
                        TutState = TutorialOpeningStates.SomeoneAtDoor2;
                        // Reuses the current timer instead of new narration, giving a 1.5-second
                        // pause while the LabLook animation blends in.
                        TextTimer.SetSecondsToExpire(1.5f);
                        TextTimer.Start();
                        break;

                    case TutorialOpeningStates.SomeoneAtDoor2:
                        // With the timer already expired, this runs every frame until the visitor
                        // is within 100 units of the door on X. Only then do the narration and
                        // camera move start.
                        if (Math.Abs(CharacterManager.VisitorList[0].Position.X - CharacterManager.VisitorList[0].DoorLocation.x) < 100)
                        {
                            EVDATIXAudioSystem.PlayNarration("ingame_2a", 2, "ingame_");
                            RallaNo.Camera.SmartCamera.Cam.MoveToPointAtAngle(gameTime, CharacterManager.VisitorList[0].ModelInstance.Position + new Vector3(-200, -50, 0), 0, -35, 0, 4, 370);
                            TextTimer = InitNarrationText("Uh oh. Who is it?", 2.2f);
                            TextTimer = AppendNarrationText("What a devilishly perilous time for a visit!", 3.5f);
                            TutState = TutorialOpeningStates.Deadies;
                        }
                        break;

                    case TutorialOpeningStates.Deadies:
                        RallaNo.Camera.SmartCamera.Cam.MoveToCharacterAtAngle(gameTime, CharacterManager.Player, -10, 0, 0, 1, 800);

                        // Below narration level 3 the opening stops here, after sending the camera
                        // back to Herbert, so no interactive step is taught.
                        if ( Globals.NarrationLevel < 3 )
                        {
                            return StateAction.End;
                        }  else
                        {
                            TutorialManager.TutorialTexture = AssetManager.Get().GetTexture("UI/ARROWS");
                            TutorialManager.TutorialTextureString = "Answer the door!";

                            TutState = TutorialOpeningStates.AnswerDoor;
                        }
                        break;

                    case TutorialOpeningStates.AnswerDoor:
                        // Checked every frame while the timer stays expired; moves on only once
                        // the first visitor is in the Visitor Dead state.
                        if (Completed())
                        {
                            EVDATIXAudioSystem.PlayNarration("ingame_2b", 2, "ingame_");
                            TutState = TutorialOpeningStates.TalkingToVisitor;
                            TutorialManager.TutorialTexture = null;

                            CharacterManager.Player.BlendTo3DAnim("Idle", true, 200);

                            TextTimer = InitNarrationText("Seems they're looking for someone who's inconveniently demised...", 5.0f);
                        }
                        break;

                    case TutorialOpeningStates.TalkingToVisitor:
                        TutState = TutorialOpeningStates.TalkingToVisitor2;
                        TextTimer = InitNarrationText("in Herbert's own basement, no less.", 5.0f);
                        // Turns the camera to the dead friend while the second half of the
                        // sentence plays.
                        RallaNo.Camera.SmartCamera.Cam.MoveToPointAtAngle(gameTime, CharacterManager.VisitorList[0].ZombieFriend.ModelInstance.Position + new Vector3(0, -30, 0), 0, 0, 0, 2, 200);
                        break;

                    case TutorialOpeningStates.TalkingToVisitor2:
                        TutState = TutorialOpeningStates.FindZombie;
                        TextTimer = InitNarrationText("Lest they clap eyes on their friend soon,", 3.0f);
                        TextTimer = AppendNarrationText("they'll get suspicious and fetch the police", 3.0f);
                        TextTimer = AppendNarrationText("then I fear... it'll be game over, for Herbert.", 5.5f);
                        TextTimer = AppendNarrationText("It's time to perform a ghoulish duty", 3.5f);
                        TextTimer = AppendNarrationText("Herbert needs to re-animate the body with a quick jab of his re-animating serum,", 5.4f);
                        TextTimer = AppendNarrationText("and guide it towards that interfering visitor chappie.", 4.5f);
                        RallaNo.Camera.SmartCamera.Cam.MoveToCharacterAtAngle(gameTime, CharacterManager.Player, -10, 0, 0, 5, 800);
                        break;

                    // The prompt is set only when the switch runs. That happens after the previous
                    // six-line narration expires, or earlier if the map condition is already met.
                    case TutorialOpeningStates.FindZombie:
                        TutorialManager.TutorialTexture = AssetManager.Get().GetTexture("UI/TAB");
                        TutorialManager.TutorialTextureString = "Hold to view map and find the corpse!";

                        if (Completed())
                        {
                            TutState = TutorialOpeningStates.ReanimateCorpse;
                        }
                        break;

                    case TutorialOpeningStates.ReanimateCorpse:
                        TutorialManager.TutorialTexture = AssetManager.Get().GetTexture("UI/CTRL");
                        TutorialManager.TutorialTextureString = "Reanimate the correct corpse!";

                        // Completed turns true here once the zombie friend has been reanimated,
                        // that is, once it is no longer in the Dead state.
                        if (Completed())
                        {
                            TutorialManager.TutorialTexture = AssetManager.Get().GetTexture("UI/CTRL");
                            TutorialManager.TutorialTextureString = "Kick the zombie toward the visitor!";
                            
                            EVDATIXAudioSystem.PlayNarration("ingame_03", 2, "ingame_");
                            TutState = TutorialOpeningStates.ReanimateCorpse2;
                            TextTimer = InitNarrationText("As the very essence of life itself begins to emanate radiantly from the corpse's lifeless chops", 7.7f);
                            TextTimer = AppendNarrationText("he begins to wander, hither and thither. ", 4.5f);
                            TextTimer = AppendNarrationText("He's clearly not as smart as he once was...", 3.3f);
                            TextTimer = AppendNarrationText("Herbert will have to guide him to the door,", 3.0f);
                            TextTimer = AppendNarrationText("with a kick here,", 1.5f);
                            TextTimer = AppendNarrationText("and a slap there,", 1.5f);
                            TextTimer = AppendNarrationText("and maybe even the occasional well-placed obstacle.", 5.0f);
                            
                        }
                        break;

                    // Completed has no check for ReanimateCorpse2 and the state is skippable, so
                    // it moves to GuideZombie on the frame after it is entered, while the
                    // narration keeps playing.
                    case TutorialOpeningStates.ReanimateCorpse2:
                        TutState = TutorialOpeningStates.GuideZombie;
                        break;

                    case TutorialOpeningStates.GuideZombie:
                        // Ends the opening and clears the prompt once the visitor starts watching
                        // the zombie.
                        if (Completed())
                        {
                            TutorialManager.TutorialTexture = null;

                            return StateAction.End;
                        }
                        break;

                }

            }

            // base.During runs on every frame the opening continues, then Continue is returned.
            base.During(gameTime);
            return StateAction.Continue;
        }

    }
}
