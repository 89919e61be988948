// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics), written from the game's callers: the back buffer's pixel area.
namespace Microsoft.Xna.Framework.Graphics
{
    public struct Viewport
    {
        public int Width { get; set; }
        public int Height { get; set; }

        // World point to pixels (x right, y down) and depth 0..1.
        public Vector3 Project(Vector3 source, Matrix projection, Matrix view, Matrix world)
        {
            Matrix m = world * view * projection;
            Vector3 v = Vector3.Transform(source, m);
            float w = source.X * m.M14 + source.Y * m.M24 + source.Z * m.M34 + m.M44;
            return new Vector3((v.X / w + 1) / 2 * Width, (1 - v.Y / w) / 2 * Height, v.Z / w);
        }
    }
}
