/*
 * Converts degrees to radians in single precision, e.g. 180 gives pi.
 */
using System;

namespace RallaNo.Physics.Mathematics
{
    public static class Calculator
    {
        public static float DegreesToRadians(float degrees)
        {
            return degrees * (float)Math.PI / 180f;
        }
    }
}
