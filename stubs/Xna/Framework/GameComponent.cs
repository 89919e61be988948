// Stand-in for XNA 3.1 (Microsoft.Xna.Framework), written from the game's callers: components the Game updates and draws.
using System;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework
{
    public interface IGameComponent
    {
    }

    public class GameComponentCollection : Collection<IGameComponent>
    {
    }

    public class GameComponent : IGameComponent, IDisposable
    {
        /// <summary>
        /// The game argument is ignored; XNA keeps it as the component's Game property.
        /// </summary>
        public GameComponent(Game game)
        {
        }

        public bool Enabled { get; set; } = true;

        public virtual void Update(GameTime gameTime)
        {
        }

        public void Dispose()
        {
        }
    }

    public class DrawableGameComponent : GameComponent
    {
        public DrawableGameComponent(Game game) : base(game)
        {
        }

        public bool Visible { get; set; } = true;

        public virtual void Draw(GameTime gameTime)
        {
        }
    }
}
