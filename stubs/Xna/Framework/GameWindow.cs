// Stand-in for XNA 3.1 (Microsoft.Xna.Framework), written from the game's callers: the game's window (a WinForms Form).
using System;
using System.Windows.Forms;

namespace Microsoft.Xna.Framework
{
    public class GameWindow
    {
        internal Form Form;
        internal GameWindow()
        {
        }

        public IntPtr Handle => Form.Handle;
    }
}
