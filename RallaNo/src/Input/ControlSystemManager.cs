using System.Collections.Generic;

namespace RallaNo.Input
{
    /// <summary>
    /// Holds the control systems (Systems[0] is player 1 on the keyboard) and snapshots the keyboard for them.
    /// </summary>
    public class ControlSystemManager
    {
        static ControlSystemManager Instance = new ControlSystemManager();

        public List<ControlSystem> Systems = new List<ControlSystem>();

        ControlSystemManager()
        {
            Systems.Add(new ControlSystem());
        }

        public static ControlSystemManager Get()
        {
            return Instance;
        }

        /// <summary>
        /// Snapshots the keyboard for Pressed once a frame; calling it again in the frame changes nothing.
        /// </summary>
        public void Update()
        {
            foreach (ControlSystem system in Systems)
                system.Snapshot();
        }
    }
}
