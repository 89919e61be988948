// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics), written from the game's callers: paints sprites and text into the back buffer at once.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Microsoft.Xna.Framework.Graphics
{
    public class SpriteBatch
    {
        readonly GraphicsDevice device;

        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            device = graphicsDevice;
        }

        /// <summary>
        /// Empty, as each Draw paints at once, so a Draw without Begin works here, where XNA throws
        /// InvalidOperationException.
        /// </summary>
        public void Begin()
        {
        }

        /// <summary>
        /// The blend mode is ignored and sprites paint with ordinary alpha blending; XNA's Additive
        /// mode adds colours instead.
        /// </summary>
        public void Begin(SpriteBlendMode blendMode)
        {
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
            Draw(texture, destinationRectangle, null, color);
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            Paint(texture, new RectangleF(position.X, position.Y, texture.Width, texture.Height), null, color);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color)
        {
            Rectangle d = destinationRectangle;
            Paint(texture, new RectangleF(d.X, d.Y, d.Width, d.Height), sourceRectangle, color);
        }

        // The texture (or its source part) scaled into the target, each channel multiplied by the colour.
        void Paint(Texture2D texture, RectangleF target, Rectangle? sourceRectangle, Color color)
        {
            Rectangle s = sourceRectangle ?? new Rectangle(0, 0, texture.Width, texture.Height);
            // Nothing to see; an empty area would also abort the native drawing library.
            if (color.A == 0 || target.Width == 0 || target.Height == 0 || s.Width <= 0 || s.Height <= 0)
                return;
            Bitmap image = texture.Bitmap;
            System.Drawing.Rectangle part = new System.Drawing.Rectangle(s.X, s.Y, s.Width, s.Height);
            bool bTinted = color.R + color.G + color.B + color.A < 4 * 255;
            if (bTinted)
            {
                image = new Bitmap(s.Width, s.Height, PixelFormat.Format32bppPArgb);
                using (ImageAttributes tint = new ImageAttributes())
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(image))
                {
                    tint.SetColorMatrix(new ColorMatrix { Matrix00 = color.R / 255f, Matrix11 = color.G / 255f, Matrix22 = color.B / 255f, Matrix33 = color.A / 255f });
                    g.DrawImage(texture.Bitmap, new System.Drawing.Rectangle(0, 0, s.Width, s.Height), s.X, s.Y, s.Width, s.Height, GraphicsUnit.Pixel, tint);
                }
                part.Location = System.Drawing.Point.Empty;
            }
            if (target.Width == s.Width && target.Height == s.Height)
                device.Graphics.DrawImage(image, (int)target.X, (int)target.Y, part, GraphicsUnit.Pixel);
            else
            {
                // Scaled through a brush that mirrors at its edges, which keeps the borders solid (a scaled DrawImage fades them here).
                using (TextureBrush brush = new TextureBrush(image, WrapMode.TileFlipXY, part))
                {
                    brush.TranslateTransform(target.X, target.Y);
                    brush.ScaleTransform(target.Width / s.Width, target.Height / s.Height);
                    device.Graphics.FillRectangle(brush, target);
                }
            }
            if (bTinted)
                image.Dispose();
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            // Any character is drawn through the GDI+ font; XNA throws ArgumentException for a
            // character its SpriteFont lacks when no DefaultCharacter is set.
            using (SolidBrush brush = new SolidBrush(color.ToDrawing()))
                device.Graphics.DrawString(text, spriteFont.Font, brush, position.X, position.Y, SpriteFont.Format);
        }

        public void End()
        {
        }
    }
}
