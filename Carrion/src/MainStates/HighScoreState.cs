/*
 * Records the finished run's results and shows the high-score tables. Enter does this in order: it
 * initialises the score manager with two fonts, the graphics device and the window handle, copies
 * the player's score and three counters into the profile under each table's id string, submits the
 * profile, and sets bInit. During advances the manager each frame and can exit the game. Draw does
 * nothing until Enter has run, so Enter must come before the first drawn frame.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using RallaNo;
using RallaNo.Graphics;
using RallaNo.Input;
using RallaNo.Camera;
using RallaNo.GameWorld;

namespace Carrion.MainStates
{
    public class HighScoreState : State
    {
        SpriteBatch spbatch = null;
        CarrionGame Game = null;
        System.Random Random = new Random();
        /// <summary>
        /// Stays false until Enter has submitted the profile, so any Draw call made before Enter
        /// returns without drawing.
        /// </summary>
        private bool bInit = false;

        public HighScoreState(CarrionGame Game, SpriteBatch spbatch)
            : base()
        {
            this.spbatch = spbatch;
            this.Game = Game;
        }

        public override StateAction Enter(GameTime gameTime)
        {
            HighScoreManager.Manager.Init(AssetManager.Get().GetFont("fonts/CreditText"), AssetManager.Get().GetFont("fonts/TutorialText"), Engine.Get().GraphicsDevice, Engine.Get().Game.Window.Handle);
            
            CharacterManager.Player.Profile.SetScore(HighScoreManager.Manager.GetTableIDString(ScoreTables.Highscore), CharacterManager.Player.Score);
            CharacterManager.Player.Profile.SetScore(HighScoreManager.Manager.GetTableIDString(ScoreTables.CoppersAvoided), CharacterManager.CoppersAvoided);
            CharacterManager.Player.Profile.SetScore(HighScoreManager.Manager.GetTableIDString(ScoreTables.VisitorsFooled), CharacterManager.VisitorsFooled);
            CharacterManager.Player.Profile.SetScore(HighScoreManager.Manager.GetTableIDString(ScoreTables.ZombiesReanimated), CharacterManager.ZombiesReanimated);

            HighScoreManager.Manager.SubmitProfile(CharacterManager.Player.Profile);
            bInit = true;

            return base.Enter(gameTime);
        }

        public override StateAction During(GameTime gameTime)
        {
            HighScoreManager.Manager.Update(gameTime);

            // SpecialX only quits while the manager is in one of the two cycling modes; in any
            // other mode the press is ignored and the state continues.
            if (ControlSystemManager.Get().Systems[0].Pressed(ControlSystemButtons.SpecialX))
            {
                if (HighScoreManager.Manager.Mode == HighScoreMode.CycleOnline || HighScoreManager.Manager.Mode == HighScoreMode.Cycle)
                {
                    // The control system is updated on the exit path too, so each frame ends with
                    // exactly one update whichever way During returns.
                    ControlSystemManager.Get().Update();
                    Engine.Get().Game.Exit();
                    return StateAction.End;
                }
            }

            ControlSystemManager.Get().Update();
            return StateAction.Continue;
        }


        public override void Draw(GameTime gametime, RallaNo.Graphics.EVDATIXSpriteBatch batch, RallaNo.Stage stage)
        {
            if (!bInit)
                return;

            // On the post-effects stage with film grain present, the clear, world and score
            // drawing are all captured between BeginCapture and EndCapture.
            if (stage == Stage.PostEffects && Engine.Get().FilmGrain != null)
            {
                Engine.Get().FilmGrain.BeginCapture();
            }

            Game.GraphicsDevice.Clear(Color.Black);

            RallaNo.GameWorld.GameWorld.Get().Draw(gametime, batch);

            spbatch.Begin();
            HighScoreManager.Manager.Draw(spbatch);
            spbatch.End();

            if (stage == Stage.PostEffects && Engine.Get().FilmGrain != null)
            {
                Engine.Get().FilmGrain.EndCapture();
            }

            base.Draw(gametime, batch, stage);
        }


        public override StateAction Exit(GameTime gameTime)
        {
            // Audio is purged before the base class handles leaving the state.
            EVDATIXAudioSystem.Purge();
            return base.Exit(gameTime);
        }

    }
}
