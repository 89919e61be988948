using System.Collections.Generic;
using RallaNo.Physics.Collisions;

namespace RallaNo.Physics.Dynamics
{
    /// <summary>
    /// Turns a platform (a flip staircase) between two angles. The simulator keeps geoms upright, so each end
    /// has its own set of geoms, and only the set of the current end is in the simulator.
    /// </summary>
    public class AngleJointController
    {
        public string name;
        public bool AtMinimum { get; private set; }

        PhysicsSimulator Simulator;
        Body Body;
        float MinAngle, MaxAngle;
        List<Geom> MinGeoms, MaxGeoms;

        internal AngleJointController(string name, PhysicsSimulator simulator, Body body, float minAngle, float maxAngle,
            List<Geom> minGeoms, List<Geom> maxGeoms, bool bAtMinimum)
        {
            this.name = name;
            Simulator = simulator;
            Body = body;
            MinAngle = minAngle;
            MaxAngle = maxAngle;
            MinGeoms = minGeoms;
            MaxGeoms = maxGeoms;
            AtMinimum = !bAtMinimum;
            Switch();
        }

        /// <summary>
        /// Turns the platform to its other end.
        /// </summary>
        public void Switch()
        {
            AtMinimum = !AtMinimum;
            Body.Rotation = AtMinimum ? MinAngle : MaxAngle;
            foreach (Geom geom in AtMinimum ? MaxGeoms : MinGeoms)
                Simulator.GeomList.Remove(geom);
            foreach (Geom geom in AtMinimum ? MinGeoms : MaxGeoms)
            {
                if (!Simulator.GeomList.Contains(geom))
                    Simulator.GeomList.Add(geom);
            }
        }
    }
}
