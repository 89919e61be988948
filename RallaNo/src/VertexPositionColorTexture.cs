/*
 * Defines a vertex layout of position, texture coordinate, normal and packed colour, with a
 * matching element table for building a vertex declaration.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RallaNo
{
    public struct VertexPositionColorTexture
    {
        public Vector3 Position;
        public Vector2 TextureCoordinates;
        public Vector3 Normal;
        public Color Color;
        /// <summary>
        /// 12 + 8 + 12 + 4 = 36 bytes per vertex, which is the stride for this layout.
        /// </summary>
        public static int SizeInBytes = (3 * 4) + (2 * 4) + (3 * 4) + (1 * 4);

        /// <summary>
        /// Offsets follow the field order, all in stream 0: position at 0, texture coordinate at
        /// 12, normal at 20, colour at 32.
        /// </summary>
        public static VertexElement[] VertexElements = new VertexElement[4]
        {
new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
new VertexElement( 0, 12, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0),
new VertexElement( 0, 20, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Normal, 0),
new VertexElement( 0, 32, VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.Color, 0)
        };

        public VertexPositionColorTexture(Vector3 Pos, Vector2 UV, Vector3 Norm, Color Col)
        {
            Position = Pos;
            TextureCoordinates = UV;
            Normal = Norm;
            Color = Col;
        }
    }
}
