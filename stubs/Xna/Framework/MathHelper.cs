// Stand-in for XNA 3.1 (Microsoft.Xna.Framework), written from the game's callers: scalar helpers.
namespace Microsoft.Xna.Framework
{
    public static class MathHelper
    {
        public const float Pi = (float)System.Math.PI;
        public const float PiOver2 = Pi / 2;
        public const float PiOver4 = Pi / 4;

        public static float ToRadians(float degrees)
        {
            return degrees * Pi / 180;
        }

        public static float Lerp(float value1, float value2, float amount)
        {
            return value1 + (value2 - value1) * amount;
        }

        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static float SmoothStep(float value1, float value2, float amount)
        {
            float t = Clamp(amount, 0, 1);
            return Lerp(value1, value2, t * t * (3 - 2 * t));
        }
    }
}
