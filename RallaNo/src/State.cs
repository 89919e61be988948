using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RallaNo.Graphics;

namespace RallaNo
{
    /// <summary>
    /// A state of a game or tutorial machine: entered, run each frame, left, drawn.
    /// </summary>
    public class State
    {
        public virtual StateAction Enter(GameTime gameTime)
        {
            return StateAction.saContinue;
        }

        public virtual StateAction During(GameTime gameTime)
        {
            return StateAction.saContinue;
        }

        public virtual StateAction Exit(GameTime gameTime)
        {
            return StateAction.saContinue;
        }

        public virtual void Draw(GameTime gameTime, EVDATIXSpriteBatch batch, Stage stage)
        {
        }

        public virtual void Draw(GameTime gameTime, SpriteBatch batch, Stage stage)
        {
        }
    }
}
