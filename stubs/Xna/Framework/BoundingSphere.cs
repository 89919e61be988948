// Stand-in for XNA 3.1 (Microsoft.Xna.Framework), written from the game's callers: sphere bounds.
namespace Microsoft.Xna.Framework
{
    public struct BoundingSphere
    {
        public Vector3 Center;
        public float Radius;

        public BoundingSphere(Vector3 center, float radius)
        {
            Center = center;
            Radius = radius;
        }
    }
}
