// Stand-in for XNA 3.1 (Microsoft.Xna.Framework), written from the game's callers: the game's window (a WinForms Form).
using System;
using System.Windows.Forms;

namespace Microsoft.Xna.Framework
{
    public class GameWindow
    {
        internal Form Form;
        string title = "";

        internal GameWindow()
        {
        }

        public IntPtr Handle => Form.Handle;

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                if (Form != null)
                    Form.Text = value;
            }
        }
    }
}
