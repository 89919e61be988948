/*
 * Shows the end credits over an emptied game world, one entry at a time, until Escape is pressed
 * or the list runs out. Enter clears world, chunk, physics and model data, starts the music loop
 * and fills the credit list. During advances frame counters, ticks the world, text and audio, and
 * issues centred text draws for the current entry. Draw clears to black, renders the world and
 * then the TextManager output, wrapping everything in film-grain capture for the Inside stage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using RallaNo;
using RallaNo.Camera;
using RallaNo.GameWorld;
using RallaNo.MapEngine;
using RallaNo.Physics;
using RallaNo.Graphics;

namespace Carrion.MainStates
{
    /// <summary>
    /// One credit entry. With Equal set, the title and name are both white in the medium font;
    /// otherwise the title is grey when a name exists, and the name uses the big font.
    /// </summary>
    public class Credit
    {
        public string Title;
        public string Name;
        public bool Equal;
        /// <summary>
        /// A title-only entry has an empty Name, so its title is drawn white.
        /// </summary>
        public Credit(string Title)
        {
            this.Title = Title;
            this.Name = "";
            this.Equal = false;
        }
        public Credit(string Title, string Name, bool Equal = false)
        {
            this.Title = Title;
            this.Name = Name;
            this.Equal = Equal;
        }
    }

    public class CreditsState : State
    {
        /// <summary>
        /// Frames shown so far for the current entry; timing counts During calls, not elapsed time.
        /// </summary>
        private int CreditCount = 0;
        /// <summary>
        /// Each entry lasts 600 frames: text is visible until frame 500, and the name appears after
        /// frame 150.
        /// </summary>
        private int MaxCreditTime = 600;
        private int nIndex = 0;
        /// <summary>
        /// Frames to wait before the first entry starts counting.
        /// </summary>
        private int nStartDelay = 100;
        KeyboardState lastkb;
        SpriteBatch spbatch;
        CarrionGame Game;
        private string KeepShowing = "";
        
        private List<Credit> CreditList = new List<Credit>();
        Timer Timer = new Timer();

        public CreditsState(CarrionGame Game, SpriteBatch spbatch)
		{
            this.spbatch = spbatch;
            this.Game = Game;
		}

        public override StateAction Enter(GameTime gameTime)
        {
            // Clears the previous scene so the credits play over an empty world that is still
            // updated and drawn.
            GameWorld.Get().Purge();
            ChunkManager.ChunkList.Clear();
            Engine.Get().PhysicsSimulator.Clear();
            ModelManager.Clear();

            Timer.SetSecondsToExpire(10);
            Timer.Start();

            EVDATIXAudioSystem.PlaySoundRepeat("rag4", 2.8f);

            lastkb = Keyboard.GetState();

            // Entries are added in display order.
            CreditList.Add(new Credit("This game was brought to you by", ""));
            CreditList.Add(new Credit("Pat & Robin", "Example Studios", true));
            CreditList.Add(new Credit("Inspired by the works of", "H.P. Lovecraft"));
            CreditList.Add(new Credit("Starring", "Sam 'Quill' Porter"));
            
            CreditList.Add(new Credit("Music", "Alex Morgan"));
            CreditList.Add(new Credit("Writing", "Chris Taylor"));
            CreditList.Add(new Credit("Code, Art & Design", "Pat and Robin"));
            CreditList.Add(new Credit("Concept Art & Additional Design", "Chris Taylor"));

            CreditList.Add(new Credit("Zombies", "Jamie Reed"));
            CreditList.Add(new Credit("Zombies", "Night Caller"));
            CreditList.Add(new Credit("Zombies", "The Fellow"));
            
            CreditList.Add(new Credit("Thanks to", "Example Studios Forumites"));
            CreditList.Add(new Credit("Thanks to", "CGEmpire Forumites"));
            CreditList.Add(new Credit("Thanks to", "TIGSource Forumites"));

            CreditList.Add(new Credit("and Special Thanks to", "Grimwald"));
            CreditList.Add(new Credit("and Special Thanks to", "TurnipTwo"));

            CreditList.Add(new Credit("We'll get back to work on Paws soon, Turnip!", "Promise!"));
      
            return base.Enter(gameTime);
        }

        public override StateAction During(GameTime gameTime)
        {
            // CreditCount runs only after the start delay; nStartDelay keeps decreasing below zero
            // after that.
            if(nStartDelay<=0)
                CreditCount++;

            KeyboardState kb = Keyboard.GetState();

            // Escape counts only when it is down now and was up on the previous frame. Because
            // lastkb is set in Enter, a key already held on entry does not exit.
            if (kb.IsKeyDown(Keys.Escape) && lastkb.IsKeyUp(Keys.Escape))
                return StateAction.Remove;

            lastkb = kb;
            nStartDelay--;

            // At 600 frames the counter resets and the next entry starts.
            if (CreditCount >= MaxCreditTime)
            {
                CreditCount = 0;
                nIndex++;
            }

            // Checked before any indexing, so CreditList[nIndex] below is always valid.
            if (nIndex >= CreditList.Count)
                return StateAction.Remove;

            GameWorld.Get().Update(gameTime);
            TextManager.Update(gameTime);
            EVDATIXAudioSystem.Update(gameTime);
            
            // Text is hidden during the start delay and in each entry's last sixth (frames
            // 500–599). The exception is when the next entry shares the title, for example the
            // first of the two "Thanks to" pairs, which then stays visible throughout. This
            // exception applies only below index Count-2.
            if ((CreditCount < (MaxCreditTime - (MaxCreditTime / 6)) && nStartDelay <= 0) || (nIndex<CreditList.Count-2 && CreditList[nIndex].Title == CreditList[nIndex+1].Title))
            {
                if (CreditList[nIndex].Equal)
                {
                    TextManager.DrawTextCentre(CreditList[nIndex].Title, TextManagerFonts.TutorialTextMed,
                        Color.White, new Vector2(Engine.Get().ScreenWidth / 2, Engine.Get().ScreenHeight / 2 - 24));

                    // The name appears only after frame 150, a quarter of the entry's time.
                    if (CreditCount > (MaxCreditTime / 4))
                        TextManager.DrawTextCentre(CreditList[nIndex].Name, TextManagerFonts.TutorialTextMed,
                            Color.White, new Vector2(Engine.Get().ScreenWidth / 2, Engine.Get().ScreenHeight / 2 + 24));
                }
                else
                {
                    // When a name is present the title is dimmed to grey; a title alone is drawn
                    // white.
                    if (CreditList[nIndex].Name != "")
                        TextManager.DrawTextCentre(CreditList[nIndex].Title, TextManagerFonts.TutorialTextMed,
                            new Color(170, 170, 170), new Vector2(Engine.Get().ScreenWidth / 2, Engine.Get().ScreenHeight / 2 - 24));
                    else
                        TextManager.DrawTextCentre(CreditList[nIndex].Title, TextManagerFonts.TutorialTextMed,
                            Color.White, new Vector2(Engine.Get().ScreenWidth / 2, Engine.Get().ScreenHeight / 2 - 24));


                    if (CreditCount > (MaxCreditTime / 4))
                        TextManager.DrawTextCentre(CreditList[nIndex].Name, TextManagerFonts.TutorialTextBig,
                            Color.White, new Vector2(Engine.Get().ScreenWidth / 2, Engine.Get().ScreenHeight / 2 + 24));        
                }
            }

            return StateAction.Stay;
        }

        public override StateAction Exit(GameTime gameTime)
        {
            return base.Exit(gameTime);
        }

        public override void Draw(GameTime gametime, EVDATIXSpriteBatch batch, Stage stage)
        {
            // Film-grain capture wraps all drawing only for the Inside stage, and only when the
            // engine has a film-grain effect.
            if (stage == Stage.Inside)
            {
                if (Engine.Get().FilmGrain != null)
                    Engine.Get().FilmGrain.BeginCapture();
            }

            Game.GraphicsDevice.Clear(Color.Black);
            GameWorld.Get().Draw(gametime, batch);

            spbatch.Begin();
            TextManager.Draw(gametime);
            spbatch.End();

            if (stage == Stage.Inside)
            {
                if (Engine.Get().FilmGrain != null)
                    Engine.Get().FilmGrain.EndCapture();
            }
        }
    }
}
