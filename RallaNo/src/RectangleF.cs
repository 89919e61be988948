/*
 * Holds a float rectangle as its top-left corner and its size; Right and Bottom are worked out on
 * each read, so changing Left or Width moves Right.
 */
namespace RallaNo
{
    /// <summary>
    /// A rectangle in floats.
    /// </summary>
    public struct RectangleF
    {
        public float Left;
        public float Top;
        public float Width;
        public float Height;

        /// <summary>
        /// For example, (10, 20, 30, 40) gives Right 40 and Bottom 60.
        /// </summary>
        public RectangleF(float x, float y, float width, float height)
        {
            Left = x;
            Top = y;
            Width = width;
            Height = height;
        }

        public float Right
        {
            get { return Left + Width; }
        }

        public float Bottom
        {
            get { return Top + Height; }
        }
    }
}
