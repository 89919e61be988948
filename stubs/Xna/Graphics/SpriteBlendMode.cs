// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics), written from the game's callers.
namespace Microsoft.Xna.Framework.Graphics
{
    public enum SpriteBlendMode
    {
        AlphaBlend
    }
}
