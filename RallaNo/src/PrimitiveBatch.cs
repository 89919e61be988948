using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RallaNo
{
    /// <summary>
    /// Collects vertices between Begin and End and draws them in one call at End.
    /// </summary>
    public class PrimitiveBatch
    {
        public static PrimitiveBatch primitiveBatch;

        GraphicsDevice Device;
        PrimitiveType Type;
        List<VertexPositionColorTexture> Vertices = new List<VertexPositionColorTexture>();

        public PrimitiveBatch(GraphicsDevice device)
        {
            Device = device;
        }

        public void Begin(PrimitiveType type)
        {
            Type = type;
            Vertices.Clear();
        }

        /// <summary>
        /// Nothing textured is drawn in 3D here, so the texture and its wrap mode are not bound; only the type is kept.
        /// </summary>
        public void Begin(PrimitiveType type, Texture2D texture, WrapMode wrapMode)
        {
            Begin(type);
        }

        public void AddVertex(Vector2 position, Color color, Vector3 normal, Vector2 texCoord, float depth)
        {
            Vertices.Add(new VertexPositionColorTexture(new Vector3(position, depth), texCoord, normal, color));
        }

        public void End()
        {
            if (Vertices.Count >= 3)
                Device.DrawUserPrimitives(Type, Vertices.ToArray(), 0, Vertices.Count / 3);
            Vertices.Clear();
        }
    }
}
