using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace RallaNo.Physics.Collisions
{
    /// <summary>
    /// The corners of a closed polygon, in order.
    /// </summary>
    public class Vertices : List<Vector2>
    {
        /// <summary>
        /// Adds points along every edge so that no edge is longer than maxEdgeLength.
        /// </summary>
        public void SubDivideEdges(float maxEdgeLength)
        {
            List<Vector2> points = new List<Vector2>();
            for (int i = 0; i < Count; i++)
            {
                Vector2 from = this[i];
                Vector2 edge = this[(i + 1) % Count] - from;
                int n = Math.Max(1, (int)Math.Ceiling(edge.Length() / maxEdgeLength));
                for (int j = 0; j < n; j++)
                    points.Add(from + edge * ((float)j / n));
            }
            Clear();
            AddRange(points);
        }
    }
}
