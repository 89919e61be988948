/*
 * Runs the game's opening sequence as a state. Enter loads the intro models, fonts, camera path,
 * credit list and a fade-in from black, and hooks DrawOverlay onto the engine's overlay event.
 * During is polled each frame and drives everything from a chain of timers: three seconds in,
 * narration and the model animation start and arm the 58-second credit delay and the 96-second
 * logo timer; once credits begin, further timers darken the scene and lift the logo. The logo is
 * wiped in by fCurrentX, which DrawOverlay uses to crop it, while Draw renders the scene under a
 * translucent black layer. The state pops once the wipe, drift and narration are all done, or at
 * once on Start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using RallaNo.MapEngine;
using RallaNo;
using RallaNo.Camera;
using RallaNo.Graphics;
using RallaNo.Input;
using RallaNo.GameWorld;


namespace Carrion.MainStates
{
    public class IntroState : State 
    {
        private Timer Timer = new Timer();
        private Timer LogoTimer = new Timer();
        private Timer DelayTimer = new Timer();
        /// <summary>
        /// Length of the logo wipe in milliseconds; fTimeToSwipe counts down from it once LogoTimer
        /// expires.
        /// </summary>
        const float fTimeToSwipeMax = 1000;
        float fTimeToSwipe = fTimeToSwipeMax;
        const float fTimeToFadeMax = 300;
        float fTimeToFade = fTimeToFadeMax;
        /// <summary>
        /// The logo's vertical offset in DrawOverlay; DriftUpTimer moves LogoCurrentPos from
        /// LogoStartPos to here, 150 pixels higher.
        /// </summary>
        Vector2 LogoEndPos = new Vector2(0, -200.0f);
        Vector2 LogoStartPos = new Vector2(0, -50.0f);
        Vector2 LogoCurrentPos = new Vector2(0, -50.0f);
        SpriteBatch spbatch;

		/// <summary>
		/// Length of each credit's slot, counted in calls to During rather than in seconds; a
		/// credit is visible only in the first 500 calls of its 600.
		/// </summary>
		int MaxCreditTime = 600;
		/// <summary>
		/// Counted down once per During call after CreditDelay expires, so nothing is drawn for the
		/// first 100 calls.
		/// </summary>
		int nStartDelay = 100;
        String KeepShowing = "";
		List<Credit> CreditList = new List<Credit>();
		Timer CreditTimer = new Timer();
        Timer CreditDelay = new Timer();
		Timer TotalIntroDelay = new Timer();

        RallaNo.StopwatchTimer DriftUpTimer = new StopwatchTimer();
        RallaNo.StopwatchTimer FadeOutTimer = new StopwatchTimer();

        public AnimatedModelInstance inst;
        AnimatedModelInstance inst2;

        /// <summary>
        /// 0 until the narration block in During has run, then 1, so that block runs once per
        /// Enter.
        /// </summary>
        int nDoMusic;
        TextBox NarrationText;

        float fStartX;
        float fEndX;

        bool bStartedCredits = false;

        /// <summary>
        /// Screen X of the logo wipe edge: screen width hides the logo, 0 shows all of it.
        /// </summary>
        float fCurrentX;
        /// <summary>
        /// Alpha, from 0 to 180, of the black layer col that Draw lays over the scene.
        /// </summary>
        float fCurrentA;
        Color col;
        bool bRunning;
		int CreditCount = 0;

        /// <summary>
        /// Index into CreditList of the current credit; once it passes the end, no credit is drawn.
        /// </summary>
        int nIndex = 0;
        KeyboardState lastkb;
        public bool bStarting = false;
        CarrionGame Game;

        public IntroState(CarrionGame Game, SpriteBatch spbatch)
        {
            this.spbatch = spbatch;
            this.Game = Game;
        }

        public override StateAction Enter(GameTime gameTime)
        {
            // The narration block in During waits for this three-second delay.
            DelayTimer.SetSecondsToExpire(3.0f);
            DelayTimer.Start();

            bStarting = false;

            bStartedCredits = false;
            // Clears loaded models before the two instances below are created.
            RallaNo.MapEngine.ModelManager.Purge();

            bRunning = true;
            // DrawOverlay now runs on every engine overlay pass; it reads fCurrentX and
            // LogoCurrentPos set in During.
            Engine.Get().OverlayDraw += new Engine.OverlayDrawHandler(DrawOverlay);

            // Starting the wipe edge at the full screen width keeps the logo hidden until the wipe
            // runs.
            fStartX = Engine.Get().ScreenWidth;
            fCurrentX = fStartX;
            fCurrentA = 0.0f;

            // Reset the timers.
            FadeOutTimer.Reset();
            DriftUpTimer.Reset();
            CreditTimer.Reset();
            CreditDelay.Reset();
            TotalIntroDelay.Reset();

            fEndX = 0;

            Texture2D texBlank = AssetManager.Get().GetTexture("blank");

			SpriteFont used=null;
			// Picks the narration font by screen width: an 800-wide screen gets TutorialText800, a
			// 1280-wide screen gets TutorialTextBig.
			if(Engine.Get().ScreenWidth<=640)
			{
				used=AssetManager.Get().GetFont("fonts/TutorialText640");
			}
            else if (Engine.Get().ScreenWidth <= 800)
            {
                used = AssetManager.Get().GetFont("fonts/TutorialText800");
            }
            else if (Engine.Get().ScreenWidth <= 1024)
            {
                used = AssetManager.Get().GetFont("fonts/TutorialText");
            }
			else
			{
				used=AssetManager.Get().GetFont("fonts/TutorialTextBig");
			}


            TotalIntroDelay.SetSecondsToExpire(105.0f);


            col = new Color(0, 0, 0, 0);

            TextManager.Initialise(spbatch, texBlank);
			TutorialManager.Inititalise(spbatch,used);

            CharacterManager.Init();

			// inst is the model whose Intro and Loop controllers this state drives; inst2 is a
			// second model, set unlit below.
			inst = RallaNo.MapEngine.ModelManager.CreateAnimModelInstance("Log", "models/Log_Intro_Anim", 
				new Vector3(0.0f, 0.0f, 0.0f),
				new Vector3(0.0f, -105.0f, 180.0f), true);

			inst.Animator.bStopAfterFirstFrame = true;

            inst2 = RallaNo.MapEngine.ModelManager.CreateAnimModelInstance("Scene", "models/IntroScene",
                new Vector3(0.0f, 0.0f, 0.0f),
                new Vector3(0.0f, -105.0f, 180.0f));

			// Run the start animation.
			inst.RunController("Intro", false);
            fTimeToSwipe = fTimeToSwipeMax;

			inst.AmbientLightColor=new Vector3(0.3f,0.3f,0.3f);
            inst2.AmbientLightColor = new Vector3(0.0f, 0.0f, 0.0f);
            inst2.bLight = false;

            EVDATIXAudioSystem.Purge();

            Timer.SetSecondsToExpire(5.0f);
            Timer.Start();

            LogoTimer.Start();

            SmartCamera.Cam.Init();

            // Places the camera at its start pose, then queues three further moves for it to play
            // in turn.
            SmartCamera.Cam.MoveToPointAtAngle(gameTime, new Vector3(0.0f, -50.0f, 0.0f),
                Quaternion.CreateFromYawPitchRoll(MathHelper.ToRadians(120.0f), MathHelper.ToRadians(0.0f), MathHelper.ToRadians(0.0f)),
                0, 260);

            SmartCamera.Cam.QueueMoveToAngle(new Vector3(10.0f, -50.0f, 0.0f), 5.0f, 140.0f, 0, 59, 260.0f, 35.0f);
            SmartCamera.Cam.QueueMoveToAngle(new Vector3(10.0f, -50.0f, 0.0f), -15.0f, 140.0f, 0, 30, 260.0f, 35.0f);
            SmartCamera.Cam.QueueMoveToAngle(new Vector3(10.0f, -50.0f, 0.0f), -5.0f, 90.0f, 0, 30, 360.0f, 35.0f);

			nDoMusic=0;

            fCurrentX = Engine.Get().ScreenWidth;
            fCurrentA = 0.0f;

            // The narration clip started in During is preloaded here.
            EVDATIXAudioSystem.Preload("log_intro_01");
            inst.bLight = true;
            inst.bFlipNormalZ = true;

            lastkb = Keyboard.GetState();

            // The two Equal credits draw their title big and white; the third draws a smaller grey
            // title.
            CreditList.Add(new Credit("Grimhollow Games", "", true));
            CreditList.Add(new Credit("Morrow & Vane", "", true));
            CreditList.Add(new Credit("Proudly Present", ""));

            CreditTimer.SetSecondsToExpire(10.0f);
            CreditTimer.Start();

            // The screen starts fully black and, after 1.7 s, fades to clear over 3 s, so the
            // scene fades in.
            FadeOut.SetA(255);
            FadeOut.SetFadeDelay(1.7f);
            FadeOut.SetFadeDuration(3.0f);
            FadeOut.FadeTo(0.0f);

            return base.Enter(gameTime);
        }

        public override StateAction During(GameTime gameTime)
        {
            KeyboardState kb = Keyboard.GetState();

            // Start skips the intro: it snaps the wipe, darkening and logo height to their final
            // values, replaces all audio with looping phase1 and pops.
            if (RallaNo.Input.ControlSystemManager.Get().Systems[0].Pressed(ControlSystemButtons.csStart))
            {
                fCurrentX = 0;
                fCurrentA = 180;
                LogoCurrentPos.Y = LogoEndPos.Y;
                RallaNo.EVDATIXAudioSystem.Purge();
                RallaNo.EVDATIXAudioSystem.PlaySoundRepeat("phase1", 2.5f);
                return StateAction.saPop;
            }

            RallaNo.EVDATIXAudioSystem.Update(gameTime);
            GameWorld.Get().Update(gameTime);

            TextManager.Update(gameTime);
            TutorialManager.Update(gameTime);
            inst.Update(gameTime);
            
            // Credits are sequenced per During call once the 58-second delay set in the narration
            // block has run out.
            if (CreditDelay.Expired)
            {
                nStartDelay--;
                // After 600 calls the slot ends and the next credit begins; e.g. credit 1 owns
                // calls 601 to 1200.
                if (CreditCount >= MaxCreditTime)
                {
                    CreditCount = 0;
                    nIndex++;
                }
                CreditCount++;

                GameWorld.Get().Update(gameTime);
                TextManager.Update(gameTime);
                RallaNo.EVDATIXAudioSystem.Update(gameTime);
                
                if (nIndex < CreditList.Count)
                {
                    // && binds before ||, so a credit shows during the first 500 calls of its slot
                    // once the start delay is over, or throughout when the next credit has the
                    // same title. The nIndex < Count - 2 test keeps nIndex + 1 within the list.
                    if (CreditCount < (MaxCreditTime - (MaxCreditTime / 6)) && nStartDelay <= 0 || (nIndex < CreditList.Count - 2 && CreditList[nIndex].Title == CreditList[nIndex + 1].Title))
                    {
                        if (CreditList[nIndex].Equal)
                        {
                            TextManager.DrawTextCentre(CreditList[nIndex].Title, TextManagerFonts.TutorialTextBig,
                                Color.White, new Vector2(Engine.Get().ScreenWidth / 2.0f, Engine.Get().ScreenHeight / 2.0f - 24));
                            // The name joins the title after 150 calls, 48 pixels below it.
                            if (CreditCount > MaxCreditTime / 4)
                            {
                                TextManager.DrawTextCentre(CreditList[nIndex].Name, TextManagerFonts.TutorialTextBig,
                                    Color.White, new Vector2(Engine.Get().ScreenWidth / 2.0f, Engine.Get().ScreenHeight / 2.0f + 24));
                            }
                        }
                        else
                        {
                            TextManager.DrawTextCentre(CreditList[nIndex].Title, TextManagerFonts.TutorialTextMed,
                                new Color(170, 170, 170), new Vector2(Engine.Get().ScreenWidth / 2.0f, Engine.Get().ScreenHeight / 2.0f - 24));
                            if (CreditCount > MaxCreditTime / 4)
                            {
                                TextManager.DrawTextCentre(CreditList[nIndex].Name, TextManagerFonts.TutorialTextBig,
                                    Color.White, new Vector2(Engine.Get().ScreenWidth / 2.0f, Engine.Get().ScreenHeight / 2.0f + 24));
                            }
                        }
                    }
                }
            }

			// Runs once, on the first frame of the credits: darkening starts 1.5 s later and lasts
			// 1 s, the logo drift starts 38 s later and lasts 8 s, inst blends to Loop over 300
			// ms, the narration gives way to phase1 music, and queued text is purged.
			if(CreditDelay.Expired && !bStartedCredits)
			{
                FadeOutTimer.SetSecondsTillStart(1.5f);
                FadeOutTimer.SetSecondsToRun(1.0f);
                FadeOutTimer.Start();

                DriftUpTimer.SetSecondsTillStart(38.0f);
                DriftUpTimer.SetSecondsToRun(8.0f);
                DriftUpTimer.Start();

				inst.RunBlendController("Loop", true, fTimeToFadeMax);

				inst.Start();
                RallaNo.EVDATIXAudioSystem.PlaySoundDelay("phase1", 0.8f, 2.0f);
                RallaNo.EVDATIXAudioSystem.StopSound("log_intro_01");
                TextManager.Purge();
				bStartedCredits= true;
			}

            if (DriftUpTimer.Started)
            {
                // Eases the logo upward while the drift timer runs.
                LogoCurrentPos = DriftUpTimer.Vector2SmoothStep(LogoStartPos, LogoEndPos);
            }

            if (FadeOutTimer.Started)
            {
                // Eases the overlay alpha from 0 to 180, darkening the scene to about 70% black.
                fCurrentA = FadeOutTimer.FloatSmoothStep(0, 180.0f);
                col = new Color(0, 0, 0, (byte)fCurrentA);
            }


            if (LogoTimer.Expired)
            {
                // With 16 ms frames, fTimeToSwipe goes 1000 to 984 and fInc is 0.016. After 500 ms
                // fInc is 0.5 and fCurrentX sits halfway between screen width and 0. The clamp
                // stops it at fEndX.
                fTimeToSwipe -= gameTime.ElapsedGameTime.Milliseconds;

                float fInc = fTimeToSwipeMax - fTimeToSwipe;
                fInc /= fTimeToSwipeMax;

                if (fInc > 1.0f)
                {
                    fInc = 1.0f;
                }

                fCurrentX = MathHelper.Lerp(fStartX, fEndX, fInc);
            }

            // Play a line of narration we need after the timer has expired.
			if(nDoMusic==0 && DelayTimer.Expired)
			{
				// Queues the narration captions, each with its display time in seconds.
				TutorialManager.InitNarrationText("Greetings, fair traveller. And welcome.", 4.0f);
                TutorialManager.AppendNarrationText("Welcome indeed to another terrifying deluge of a most horrific nature.", 6.0f);
                TutorialManager.AppendNarrationText("If you dare...", 2.0f);
                TutorialManager.AppendNarrationText("What price social acceptance?", 4.0f);
                TutorialManager.AppendNarrationText("The price of a two dollar coffee from a cheap corner store? ", 4.0f);
                TutorialManager.AppendNarrationText("The price of a new pair of shoes and a freshly-slicked haircut, perhaps?", 5.5f);
                TutorialManager.AppendNarrationText("For Herbert West,", 2.0f);
                TutorialManager.AppendNarrationText("that price is eternal vigilance and a soul damned for all eternity.", 6.5f);
                TutorialManager.AppendNarrationText("For Herbert has a rare talent", 2.5f);
                TutorialManager.AppendNarrationText("a talent for breathing life into those who have none...", 3.5f);
                TutorialManager.AppendNarrationText("but when the friends and family ", 1.5f);
                TutorialManager.AppendNarrationText("of those that fell foul of his horrific experiments come calling,", 4.0f);
                TutorialManager.AppendNarrationText("the price of Herbert's fate... becomes all too clear.", 4.5f);
                TutorialManager.AppendNarrationText("Join us, as we delve a little deeper into what makes Herbert West...", 6.0f);
                TutorialManager.AppendNarrationText("tick...", 4.5f);

				inst.Start();

				// When Intro finishes, the handler switches inst to the looping animation.
				inst.AnimControllerMap["Intro"].AnimationEnded += new EventHandler(IntroState_AnimationEnded);

                RallaNo.EVDATIXAudioSystem.PlayNarration("log_intro_01", 2.5f, "log_intro");

				nDoMusic=1;

				// These delays count from this frame, about three seconds after Enter.
				CreditDelay.SetSecondsToExpire(58.0f);
				LogoTimer.SetSecondsToExpire(96.0f);

				CreditDelay.Start();
				TotalIntroDelay.Start();
			}

            // Check we are done.
            if (fCurrentX <= 0 && DriftUpTimer.Expired && !RallaNo.EVDATIXAudioSystem.IsPlayingNarration())
            {
                // Ends only when all three hold: the wipe has reached 0, the drift has finished
                // and no narration is playing.
                return StateAction.saPop;
            }
            
            return StateAction.saContinue;
        }

        void IntroState_AnimationEnded(object sender, EventArgs e)
        {
            // Guards against restarting Loop when the credit branch has already blended to it.
            if (!inst.PlayingAnim("Loop"))
            {
                inst.RunBlendController("Loop", true, fTimeToFadeMax);
            }
        }

        public override StateAction Exit(GameTime gameTime)
        {
			// Leaves inst on Loop even when the state ends early through Start.
			if(!inst.PlayingAnim("Loop"))
			{
				inst.RunBlendController("Loop",true,fTimeToSwipeMax);
			}
            RallaNo.EVDATIXAudioSystem.StopSound("log_intro_01");
            bRunning = false;
            return base.Exit(gameTime);
        }

        public void DrawOverlay(object sender, OverlayDrawEventArgs e)
        {
            // The destination covers the screen, shifted by the logo's drift offset; the source is
            // the whole logo texture.
            Rectangle ScreenSize = new Rectangle(0, (int)LogoCurrentPos.Y, (int)Engine.Get().ScreenWidth, (int)Engine.Get().ScreenHeight);
            Rectangle SourceRect = new Rectangle(0, 0, AssetManager.Get().GetTexture("UI/Title_Logo_Big").Width, AssetManager.Get().GetTexture("UI/Title_Logo_Big").Height);

            // Shrinks the rectangle by 140 pixels on every side, so it is 280 pixels narrower and
            // shorter than the screen.
            ScreenSize.Inflate(-140, -140);

            bool bDraw = true;

            // Crops the part left of the wipe edge from both rectangles in the same proportion. On
            // a 1280-wide screen, left is 140 and width 1000; with fCurrentX at 640, fDelta is 500
            // and fInc 0.5, so the right half of the logo is drawn from X 640. While fInc exceeds
            // 1, nothing is drawn.
            if (ScreenSize.Left < fCurrentX)
            {
                float fDelta = fCurrentX - ScreenSize.Left;
                float fInc = fDelta / ScreenSize.Width;
                if (fInc > 1.0f)
                {
                    bDraw = false;
                }

                ScreenSize.X += (int)fDelta;
                ScreenSize.Width -= (int)fDelta;

                SourceRect.X += (int)(SourceRect.Width * fInc);
                SourceRect.Width -= (int)(SourceRect.Width * fInc);
            }

            if (bDraw)
            {
                Color col = Color.Black;

                spbatch.Begin(SpriteBlendMode.AlphaBlend);

                // When bStarting is set, the logo's opacity follows the inverse of FadeOut, so it
                // fades out as the screen fades to black.
                if (bStarting)
                {
                    spbatch.Draw(AssetManager.Get().GetTexture("UI/Title_Logo_Big"),
                        ScreenSize,
                        SourceRect,
                        new Color(255, 255, 255, (byte)(255 - FadeOut.Alpha)));
                }
                else
                {
                    spbatch.Draw(AssetManager.Get().GetTexture("UI/Title_Logo_Big"),
                        ScreenSize,
                        SourceRect,
                        Color.White);
                }
                spbatch.End();
            }
        }

        public override void Draw(GameTime gametime, EVDATIXSpriteBatch batch, RallaNo.Stage stage)
        {
			// Stage? Get our graphics device ready if it's the second one.
			if(stage==RallaNo.Stage.sScene && Engine.Get().FilmGrain!=null)
			{
				// Scene output is captured so the film grain effect can process it.
				Engine.Get().FilmGrain.BeginCapture();
			}

			Engine.Get().GraphicsDevice.Clear(Color.Black);

            Texture2D texBlank = AssetManager.Get().GetTexture("blank");

            GameWorld.Get().Draw(gametime, batch);

			if(stage==RallaNo.Stage.sScene)
			{
				// Models are drawn only in the scene stage.
				ModelManager.Draw(gametime);
			}
			
            spbatch.Begin(SpriteBlendMode.AlphaBlend);

                Rectangle ScreenRect = new Rectangle(0, 0, (int)Engine.Get().ScreenWidth, (int)Engine.Get().ScreenHeight);

                // Darkens the whole screen by the alpha that FadeOutTimer sets in During; it stays
                // clear until then.
                spbatch.Draw(texBlank, ScreenRect, col);

                // The fade layer and the text are drawn over the darkening, so captions stay
                // readable.
                FadeOut.Draw(gametime, spbatch);
                TextManager.Draw(gametime);

            spbatch.End();

			if(stage==RallaNo.Stage.sScene && Engine.Get().FilmGrain!=null)
			{
				Engine.Get().FilmGrain.EndCapture();
			}
        }
    }
}
