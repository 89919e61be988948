// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics), written from the game's callers: a System.Drawing font named by the .spritefont file.
using System;
using System.Drawing;

namespace Microsoft.Xna.Framework.Graphics
{
    public class SpriteFont
    {
        internal static readonly StringFormat Format = MakeFormat();
        static readonly System.Drawing.Graphics measure = System.Drawing.Graphics.FromImage(new Bitmap(1, 1));
        internal readonly Font Font;

        // A family missing on this machine falls back to the default sans-serif family.
        internal SpriteFont(string fontName, float size)
        {
            FontFamily family;
            try
            {
                family = new FontFamily(fontName);
            }
            catch (ArgumentException)
            {
                family = FontFamily.GenericSansSerif;
            }
            Font = new Font(family, size, GraphicsUnit.Point);
        }

        static StringFormat MakeFormat()
        {
            StringFormat format = (StringFormat)StringFormat.GenericTypographic.Clone();
            format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
            return format;
        }

        public Vector2 MeasureString(string text)
        {
            SizeF size = measure.MeasureString(text, Font, PointF.Empty, Format);
            return new Vector2(size.Width, size.Height);
        }
    }
}
