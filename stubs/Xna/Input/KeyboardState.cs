// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Input), written from the game's callers: keys down at one moment.
using System;

namespace Microsoft.Xna.Framework.Input
{
    public struct KeyboardState
    {
        readonly Keys[] pressedKeys;

        internal KeyboardState(Keys[] pressedKeys)
        {
            this.pressedKeys = pressedKeys;
        }

        public bool IsKeyDown(Keys key)
        {
            return pressedKeys != null && Array.IndexOf(pressedKeys, key) >= 0;
        }

        public bool IsKeyUp(Keys key)
        {
            return !IsKeyDown(key);
        }
    }
}
