// Stand-in for XNA 3.1 (Microsoft.Xna.Framework), written from the game's callers: view volume from a view * projection matrix.
namespace Microsoft.Xna.Framework
{
    public class BoundingFrustum
    {
        // Six planes (left, right, bottom, top, near, far); a point p is inside when Dot(normal, p) + d >= 0.
        readonly Vector3[] normals = new Vector3[6];
        readonly float[] distances = new float[6];

        public BoundingFrustum(Matrix value)
        {
            Matrix m = value;
            SetPlane(0, m.M14 + m.M11, m.M24 + m.M21, m.M34 + m.M31, m.M44 + m.M41);
            SetPlane(1, m.M14 - m.M11, m.M24 - m.M21, m.M34 - m.M31, m.M44 - m.M41);
            SetPlane(2, m.M14 + m.M12, m.M24 + m.M22, m.M34 + m.M32, m.M44 + m.M42);
            SetPlane(3, m.M14 - m.M12, m.M24 - m.M22, m.M34 - m.M32, m.M44 - m.M42);
            SetPlane(4, m.M13, m.M23, m.M33, m.M43);
            SetPlane(5, m.M14 - m.M13, m.M24 - m.M23, m.M34 - m.M33, m.M44 - m.M43);
        }

        void SetPlane(int index, float a, float b, float c, float d)
        {
            Vector3 normal = new Vector3(a, b, c);
            float length = normal.Length();
            normals[index] = normal / length;
            distances[index] = d / length;
        }

        public ContainmentType Contains(BoundingSphere sphere)
        {
            ContainmentType result = ContainmentType.Contains;
            for (int i = 0; i < 6; i++)
            {
                float distance = Vector3.Dot(normals[i], sphere.Center) + distances[i];
                if (distance < -sphere.Radius)
                    return ContainmentType.Disjoint;
                if (distance < sphere.Radius)
                    result = ContainmentType.Intersects;
            }
            return result;
        }

        // True unless the box lies wholly outside one plane.
        public void Intersects(ref BoundingBox box, out bool result)
        {
            result = true;
            for (int i = 0; i < 6; i++)
            {
                Vector3 n = normals[i];
                // Only the corner farthest along each plane normal is tested, so a box outside
                // near an edge or corner can still give true; XNA's box test is exact.
                Vector3 corner = new Vector3(n.X >= 0 ? box.Max.X : box.Min.X, n.Y >= 0 ? box.Max.Y : box.Min.Y, n.Z >= 0 ? box.Max.Z : box.Min.Z);
                if (Vector3.Dot(n, corner) + distances[i] < 0)
                    result = false;
            }
        }
    }
}
