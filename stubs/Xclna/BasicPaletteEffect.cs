// Stand-in for the Xclna XNA animation library, written from the engine's callers: the skinning effect of a loaded model.
using Microsoft.Xna.Framework.Graphics;

namespace Xclna.Xna.Animation
{
    public sealed class BasicPaletteEffect : Effect
    {
        BasicPaletteEffect()
        {
        }

        public Texture2D Texture { get; }
    }
}
