/*
 * Runs one play session as a State. Enter loads the level, resets characters, lifts and the map
 * screen, hooks the overlay draw, and starts a fade plus a three second start timer. During runs
 * each frame. It sets door models from visitor states, toggles pause on P, sets up the tutorial
 * once the timer expires, and updates characters only after that. Exit clears the shared managers
 * and unhooks DrawOverlay, so each Enter must be paired with an Exit. During returns End once
 * CharacterManager.bGameOver is set.
 */
namespace Carrion.MainStates {
	using System;
	using System.Threading;
	using RallaNo;
	using RallaNo.Camera;
	using RallaNo.GameWorld;
	using RallaNo.Graphics;
	using RallaNo.Input;
	using RallaNo.MapEngine;
	using Carrion.Entities;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework.Input;

	using Rectangle = Microsoft.Xna.Framework.Rectangle;
	using Timer = RallaNo.Timer;
	using Color = Microsoft.Xna.Framework.Graphics.Color;
	
	public class InGameState : State {
		
		/// <summary>
		/// Expires three seconds after Enter; During checks it together with bGameStarted so the
		/// tutorial setup runs only once.
		/// </summary>
		private Timer GameStartTimer = new Timer();
		private bool bGameStarted;
		
		public PlayerEntity Player;
		private Map Map = new Map();
		
		private SpriteBatch spbatch;
		
		public InGameState(CarrionGame Game, SpriteBatch spbatch) {
			this.spbatch = spbatch;
			this.Game = Game;
		}

		private CarrionGame Game;

		private Menu PauseMenu = new Menu();

		public override StateAction Enter(GameTime gameTime) {
			bGameStarted = false;


			// Models and audio are purged before CreateTestMap, so the new level starts with empty
			// managers.
			ModelManager.Purge();
			EVDATIXAudioSystem.Purge();
			CreateTestMap();
			

			// Clear the game-over flag first, because During ends the state as soon as it is true.
			CharacterManager.bGameOver = false;
			CharacterManager.Reset();
			CharacterManager.SetupStartZombies();

			LiftManager.CreateSystem();

			MapScreen.Init();
			
			// Exit removes this handler, so each Enter adds it only once.
			Engine.Get().OverlayDraw += DrawOverlay;
			
			
			SmartCamera.Cam.Update(gameTime);

			



			
			EVDATIXAudioSystem.PlaySoundRepeat("rag", 0.8f);
			


			

			// Index 0 is Continue and index 1 is Quit, and During's pause menu handling relies on
			// this order.
			PauseMenu.Items.Add(new MenuItem("Continue", Color.White, new Color(0, 0, 0, 0)));
			PauseMenu.Items.Add(new MenuItem("Quit", Color.White, new Color(0, 0, 0, 0)));
			
			// The two calls differ only in the last argument: 300 with the tutorial, 800 without.
			if(!TutorialManager.bDoTutorial)
				SmartCamera.Cam.MoveToCharacterAtAngle( gameTime,  CharacterManager.Player, -10f,0f,0f, 0, 800);
			else
				SmartCamera.Cam.MoveToCharacterAtAngle( gameTime,  CharacterManager.Player, -10f,0f,0f, 0, 300);



			// The fade starts fully opaque at 255, waits 3.0, then fades to 0 over 1.5.
			// DrawOverlay hides icons until the alpha reaches 0.
			FadeOut.SetA(255f);
			FadeOut.SetFadeDelay(3.0f);
			FadeOut.SetFadeDuration(1.5f);
			FadeOut.FadeTo(0f);
			
			GameStartTimer.SetSecondsToExpire(3f);
			GameStartTimer.Start();

			if(Globals.NarrationLevel >= 2)
				CharacterManager.Player.Play3DAnim("LabIdle", true);

			return StateAction.Continue;
		}
		
		public override StateAction During(GameTime gameTime) {
			
			// When no tutorial stage is active, the camera follows the player every frame.
			if(TutorialManager.TutorialStage == null)
				SmartCamera.Cam.FollowTarget = CharacterManager.Player;
			
			// Doors 1 to 5 match the visitor slots. A door is Open only while its visitor is
			// WaitingForFriend or GettingEaten, and Closed otherwise, including when the slot is
			// empty.
			for (int x = 1; x < 6; x++) {
					Visitor v = CharacterManager.GetVisitorAtDoor(x);
					if (v == null) {
						ModelManager.GetModelInstance("Door" + Convert.ToString(x)).RunController("Closed", false);
						continue;
					}				
					if(v.State == (int)VisitorStates.WaitingForFriend || v.State == (int)VisitorStates.GettingEaten) {
						ModelManager.GetModelInstance("Door" + Convert.ToString(x)).RunController("Open", false);
					}
					else {
						ModelManager.GetModelInstance("Door" + Convert.ToString(x)).RunController("Closed", false);
					}
					// These two lines run only on loop passes where a visitor is at the door.
					ModelManager.GetModelInstance("Door" + 6).RunController("Open", false);
					ModelManager.GetModelInstance("Door" + 7).RunController("Open", false);
				}
			
			// bGameStarted latches to true, so the tutorial is set up once, on the first frame
			// after the timer expires.
			if(GameStartTimer.Expired && !bGameStarted) {
				bGameStarted = true;
				TutorialManager.SetupStartTutorial();


			}

			// The same P press is tested in both branches, so one press pauses and the next one
			// resumes. bPauseMenu always follows bPause here.
			if(!Globals.bPause) {
				EVDATIXAudioSystem.StopSound("phase1");
				
				if(ControlSystemManager.Get().Systems[0].Pressed(ControlSystemButtons.ButtonP)) {
					Globals.bPause = true;
					Globals.bPauseMenu = true;
				}
			}
			else {
				if(ControlSystemManager.Get().Systems[0].Pressed(ControlSystemButtons.ButtonP)) {
					Globals.bPause = false;
					Globals.bPauseMenu = false;
				
				}
			}


			// The tutorial and text keep updating while the game is paused.
			TutorialManager.Update(gameTime);

			TextManager.Update(gameTime);

			// Unpaused frames advance the world and the lifts. Characters and icons wait until the
			// start timer has fired.
			if(!Globals.bPause) {
				GameWorld.Get().Update(gameTime);

				if(bGameStarted) {
					CharacterManager.Update(gameTime);
					Iconatron.Update(Engine.Get().GraphicsDevice, SmartCamera.Cam.Projection, SmartCamera.Cam.View, 0f, gameTime);
				}
				LiftManager.Update(gameTime);
			} else {
				// While paused the world is not updated; only input, timers, chunk buffers and the
				// camera advance.
				ControlSystemManager.Get().Update();
				TimerManager.Update(gameTime);
				ChunkManager.CreateBuffers();
				ChunkManager.Update(gameTime);
				SmartCamera.Cam.Update(gameTime);
				
			}
			
			// Door models update every frame, whether or not the game is paused.
			ModelManager.UpdateAllContainingName(gameTime, "Door");

			if(Globals.bPauseMenu) {
				PauseMenu.Update(gameTime);
				// Selected is cleared after it is handled, so each choice is acted on once. Quit
				// exits the whole game instead of returning a state action.
				if(PauseMenu.Selected) {
					if(PauseMenu.SelectedIndex == 0) {
						Globals.bPauseMenu = false;
						Globals.bPause = false;
					}

					if(PauseMenu.SelectedIndex == 1) {
						Engine.Get().Game.Exit();
					}
					PauseMenu.Selected = false;
				}
			}

			// The score is drawn each frame at 140 in from the right edge and 32 down.
			TextManager.DrawText("Score: " + Convert.ToString(CharacterManager.Player.Score), TextManagerFonts.IconTextBig, Color.White, new Vector2(Engine.Get().ScreenWidth - 140, 32));
		
			MapScreen.Update(gameTime);

			// Game over ends the state; otherwise Idle keeps it running.
			if(CharacterManager.bGameOver) {
				return StateAction.End;
			}

			return StateAction.Idle;
		}
		
		/// <summary>
		/// Clears the chunks, world, tutorial, text, physics, models, icons and audio. It then sets
		/// the map to null, so Draw falls back to a black background.
		/// </summary>
		public override StateAction Exit(GameTime gameTime) {
			
			ChunkManager.ChunkList.Clear();
			
			GameWorld.Get().Clear();


			TutorialManager.AbandonTutorial();
			TutorialManager.NarrationTextList.Clear();

			TextManager.Purge();

			ChunkManager.ChunkList.Clear();
			Engine.Get().PhysicsSimulator.Clear();
			
			ModelManager.Purge();
			ModelManager.Clear();
			Iconatron.IconTrackedObjects.Clear();
			
			Engine.Get().OverlayDraw -= DrawOverlay;
			
			EVDATIXAudioSystem.Purge();

			GameWorld.Get().Map = null;
			
			return base.Exit(gameTime);
		}
		
		/// <summary>
		/// Holding Tab or LeftShift hides icons and text here, and Draw shows the map screen on
		/// those same keys. Icons are drawn only after the fade reaches 0 and before game over.
		/// </summary>
		public void DrawOverlay(Object sender, OverlayDrawEventArgs e) {
			spbatch.Begin(SpriteBlendMode.AlphaBlend);
			KeyboardState state = Keyboard.GetState();
			if(state.IsKeyDown(Keys.Tab) == false) {
				if(Keyboard.GetState().IsKeyDown(Keys.LeftShift) == false) {
					if(CharacterManager.bGameOver == false && FadeOut.Alpha == 0)
						Iconatron.Draw(e.gameTime, spbatch);

					
					TextManager.Draw(e.gameTime);
					
				}
			}
			
			spbatch.End();
		}
		
		public override void Draw(GameTime gametime, EVDATIXSpriteBatch batch, Stage stage) {
			Color backgroundColor = Color.Black;
			if(GameWorld.Get().Map != null) {
				backgroundColor = GameWorld.Get().Map.BackgroundColor;
			}

			Game.GraphicsDevice.Clear(backgroundColor);
			
			
			// Film grain capture happens only at the AfterOffsets stage and only when FilmGrain
			// exists. The matching check at the end closes the capture under the same condition.
			if(stage == Stage.AfterOffsets && Engine.Get().FilmGrain != null) {
				Engine.Get().FilmGrain.BeginCapture();
			}
			
			Game.Engine.DrawViewports(gametime, batch);
			Game.Engine.DrawDebug(batch);


			spbatch.Begin(SpriteBlendMode.AlphaBlend);

			TutorialManager.Draw(gametime);

			if(Globals.bPauseMenu) {
				// The pause panel is laid out at 250,185 with size 140x100, then scaled by
				// NormalizeToScreenWidth before it is drawn in black.
				var rect = new Rectangle(250, 185, 140, 100);

				
				rect = Engine.Get().NormalizeToScreenWidth(rect);
				spbatch.Draw(RallaNo.AssetManager.Get().GetTexture("blank"), rect, Color.Black);


				// The menu is placed at half the screen width and 40 percent of the screen height.
				PauseMenu.Draw(spbatch, (int)(Engine.Get().ScreenWidth / 2), (int)(Engine.Get().ScreenHeight * 0.4f));
			}

			KeyboardState state = Keyboard.GetState();
			if(state.IsKeyDown(Keys.Tab) || Keyboard.GetState().IsKeyDown(Keys.LeftShift)) {
				MapScreen.Draw(spbatch);
			}
			
			// The fade is drawn last in this batch, so it covers everything drawn before it.
			FadeOut.Draw(gametime, spbatch);
			spbatch.End();
			
			if(stage == Stage.AfterOffsets && Engine.Get().FilmGrain != null) {
				Engine.Get().FilmGrain.EndCapture();
			}
		}

		/// <summary>
		/// Loads the level file, makes it current, places a new player at a random spawn, and puts
		/// the camera 800 above that point with a field of view of 30.
		/// </summary>
		public void CreateTestMap() {
			
			ModelManager.InstanceMap.Clear();
			
			Map = new Map();
			Map.Load(".//Content/testLevel.EVDATIX");
			GameWorld.Get().SetCurrentMap(Map);
			
			Random rand = new Random(1100);
			
			Player = new PlayerEntity();
			
			SpawnPosition SP = Map.GetRandomSpawn();
			Player.Position = new Vector2(SP.x, SP.y);
			SmartCamera.Cam.Position = new Vector3(SP.x, SP.y, 800);

			SmartCamera.Cam.CurrentFOV = 30f;
			SmartCamera.Cam.TargetFOV = 30f;
			SmartCamera.Cam.StartFOV = 30f;

			SmartCamera.Cam.MoveToPointAtAngle(new GameTime(), new Microsoft.Xna.Framework.Vector3(CharacterManager.Player.Position, 0) + new Vector3(30, -20, 50), 0f, -30, 0f, 0, 320);
			Player.CurrentLayer = SP.Layer;
			GameWorld.Get().EntityList.Add(Player);
			

		}
		
		
	}
}
