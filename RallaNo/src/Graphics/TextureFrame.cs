using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Windows.Forms;

namespace RallaNo.Graphics
{
    /// <summary>
    /// One frame of a TextureObject. Stores a texture, the origin of the texture, and the specific rectangle on the texture
    /// that is the drawing target.
    /// </summary>
    public class TextureFrame
    {
        private bool UseRect;
        public Texture2D Texture;
        public RectangleF Rectangle;
        public float Width = 0;
        public float Height = 0;
        public float Rotation = 0;
        private bool FlipHorizontal;
        private bool FlipVertical;
        /// <summary>
        /// The origin of the texture (for drawing rotation and such)
        /// </summary>
        public Vector2 Origin = new Vector2(0, 0);

        public TextureFrame(Texture2D texture)
        {
            Texture = texture;
            UseRect = false;
            Width = Texture.Width;
            Height = Texture.Height;
        }

        public TextureFrame(Texture2D texture, RectangleF srcRect)
        {
            Texture = texture;
            UseRect = true;
            Rectangle = srcRect;
            Width = Rectangle.Width;
            Height = Rectangle.Height;
        }

        private void DoPrivateDraw(EVDATIXSpriteBatch batch, RectangleF destRect, Color colour, float Angle)
        {
            this.Rotation = Angle;
            if (UseRect)
            {
                batch.Draw(Texture, destRect, Rectangle, colour, Rotation, this.Origin, RallaNo.Engine.Get().CurrentSpriteDrawDepth, FlipHorizontal, FlipVertical,
                    RallaNo.Engine.Get().CurrentSpriteZWidth);
            }
            else
            {
                batch.Draw(Texture, destRect, null, colour, Rotation, this.Origin, RallaNo.Engine.Get().CurrentSpriteDrawDepth, FlipHorizontal, FlipVertical, 
                    RallaNo.Engine.Get().CurrentSpriteZWidth);
            }
        }

        /// <summary>
        /// Draws the TextureFrame to the target rectangle with the specified colour.
        /// </summary>
        public void Draw(EVDATIXSpriteBatch batch, RectangleF destRect, Vector2 Origin, Color colour, float Angle)
        {
            this.FlipHorizontal = false;
            this.FlipVertical = false;
            this.Origin = Origin;

            DoPrivateDraw(batch, destRect, colour, Angle);
        }

        public void Draw(EVDATIXSpriteBatch batch, RectangleF destRect, Vector2 Origin, Color colour, float Angle, bool FlipHorizontal, bool FlipVertical)
        {
            this.FlipVertical = FlipVertical;
            this.FlipHorizontal = FlipHorizontal;
            this.Origin = Origin;

            DoPrivateDraw(batch, destRect, colour, Angle);
        }
    }
}
