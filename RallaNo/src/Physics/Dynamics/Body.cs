using Microsoft.Xna.Framework;

namespace RallaNo.Physics.Dynamics
{
    /// <summary>
    /// A point mass that carries geoms. Bodies stay upright as far as collisions go: Rotation only turns with
    /// AngularVelocity and is not used by the collision tests.
    /// </summary>
    public class Body
    {
        public Vector2 Position;
        public Vector2 LinearVelocity;
        public float Rotation;
        public float AngularVelocity;
        internal float Mass = 1;
        public bool Enabled = true;
        public bool IgnoreGravity;

        /// <summary>
        /// Not read: this simulator never puts bodies to sleep.
        /// </summary>
        public bool IsAutoIdle;

        public bool IsStatic { get; internal set; }

        internal Vector2 Force;

        /// <summary>
        /// Keeps the body on the ground when it walks off a step (CartoonPhysicsEntity.AttachToFloor).
        /// </summary>
        internal bool bStickToFloor;

        /// <summary>
        /// Forces act on the centre; the point would only turn the body, which contacts never do.
        /// </summary>
        public void ApplyForceAtLocalPoint(Vector2 force, Vector2 point)
        {
            Force += force;
        }

        public void ClearImpulse()
        {
            Force = Vector2.Zero;
        }

        /// <summary>
        /// No torque builds up (see ApplyForceAtLocalPoint), so there is nothing to clear.
        /// </summary>
        public void ClearTorque()
        {
        }
    }
}
