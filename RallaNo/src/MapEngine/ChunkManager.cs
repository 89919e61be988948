using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace RallaNo.MapEngine
{
    /// <summary>
    /// The map's textured mesh chunks. The level format holds no mesh (its boxes are physics only and the
    /// models are placed instances), so the list stays empty and there is nothing to bind, build or animate.
    /// </summary>
    public static class ChunkManager
    {
        public static List<VertexPositionColorTexture[]> ChunkList = new List<VertexPositionColorTexture[]>();

        public static void SetupMaterials()
        {
        }

        public static void CreateBuffers()
        {
        }

        public static void Update(GameTime time)
        {
        }
    }
}
