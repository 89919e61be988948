using System;
using Microsoft.Xna.Framework;

namespace RallaNo
{
    /// <summary>
    /// Keeps the game clock that every Timer and StopwatchTimer measures against.
    /// </summary>
    public static class TimerManager
    {
        public static TimeSpan Time = TimeSpan.Zero;

        /// <summary>
        /// Moves the clock to the frame's game time (only ever forward, so calling it twice a frame is harmless).
        /// </summary>
        public static void Update(GameTime gameTime)
        {
            if (gameTime.TotalGameTime > Time)
                Time = gameTime.TotalGameTime;
        }
    }
}
