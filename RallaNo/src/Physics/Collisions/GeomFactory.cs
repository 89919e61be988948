using RallaNo.Physics.Dynamics;

namespace RallaNo.Physics.Collisions
{
    public class GeomFactory
    {
        public static GeomFactory Instance = new GeomFactory();

        /// <summary>
        /// A geom of the given outline (relative to the body) added to the simulator. The simulator tests the
        /// outline's bounding box, so no collision grid is built.
        /// </summary>
        public Geom CreatePolygonGeom(PhysicsSimulator simulator, Body body, Vertices vertices, float collisionGridSize)
        {
            Geom geom = new Geom(body, vertices);
            simulator.GeomList.Add(geom);
            return geom;
        }
    }
}
