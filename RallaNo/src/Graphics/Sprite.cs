using Microsoft.Xna.Framework.Graphics;

namespace RallaNo.Graphics
{
    /// <summary>
    /// A sprite made from a template, or from a texture (or part of one) as a single frame.
    /// </summary>
    public class Sprite
    {
        SpriteTemplate Template;
        TextureFrame Frame;

        public Sprite(SpriteTemplate template)
        {
            Template = template;
        }

        public Sprite(Texture2D texture)
        {
            Frame = new TextureFrame(texture);
        }

        public Sprite(Texture2D texture, RectangleF rect)
        {
            Frame = new TextureFrame(texture, rect);
        }
    }
}
