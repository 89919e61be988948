using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;

namespace RallaNo.Input
{
    /// <summary>
    /// One player's buttons on the keyboard: Held is the live state, Pressed is down now but up at the last snapshot
    /// of an earlier frame.
    /// </summary>
    public class ControlSystem
    {
        static Dictionary<ControlSystemButtons, Keys[]> Bindings = new Dictionary<ControlSystemButtons, Keys[]>
        {
            { ControlSystemButtons.Up, new Keys[] { Keys.Up } },
            { ControlSystemButtons.Down, new Keys[] { Keys.Down } },
            { ControlSystemButtons.Left, new Keys[] { Keys.Left } },
            { ControlSystemButtons.Right, new Keys[] { Keys.Right } },
            { ControlSystemButtons.A, new Keys[] { Keys.Space, Keys.Enter } },
            { ControlSystemButtons.B, new Keys[] { Keys.LeftControl, Keys.RightControl } },
            { ControlSystemButtons.X, new Keys[] { Keys.X } },
            { ControlSystemButtons.Y, new Keys[] { Keys.LeftAlt, Keys.RightAlt } },
            { ControlSystemButtons.ButtonP, new Keys[] { Keys.P } },
            { ControlSystemButtons.csStart, new Keys[] { Keys.Escape } },
            { ControlSystemButtons.SpecialX, new Keys[] { Keys.Escape } }
        };

        KeyboardState Previous = Keyboard.GetState();
        KeyboardState Current = Keyboard.GetState();
        TimeSpan SnapshotTime = TimeSpan.MinValue;

        /// <summary>
        /// Takes the frame's snapshot; only the first call in a frame (game clock) counts.
        /// </summary>
        internal void Snapshot()
        {
            if (SnapshotTime == TimerManager.Time)
                return;
            Previous = Current;
            Current = Keyboard.GetState();
            SnapshotTime = TimerManager.Time;
        }

        /// <summary>
        /// The last snapshot taken before this frame, so a press shows whether it is read before or after the frame's Update.
        /// </summary>
        KeyboardState LastState
        {
            get { return SnapshotTime == TimerManager.Time ? Previous : Current; }
        }

        static bool IsDown(KeyboardState state, ControlSystemButtons button)
        {
            foreach (Keys key in Bindings[button])
            {
                if (state.IsKeyDown(key))
                    return true;
            }
            return false;
        }

        public bool Pressed(ControlSystemButtons button)
        {
            return IsDown(Keyboard.GetState(), button) && !IsDown(LastState, button);
        }

        public bool Held(ControlSystemButtons button)
        {
            return IsDown(Keyboard.GetState(), button);
        }
    }
}
