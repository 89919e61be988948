using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using RallaNo;
using RallaNo.Graphics;
using Carrion.MainStates;

using Xclna.Xna.Animation;

using Microsoft.Xna.Framework.Graphics;

namespace Carrion
{
    public class CarrionGame : EVDATIXGame
    {
        public static CarrionGame Game;

        public override void InitaliseGameStates()
        {
            SpriteBatch SB = new SpriteBatch(GraphicsDevice);

            // Setup audio
            EVDATIXAudioSystem.DisableSound(false);

            IntroState IS = new IntroState(this, SB);
            AddState(IS);//will play intro and pass context onto menu, optional if loaded post this

            MainMenuState MMS = new MainMenuState(this, SB, IS);//State for Main Menu
            AddState(MMS);

            InGameState IGS = new InGameState(this, SB);//State for the main game (main gameplay)
            AddState(IGS);

            GameOverState GOS = new GameOverState(this, SB);//State for the game over screen (game is over)
            AddState(GOS);

            CreditsState CS = new CreditsState(this, SB);//State for the credits screen (after game is won)
            AddState(CS);

            HighScoreState HSS = new HighScoreState(this, SB);//State for the highscore screen
            AddState(HSS);
        }

        public override SpriteTemplateStore GetNewSpriteTemplateStore()
        {
            return new CarrionSpriteTemplates();
        }

        public override void OnInitialise()
        {
            Game = this;
        }
    }
}
