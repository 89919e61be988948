using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using RallaNo.Physics.Collisions;
using RallaNo.Physics.Dynamics;

namespace RallaNo.Physics
{
    /// <summary>
    /// A small platformer simulator: gravity points down the screen (+Y), geoms are upright boxes. Each step
    /// moves every dynamic body along X, then along Y, and pushes it out of what it overlaps (sharing the push
    /// by mass with other dynamic bodies), one geom per body. Grounded bodies walk up ledges up to StepHeight. The touching pairs
    /// are left in Contacts.
    /// </summary>
    public class PhysicsSimulator
    {
        const float StepHeight = 36f;
        const float Skin = 0.01f;
        const float FrictionDeceleration = 2000f;
        readonly Vector2 Gravity = new Vector2(0, 1000f);

        public List<Geom> GeomList = new List<Geom>();
        public List<Body> BodyList = new List<Body>();
        public List<Contact> Contacts = new List<Contact>();

        float dt;

        public void Clear()
        {
            GeomList.Clear();
            BodyList.Clear();
            Contacts.Clear();
        }

        public void Update(float dt)
        {
            this.dt = dt;
            Contacts.Clear();

            foreach (Body body in BodyList)
            {
                if (body.IsStatic || !body.Enabled)
                    continue;
                if (!body.IgnoreGravity)
                    body.LinearVelocity += Gravity * dt;
                body.LinearVelocity += body.Force * (dt / body.Mass);
                body.Force = Vector2.Zero;
                body.Rotation += body.AngularVelocity * dt;
            }

            // heavy bodies (lifts) move last, so what they carry has moved already and stays in touch
            List<Geom> movers = GeomList.Where(g => !g.Body.IsStatic && g.Body.Enabled).OrderBy(g => g.Body.Mass).ToList();
            List<bool> grounded = new List<bool>();
            foreach (Geom g in movers)
            {
                grounded.Add(g.HitBottom);
                g.HitBottom = g.HitLeft = g.HitRight = false;
            }

            for (int i = 0; i < movers.Count; i++)
            {
                Geom g = movers[i];
                float dx = g.Body.LinearVelocity.X * dt;
                g.Body.Position.X += dx;
                CollideX(g, dx, grounded[i]);
                g.Body.Position.Y += g.Body.LinearVelocity.Y * dt;
                CollideY(g);
                if (g.Body.bStickToFloor && grounded[i] && !g.HitBottom && g.Body.LinearVelocity.Y >= 0)
                    SnapDown(g);
            }

            foreach (Geom g in movers)
                g.SinceHitBottom = g.HitBottom ? 0 : g.SinceHitBottom + dt * 1000f;
        }

        void CollideX(Geom g, float dx, bool bGrounded)
        {
            foreach (Geom o in GeomList)
            {
                if (!g.CollidesWithGeom(o))
                    continue;
                float ox = Math.Min(g.Right, o.Right) - Math.Max(g.Left, o.Left);
                float oy = Math.Min(g.Bottom, o.Bottom) - Math.Max(g.Top, o.Top);
                // overlaps that were there before this move are left to CollideY
                if (ox <= Skin || oy <= Skin || Math.Min(g.Right - dx, o.Right) - Math.Max(g.Left - dx, o.Left) > Skin)
                    continue;
                float rise = g.Bottom - o.Top;
                if (bGrounded && rise <= StepHeight)
                {
                    g.Body.Position.Y -= rise;
                    AddContact(g, o, new Vector2(0, -1));
                }
                else if (g.Left + g.Right < o.Left + o.Right)
                    Separate(g, o, new Vector2(-1, 0), ox);
                else
                    Separate(g, o, new Vector2(1, 0), ox);
            }
        }

        void CollideY(Geom g)
        {
            foreach (Geom o in GeomList)
            {
                if (!g.CollidesWithGeom(o))
                    continue;
                float ox = Math.Min(g.Right, o.Right) - Math.Max(g.Left, o.Left);
                float oy = Math.Min(g.Bottom, o.Bottom) - Math.Max(g.Top, o.Top);
                if (ox <= Skin || oy <= Skin)
                    continue;
                // a body pushed sideways into o (by another body or a flipped platform) leaves sideways
                if (ox < oy)
                    Separate(g, o, new Vector2(g.Left + g.Right < o.Left + o.Right ? -1 : 1, 0), ox);
                else if (g.Top + g.Bottom < o.Top + o.Bottom)
                    Separate(g, o, new Vector2(0, -1), oy);
                else
                    Separate(g, o, new Vector2(0, 1), oy);
            }
        }

        /// <summary>
        /// Pushes g out of o along normal (shared by mass when o is dynamic), stops their approach along it and
        /// applies friction to the upper one of a stacked pair.
        /// </summary>
        void Separate(Geom g, Geom o, Vector2 normal, float depth)
        {
            Body a = g.Body, b = o.Body;
            float share = b.IsStatic ? 1f : b.Mass / (a.Mass + b.Mass);
            a.Position += normal * (depth * share);
            b.Position -= normal * (depth * (1f - share));

            float va = Along(a.LinearVelocity, normal), vb = Along(b.LinearVelocity, normal);
            if (va < vb)
            {
                float common = b.IsStatic ? vb : (a.Mass * va + b.Mass * vb) / (a.Mass + b.Mass);
                a.LinearVelocity += normal * (common - va);
                if (!b.IsStatic)
                    b.LinearVelocity += normal * (common - vb);
            }

            if (normal.Y != 0)
            {
                Body upper = normal.Y < 0 ? a : b, lower = normal.Y < 0 ? b : a;
                if (!upper.IsStatic)
                {
                    float slide = upper.LinearVelocity.X - lower.LinearVelocity.X;
                    float brake = (float)Math.Sqrt(g.FrictionCoefficient * o.FrictionCoefficient) * FrictionDeceleration * dt;
                    upper.LinearVelocity.X -= Math.Sign(slide) * Math.Min(Math.Abs(slide), brake);
                }
            }
            AddContact(g, o, normal);
        }

        /// <summary>
        /// Puts a body that walked off a ledge back on the ground below it, if that is no more than StepHeight down.
        /// </summary>
        void SnapDown(Geom g)
        {
            Geom support = null;
            float drop = StepHeight;
            foreach (Geom o in GeomList)
            {
                if (!g.CollidesWithGeom(o) || o.Right - Skin <= g.Left || o.Left + Skin >= g.Right)
                    continue;
                float gap = o.Top - g.Bottom;
                if (gap >= -Skin && gap <= drop)
                {
                    drop = gap;
                    support = o;
                }
            }
            if (support == null)
                return;
            g.Body.Position.Y += drop;
            g.Body.LinearVelocity.Y = support.Body.LinearVelocity.Y;
            AddContact(g, support, new Vector2(0, -1));
        }

        static float Along(Vector2 v, Vector2 axis)
        {
            return v.X * axis.X + v.Y * axis.Y;
        }

        void AddContact(Geom a, Geom b, Vector2 normal)
        {
            MarkSide(a, normal.X, normal.Y);
            MarkSide(b, -normal.X, -normal.Y);
            foreach (Contact c in Contacts)
            {
                if ((c.GeomA == a && c.GeomB == b) || (c.GeomA == b && c.GeomB == a))
                    return;
            }
            Contact contact = new Contact();
            contact.GeomA = a;
            contact.GeomB = b;
            contact.Normal = normal;
            contact.Position = new Vector2((Math.Max(a.Left, b.Left) + Math.Min(a.Right, b.Right)) / 2f,
                (Math.Max(a.Top, b.Top) + Math.Min(a.Bottom, b.Bottom)) / 2f);
            Contacts.Add(contact);
        }

        static void MarkSide(Geom g, float nx, float ny)
        {
            if (ny < 0)
                g.HitBottom = true;
            else if (nx > 0)
                g.HitLeft = true;
            else if (nx < 0)
                g.HitRight = true;
        }

        /// <summary>
        /// The nearest geom that the segment from start to end crosses, skipping the caster and anything the
        /// caster does not collide with; null if none. hitPoint is where the segment enters it.
        /// </summary>
        public Geom Raycast(Vector2 start, Vector2 end, Geom caster, out Vector2 hitPoint)
        {
            Vector2 ray = end - start;
            Geom nearest = null;
            float nearestT = 2f;
            foreach (Geom o in GeomList)
            {
                if (caster != null && !caster.CollidesWithGeom(o))
                    continue;
                float t0 = 0f, t1 = 1f;
                if (Slab(start.X, ray.X, o.Left, o.Right, ref t0, ref t1) && Slab(start.Y, ray.Y, o.Top, o.Bottom, ref t0, ref t1)
                    && t0 < nearestT)
                {
                    nearestT = t0;
                    nearest = o;
                }
            }
            hitPoint = start + ray * Math.Min(nearestT, 1f);
            return nearest;
        }

        static bool Slab(float start, float dir, float min, float max, ref float t0, ref float t1)
        {
            if (Math.Abs(dir) < 1e-6f)
                return start >= min && start <= max;
            float a = (min - start) / dir, b = (max - start) / dir;
            t0 = Math.Max(t0, Math.Min(a, b));
            t1 = Math.Min(t1, Math.Max(a, b));
            return t0 <= t1;
        }
    }
}
