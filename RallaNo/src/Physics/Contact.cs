using Microsoft.Xna.Framework;
using RallaNo.Physics.Collisions;

namespace RallaNo.Physics
{
    /// <summary>
    /// Two geoms that touched in the last step. Normal is the axis-aligned unit direction pushing GeomA away
    /// from GeomB; Position is the middle of their overlap.
    /// </summary>
    public class Contact
    {
        public Geom GeomA;
        public Geom GeomB;
        public Vector2 Normal;
        public Vector2 Position;
    }
}
