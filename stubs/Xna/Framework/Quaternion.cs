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
    }
}
