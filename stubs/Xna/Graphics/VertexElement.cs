// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Graphics), written from the game's callers: vertex formats and primitive kinds (3D draws nothing).
namespace Microsoft.Xna.Framework.Graphics
{
    public struct VertexElement
    {
        public VertexElement(short stream, short offset, VertexElementFormat elementFormat, VertexElementMethod elementMethod,
            VertexElementUsage elementUsage, byte usageIndex)
        {
        }
    }

    public enum VertexElementFormat
    {
        Vector2,
        Vector3,
        Color
    }

    public enum VertexElementMethod
    {
        Default
    }

    public enum VertexElementUsage
    {
        Position,
        TextureCoordinate,
        Normal,
        Color
    }

    public enum PrimitiveType
    {
        TriangleList
    }
}
