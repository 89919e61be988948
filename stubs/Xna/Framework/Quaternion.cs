// Stand-in for XNA 3.1 (Microsoft.Xna.Framework), written from the game's callers: rotation quaternion.
using System;

namespace Microsoft.Xna.Framework
{
    public struct Quaternion
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Quaternion(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        // Roll about Z, then pitch about X, then yaw about Y.
        public static Quaternion CreateFromYawPitchRoll(float yaw, float pitch, float roll)
        {
            float sy = (float)Math.Sin(yaw / 2), cy = (float)Math.Cos(yaw / 2);
            float sp = (float)Math.Sin(pitch / 2), cp = (float)Math.Cos(pitch / 2);
            float sr = (float)Math.Sin(roll / 2), cr = (float)Math.Cos(roll / 2);
            return new Quaternion(cy * sp * cr + sy * cp * sr, sy * cp * cr - cy * sp * sr,
                cy * cp * sr - sy * sp * cr, cy * cp * cr + sy * sp * sr);
        }

        public static Quaternion Lerp(Quaternion quaternion1, Quaternion quaternion2, float amount)
        {
            float b = Dot(quaternion1, quaternion2) < 0 ? -amount : amount;
            return Normalized(Blend(quaternion1, 1 - amount, quaternion2, b));
        }

        public static Quaternion Slerp(Quaternion quaternion1, Quaternion quaternion2, float amount)
        {
            float cos = Dot(quaternion1, quaternion2);
            float sign = cos < 0 ? -1 : 1;
            cos *= sign;
            if (cos > 0.9999f)
                return Lerp(quaternion1, quaternion2, amount);
            float angle = (float)Math.Acos(cos), sin = (float)Math.Sin(angle);
            return Blend(quaternion1, (float)Math.Sin((1 - amount) * angle) / sin,
                quaternion2, sign * (float)Math.Sin(amount * angle) / sin);
        }

        static float Dot(Quaternion a, Quaternion b)
        {
            return a.X * b.X + a.Y * b.Y + a.Z * b.Z + a.W * b.W;
        }

        static Quaternion Blend(Quaternion a, float wa, Quaternion b, float wb)
        {
            return new Quaternion(a.X * wa + b.X * wb, a.Y * wa + b.Y * wb, a.Z * wa + b.Z * wb, a.W * wa + b.W * wb);
        }

        static Quaternion Normalized(Quaternion q)
        {
            float length = (float)Math.Sqrt(Dot(q, q));
            return Blend(q, 1 / length, q, 0);
        }
    }
}
