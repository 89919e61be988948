// Stand-in for XNA 3.1 (Microsoft.Xna.Framework), written from the game's callers: scalar helpers.
namespace Microsoft.Xna.Framework
{
    public static class MathHelper
    {
        public static float ToRadians(float degrees)
        {
            return degrees * (float)System.Math.PI / 180;
        }

        public static float Lerp(float value1, float value2, float amount)
        {
            return value1 + (value2 - value1) * amount;
        }
    }
}
