// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics), written from the game's callers: an image held as a System.Drawing bitmap.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Microsoft.Xna.Framework.Graphics
{
    public abstract class Texture
    {
    }

    public class Texture2D : Texture
    {
        internal readonly Bitmap Bitmap;

        Texture2D(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public int Width => Bitmap.Width;
        public int Height => Bitmap.Height;

        /// <summary>
        /// The graphicsDevice argument is ignored in this stub, unlike XNA, which creates the
        /// texture on that device.
        /// </summary>
        public static Texture2D FromFile(GraphicsDevice graphicsDevice, Stream textureStream)
        {
            using (Image image = Image.FromStream(textureStream))
            {
                Bitmap bitmap = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppPArgb);
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap))
                    g.DrawImage(image, 0, 0, image.Width, image.Height);
                return new Texture2D(bitmap);
            }
        }
    }
}
