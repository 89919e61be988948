// Stand-in for XNA 3.1 (Microsoft.Xna.Framework), written from the game's callers: axis-aligned box.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework
{
    public struct BoundingBox
    {
        public Vector3 Min;
        public Vector3 Max;

        public BoundingBox(Vector3 min, Vector3 max)
        {
            Min = min;
            Max = max;
        }

        public static BoundingBox CreateFromPoints(IEnumerable<Vector3> points)
        {
            // With no points this gives Min at float.MaxValue and Max at float.MinValue, where XNA
            // throws ArgumentException.
            BoundingBox box = new BoundingBox(new Vector3(float.MaxValue), new Vector3(float.MinValue));
            foreach (Vector3 p in points)
            {
                box.Min = new Vector3(Math.Min(box.Min.X, p.X), Math.Min(box.Min.Y, p.Y), Math.Min(box.Min.Z, p.Z));
                box.Max = new Vector3(Math.Max(box.Max.X, p.X), Math.Max(box.Max.Y, p.Y), Math.Max(box.Max.Z, p.Z));
            }
            return box;
        }
    }
}
