using RallaNo.Physics.Collisions;

namespace RallaNo.Physics.Dynamics
{
    public class BodyFactory
    {
        public static BodyFactory Instance = new BodyFactory();

        /// <summary>
        /// A dynamic body of the given mass added to the simulator; the shape comes with its geom.
        /// </summary>
        public Body CreatePolygonBody(PhysicsSimulator simulator, Vertices vertices, float mass)
        {
            Body body = new Body();
            body.Mass = mass;
            simulator.BodyList.Add(body);
            return body;
        }
    }
}
