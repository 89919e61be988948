// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics), written from the game's callers: 8-bit RGBA colour.
namespace Microsoft.Xna.Framework.Graphics
{
    public struct Color
    {
        /// <summary>
        /// Internal fields here; XNA exposes R, G, B and A as public properties.
        /// </summary>
        internal byte R, G, B, A;

        public Color(byte r, byte g, byte b) : this(r, g, b, 255)
        {
        }

        public Color(byte r, byte g, byte b, byte a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public static Color White => new Color(255, 255, 255);
        public static Color Black => new Color(0, 0, 0);
        public static Color Gray => new Color(128, 128, 128);
        public static Color Red => new Color(255, 0, 0);
        public static Color Blue => new Color(0, 0, 255);

        internal System.Drawing.Color ToDrawing()
        {
            return System.Drawing.Color.FromArgb(A, R, G, B);
        }
    }
}
