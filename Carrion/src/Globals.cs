using Microsoft.Xna.Framework;

namespace Carrion
{
    public static class Globals
    {
        /// <summary>
        /// 3 = full tutorial, 2 = one-liners, 1 and 0 = less narration; kept in the registry by the menu.
        /// </summary>
        public static int NarrationLevel = 3;
        public static bool bPause = false;
        public static bool bPauseMenu = false;

        /// <summary>
        /// Velocity given to a kicked body; X is mirrored by the kicker's facing, negative Y is up.
        /// </summary>
        public static Vector2 KickVelocity = new Vector2(400f, -400f);
    }
}
