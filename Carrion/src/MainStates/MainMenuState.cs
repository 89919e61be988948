using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using RallaNo;
using RallaNo.GameWorld;
using RallaNo.Input;
using RallaNo.Camera;
using RallaNo.Graphics;
using Microsoft.Xna.Framework.Input;


#if XBOX360


#endif

namespace Carrion.MainStates
{
   public class MainMenuState : State
   {
       private const float fTimeToSwipeMax = 1000;
       SpriteBatch spbatch;


       int nDoMusic = 0;

       Timer Timer = new Timer();
       Timer LogoTimer = new Timer();
       TextBox NarrationText ;
       float fTimeToSwipe = fTimeToSwipeMax;
       float fStartX;
       float fEndX;
       float fCurrentX;

       Menu CurrentMenu;
       Menu MainMenu=new Menu();
       Menu NarrationMenu=new Menu();

       IntroState IntroState;

       Color col;

       CreditsState Credits = null;

       bool bRunning = false;

       bool bStarting = false;

       CarrionGame Game;

       public MainMenuState(CarrionGame Game, SpriteBatch spbatch, IntroState IntroState)
       {
           CurrentMenu = MainMenu;
           this.spbatch = spbatch;
           this.Game = Game;

           this.IntroState = IntroState;
       }
       public override StateAction Enter(GameTime gameTime)
       {
           bStarting = false;

           MainMenu = new Menu();
           NarrationMenu = new Menu();

           TextManager.Purge();

           if (Microsoft.Win32.Registry.GetValue("HKEY_CURRENT_USER\\Software\\Fabrikam Studio\\Carrion\\", "TutorialLevel", null) == null)
           {
               Microsoft.Win32.RegistryKey r = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Fabrikam Studio\\Carrion\\");
               r.SetValue("TutorialLevel", "3");
               r.Close();
           }
           else
           {
               Globals.NarrationLevel = Convert.ToInt32((string)Microsoft.Win32.Registry.GetValue("HKEY_CURRENT_USER\\Software\\Fabrikam Studio\\Carrion\\", "TutorialLevel", "3"));
           }

           bRunning = true;

           MainMenu.Items.Add(new MenuItem("Start Game", Color.White, new Color(0, 0, 0, 0)));
           MainMenu.Items.Add(new MenuItem("Credits", Color.White, new Color(0, 0, 0, 0)));
           MainMenu.Items.Add(new MenuItem("Exit", Color.White, new Color(0, 0, 0, 0)));

           NarrationMenu.Items.Add(new MenuItem("Tutorial Narration", Color.White, new Color(0, 0, 0, 0)));
           NarrationMenu.Items.Add(new MenuItem("Medium Narration", Color.White, new Color(0, 0, 0, 0)));
           NarrationMenu.Items.Add(new MenuItem("Low Narration", Color.White, new Color(0, 0, 0, 0)));
           NarrationMenu.Items.Add(new MenuItem("No Narration", Color.White, new Color(0, 0, 0, 0)));

           NarrationMenu.Font = AssetManager.Get().GetFont("fonts/TutorialText800");

           NarrationMenu.SelectedIndex = 3 - Globals.NarrationLevel ;

           FadeOut.SetA(0);

           CurrentMenu = MainMenu;
           CurrentMenu.Selected = false;

           TutorialManager.AbandonTutorial();

           TutorialManager.NarrationTextList.Clear();

           return base.Enter(gameTime);
       }


       public override StateAction During(GameTime gameTime)
       {
           if (FadeOut.Alpha >= 255 && bStarting)
           {
               return StateAction.StateAction_Change;
           }

           if (Credits != null)
           {
               if (Credits.During(gameTime) == StateAction.StateAction_Change)
               {
                   Engine.Get().OverlayDraw += new Engine.OverlayDrawHandler(IntroState.DrawOverlay);

                   Credits = null;

                   EVDATIXAudioSystem.Purge();

                   EVDATIXAudioSystem.PlaySoundRepeat("phase1", 2.5f);
               }
               return StateAction.StateAction_Keep;
           }

           RallaNo.Input.ControlSystemManager.Get().Update();

           if (!bStarting)
           {
               CurrentMenu.Update(gameTime);
           }
           

           if (NarrationMenu.Selected == true)
           {
               if (NarrationMenu.SelectedIndex == 0)
               {
                   Globals.NarrationLevel = 3;
               }
               else if (NarrationMenu.SelectedIndex == 1)
               {
                   Globals.NarrationLevel = 2;
               }
               else if (NarrationMenu.SelectedIndex == 2)
               {
                   Globals.NarrationLevel = 1;
                   TutorialManager.bDoTutorial = false;
               }
               else if (NarrationMenu.SelectedIndex == 3)
               {
                   Globals.NarrationLevel = 0;
                   EVDATIXAudioSystem.AllowNarration = false;
                   TutorialManager.bDoTutorial = false;
               }

               NarrationMenu.Selected = false;

               Microsoft.Win32.Registry.SetValue("HKEY_CURRENT_USER\\Software\\Fabrikam Studio\\Carrion\\", "TutorialLevel", Convert.ToString(Globals.NarrationLevel));

               FadeOut.SetA(0);
               FadeOut.SetFadeDelay(0);
               FadeOut.SetFadeDuration(3);
               FadeOut.FadeTo(255);
               bStarting = true;

               
               return StateAction.StateAction_Keep;
           }

           if (MainMenu.Selected == true)
           {

               if (MainMenu.SelectedIndex == 0)
               {
                   CurrentMenu = NarrationMenu;
                   MainMenu.Selected = false;
                   CurrentMenu.Selected = false;
               }
               else if (MainMenu.SelectedIndex == 1)
               {
                   Credits = new CreditsState(Game, spbatch);
                   Credits.Enter(gameTime);

                   EVDATIXAudioSystem.Purge();

                   EVDATIXAudioSystem.PlaySoundRepeat("rag4", 2.5f);

                   MainMenu.Selected = false;
                   MainMenu.SelectedIndex = 0;

                   Engine.Get().OverlayDraw -= new Engine.OverlayDrawHandler(IntroState.DrawOverlay);
                   return StateAction.StateAction_Keep;
               }
               else if (MainMenu.SelectedIndex == 2)
               {
                   Engine.Get().Game.Exit();
               }


               MainMenu.Selected = false;
               
           }


           KeyboardState keyState = Keyboard.GetState();

           if (bStarting)
           {
               IntroState.bStarting = true;
           }
           else
           {
               IntroState.bStarting = false;
           }

           RallaNo.Input.ControlSystemManager.Get().Update();

           EVDATIXAudioSystem.Update(gameTime);

           RallaNo.GameWorld.GameWorld.Get().Update(gameTime);

           TextManager.Update(gameTime);

           IntroState.inst.Update(gameTime);

           SmartCamera.Cam.Update(gameTime);

           return StateAction.StateAction_Keep;
       }

       private void IntroState_AnimationEnded(object sender, EventArgs e)
       {

       }

       public override StateAction Exit(GameTime gameTime)
       {


           Engine.Get().OverlayDraw -= new Engine.OverlayDrawHandler(IntroState.DrawOverlay);


           bRunning = false;

           return base.Exit(gameTime);
       }

       public void DrawOverlay(object sender, OverlayDrawEventArgs e)
       {

           if (bRunning == false)
           {
               return;
           }

           if (Credits != null)
           {
               return;
           }

           Rectangle r = new Rectangle(0, -200, (int)(Engine.Get().ScreenWidth), (int)(Engine.Get().ScreenHeight));

           Rectangle r2 = new Rectangle(0, 0, AssetManager.Get().GetTexture("UI/Title_Logo_Big").Width, AssetManager.Get().GetTexture("UI/Title_Logo_Big").Height);

           r.Inflate(-140, -140);


           bool col = true;


           Color blackTrans = new Color(0, 0, 0, 180);
           Texture2D bg = AssetManager.Get().GetTexture("blank");

           if (col)
           {
               spbatch.Begin(SpriteBlendMode.AlphaBlend);

               if (bStarting)
               {
                   spbatch.Draw(AssetManager.Get().GetTexture("UI/Title_Logo_Big"), r, r2, new Color(255, 255, 255, (byte)(255 - FadeOut.Alpha)));
               }
               else
               {
                   spbatch.Draw(AssetManager.Get().GetTexture("UI/Title_Logo_Big"), r, r2, Color.White);
               }
               spbatch.End();
           }
       }

       public override void Draw(GameTime gametime, EVDATIXSpriteBatch batch, Stage stage)
       {
           if (Credits!=null)
           {
               Credits.Draw(gametime, batch, stage);
               return;
           }

           if (stage == Stage.Post && Engine.Get().FilmGrain != null)
           {
               Engine.Get().FilmGrain.BeginCapture();
           }


           Texture2D bg = AssetManager.Get().GetTexture("blank");

           Engine.Get().GraphicsDevice.Clear(Color.Black);
           RallaNo.GameWorld.GameWorld.Get().Draw(gametime,batch);

           if (stage == Stage.Post)
           {
               RallaNo.MapEngine.ModelManager.Draw(gametime);
           }

           
           spbatch.Begin(SpriteBlendMode.AlphaBlend);
           Rectangle r = new Rectangle(0, 0, (int)(Engine.Get().ScreenWidth), (int)(Engine.Get().ScreenHeight));
           spbatch.Draw(bg, r, new Color(0, 0, 0, 180));

           CurrentMenu.Draw(spbatch, (int)(Engine.Get().ScreenWidth / 2), (int)(Engine.Get().ScreenHeight * .5f));
           TextManager.Draw(gametime);
           FadeOut.Draw(gametime, spbatch);
           spbatch.End();


           if (stage == Stage.Post)
           {
               if (Engine.Get().FilmGrain != null)
               {
                   Engine.Get().FilmGrain.EndCapture();
               }
           }

       }
    }
}
