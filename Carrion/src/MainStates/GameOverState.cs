/*
 * Shows a centred "Game Over" on black until a five-second Timer runs out or Escape or Enter is
 * newly pressed, then returns Remove. Enter arms the timer, reads the keyboard and starts FadeOut
 * fully opaque, so the screen fades in from black over one second. During checks for a skip and
 * submits the text each frame, and Draw clears to black and renders the text with the fade on top.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using RallaNo;
using RallaNo.Graphics;

namespace Carrion.MainStates
{
    /// <summary>
    /// Shows "Game Over" for a few seconds, or until Enter or Escape; the credits follow.
    /// </summary>
    public class GameOverState : State
    {
        KeyboardState lastkb;
        SpriteBatch spbatch;
        CarrionGame Game;
        Timer Timer = new Timer();

        public GameOverState(CarrionGame Game, SpriteBatch spbatch)
        {
            this.spbatch = spbatch;
            this.Game = Game;
        }

        public override StateAction Enter(GameTime gameTime)
        {
            Timer.SetSecondsToExpire(5);
            Timer.Start();

            // Reading the keyboard here means a key already held on entry, such as the Enter that
            // led here, does not count as a press.
            lastkb = Keyboard.GetState();

            FadeOut.SetA(255);
            FadeOut.SetFadeDelay(0);
            FadeOut.SetFadeDuration(1);
            FadeOut.FadeTo(0);

            return base.Enter(gameTime);
        }

        public override StateAction During(GameTime gameTime)
        {
            KeyboardState kb = Keyboard.GetState();
            bool bSkip = (kb.IsKeyDown(Keys.Escape) && lastkb.IsKeyUp(Keys.Escape)) || (kb.IsKeyDown(Keys.Enter) && lastkb.IsKeyUp(Keys.Enter));
            lastkb = kb;

            if (Timer.Expired || bSkip)
                return StateAction.Remove;

            TextManager.Update(gameTime);
            TextManager.DrawTextCentre("Game Over", TextManagerFonts.TutorialTextBig,
                Color.White, new Vector2(Engine.Get().ScreenWidth / 2, Engine.Get().ScreenHeight / 2));

            return StateAction.Stay;
        }

        public override void Draw(GameTime gametime, EVDATIXSpriteBatch batch, Stage stage)
        {
            Game.GraphicsDevice.Clear(Color.Black);

            spbatch.Begin();
            TextManager.Draw(gametime);
            // FadeOut is drawn after the text, so its alpha darkens the text while the fade-in
            // runs.
            FadeOut.Draw(gametime, spbatch);
            spbatch.End();
        }
    }
}
