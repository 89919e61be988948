// Stand-in for XNA 3.1 (Microsoft.Xna.Framework), written from the game's callers: back buffer size of the game's window.
namespace Microsoft.Xna.Framework
{
    public class GraphicsDeviceManager
    {
        public GraphicsDeviceManager(Game game)
        {
            game.GraphicsDeviceManager = this;
        }

        public int PreferredBackBufferWidth { get; set; } = 1280;
        public int PreferredBackBufferHeight { get; set; } = 768;
    }
}
