// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics), written from the game's callers: a System.Drawing back buffer; 3D draws nothing.
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;

namespace Microsoft.Xna.Framework.Graphics
{
    public class GraphicsDevice
    {
        internal readonly Bitmap BackBuffer;
        internal readonly System.Drawing.Graphics Graphics;

        internal GraphicsDevice(int width, int height)
        {
            Viewport = new Viewport { Width = width, Height = height };
            BackBuffer = new Bitmap(width, height, PixelFormat.Format32bppPArgb);
            Graphics = System.Drawing.Graphics.FromImage(BackBuffer);
            Graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
        }

        public Viewport Viewport { get; }

        public void Clear(Color color)
        {
            Graphics.Clear(color.ToDrawing());
        }

        /// <summary>
        /// Arguments go unchecked and nothing is drawn, where XNA renders primitiveCount primitives
        /// from vertexData starting at vertexOffset.
        /// </summary>
        public void DrawUserPrimitives<T>(PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount)
        {
        }
    }
}
