using System;
using Microsoft.Xna.Framework;

namespace RallaNo
{
    /// <summary>
    /// Passed to Engine.OverlayDraw handlers once a frame, after the scene.
    /// </summary>
    public class OverlayDrawEventArgs : EventArgs
    {
        public GameTime gameTime;
    }
}
