using System;
using Microsoft.Xna.Framework.Input;
using System.Windows.Forms;
using SystemKeys = System.Windows.Forms.Keys;
using XnaKeys = Microsoft.Xna.Framework.Input.Keys;

namespace Carrion
{
    /// <summary>
    /// Captures text input from the game window by providing a WndProc that can
    /// be used to monitor Win32 messages.
    /// </summary>
    public sealed class WindowInputCapturer : NativeWindow, IInputCapturer
    {
        private enum WindowMessages
        {
            WM_GETDLGCODE   = 0x0087,

            WM_KEYDOWN      = 0x0100,
            WM_KEYUP        = 0x0101,
            WM_CHAR         = 0x0102,
            WM_UNICHAR      = 0x0109,

            WM_MOUSEMOVE    = 0x0200,
            WM_LBUTTONDOWN  = 0x0201,
            WM_LBUTTONUP    = 0x0202,
            WM_RBUTTONDOWN  = 0x0204,
            WM_RBUTTONUP    = 0x0205,
            WM_MBUTTONDOWN  = 0x0207,
            WM_MBUTTONUP    = 0x0208,
            WM_MOUSEHWHEEL  = 0x020A,
            WM_XBUTTONDOWN  = 0x020B,
            WM_XBUTTONUP    = 0x020C,
            WM_MOUSEHWHEEL_TILT = 0x020E
        }
        
        private const int DLGC_WANTCHARS = 0x0080;
        private const int DLGC_WANTALLKEYS = 0x0004;

        private IInputReceiver inputReceiver;
        private bool disposed;

        /// <summary>
        /// Initializes a new <see cref="WindowInputCapturer"/> instance using the specified Win32 window.
        /// </summary>
        /// <param name="windowHandle">A pointer to a Win32 window.</param>
        public WindowInputCapturer(IntPtr windowHandle) : this(windowHandle, null)
        {
        }

        /// <summary>
        /// Initializes a new <see cref="WindowInputCapturer"/> instance using the specified Win32 window and callback.
        /// </summary>
        /// <param name="windowHandle">A pointer to a Win32 window.</param>
        /// <param name="inputReceiver">An object to receive callbacks when input is captured.</param>
        public WindowInputCapturer(IntPtr windowHandle, IInputReceiver inputReceiver)
        {
            AssignHandle(windowHandle);
            InputReceiver = inputReceiver;
        }

        #region IInputCapture Members

        /// <summary>
        /// Disposes of any resources being used by this instance.
        /// </summary>
        public void Dispose()
        {
            inputReceiver = null;
            if (!disposed)
            {
                ReleaseHandle();
                disposed = true;
            }
        }

        /// <summary>
        /// Gets or sets the input callback object.
        /// </summary>
        public IInputReceiver InputReceiver
        {
            get
            {
                return inputReceiver;
            }
            set
            {
                inputReceiver = value;
            }
        }

        #endregion

        /// <summary>
        /// Called when the window receives a message.
        /// </summary>
        /// <param name="message">The message sent to the window.</param>
        protected override void WndProc(ref System.Windows.Forms.Message message)
        {
            base.WndProc(ref message);

            if (inputReceiver == null)
            {
                return;
            }

            switch ((WindowMessages)message.Msg)
            {
                case WindowMessages.WM_GETDLGCODE:
                    int iResult;

                    if (Is32Bit)
                    {
						iResult = (int)message.Result;
                        iResult |= DLGC_WANTALLKEYS | DLGC_WANTCHARS;
                        message.Result = (IntPtr)iResult;
                    }
                    else
                    {
                        long result = (long)message.Result;
                        result |= DLGC_WANTALLKEYS | DLGC_WANTCHARS;
                        message.Result = (IntPtr)result;
                    }

                    break;
                case WindowMessages.WM_KEYDOWN:
                    int keyDown = (int)message.WParam;
                    inputReceiver.InjectKeyPress((XnaKeys)keyDown);
                    break;
                case WindowMessages.WM_KEYUP:
                    int keyUp = (int)message.WParam;
                    inputReceiver.InjectKeyRelease((XnaKeys)keyUp);
                    break;
                case WindowMessages.WM_CHAR:
                    char character = (char)message.WParam.ToInt32();
                    inputReceiver.InjectCharacter(character);
                    break;
            }
        }

        private static bool Is32Bit
        {
            get
            {
                return IntPtr.Size == 4;
            }
        }

    }
}
