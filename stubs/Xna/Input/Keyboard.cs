// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Input), written from the game's callers: keyboard fed by the game window's key events.
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Xna.Framework.Input
{
    public static class Keyboard
    {
        static readonly HashSet<Keys> down = new HashSet<Keys>();
        static readonly HashSet<Keys> wentDown = new HashSet<Keys>();
        static readonly HashSet<Keys> lateUp = new HashSet<Keys>();

        public static KeyboardState GetState()
        {
            return new KeyboardState(down.ToArray());
        }

        // WinForms sends Shift, Control and Alt (16, 17, 18) without a side: count them as the left keys.
        static Keys FromWindows(int keyCode)
        {
            return keyCode >= 16 && keyCode <= 18 ? new[] { Keys.LeftShift, Keys.LeftControl, Keys.LeftAlt }[keyCode - 16] : (Keys)keyCode;
        }

        internal static void KeyDown(int keyCode)
        {
            Keys key = FromWindows(keyCode);
            down.Add(key);
            wentDown.Add(key);
            lateUp.Remove(key);
        }

        // A key released in the frame it went down stays down until that frame ends, so it is seen once.
        internal static void KeyUp(int keyCode)
        {
            Keys key = FromWindows(keyCode);
            if (wentDown.Contains(key))
                lateUp.Add(key);
            else
                down.Remove(key);
        }

        internal static void EndFrame()
        {
            down.ExceptWith(lateUp);
            wentDown.Clear();
            lateUp.Clear();
        }
    }
}
