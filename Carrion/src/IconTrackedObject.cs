/*
 * IconDisplayInfo carries one projection result, and IconTrackedObject is the lasting
 * per-trackable entry that Iconatron.Update copies it into each frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using RallaNo;

namespace Carrion
{
    public class IconDisplayInfo
    {
        public Vector2 Pos;
        public Vector2 Size;
        public float Alpha = 0.0f;

        public bool bOffBottom = false;
        public bool bOffTop = false;
        public bool bOffLeft = false;
        public bool bOffRight = false;
    };
    
    public class IconTrackedObject
    {
        public ITrackableIconObject Trackable;
        public Microsoft.Xna.Framework.Graphics.Texture2D Texture = null;
        /// <summary>
        /// Milliseconds of forced full opacity, counted down by Iconatron.Update.
        /// </summary>
        public float AlwaysShowTime = 0.0f;


        /// <summary>
        /// Rebuilt by every Update; separation nudges last only until the next one.
        /// </summary>
        public Rectangle AdjustedDisplayRect;
        public float Alpha = 0.0f;

        public bool bOffBottom = false;
        public bool bOffTop = false;
        public bool bOffLeft = false;
        public bool bOffRight = false;
    };
}
