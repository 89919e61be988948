/*
 * Gives each body an axis-aligned box taken from the extremes of its outline, and decides by
 * category masks which pairs may collide. The box edges follow the body's position only, never its
 * rotation.
 */
using System;
using Microsoft.Xna.Framework;
using RallaNo.GameWorld;
using RallaNo.Physics.Dynamics;
using RallaNo.Physics.Enums;

namespace RallaNo.Physics.Collisions
{
    /// <summary>
    /// The collision shape of a body: the bounding box of its outline, kept upright. Records which of its sides
    /// touched something in the last step.
    /// </summary>
    public class Geom
    {
        public Body Body { get; private set; }
        /// <summary>
        /// Set by GameEntity; GameWorld.Dispatch skips geoms where it is null.
        /// </summary>
        public GameEntity AttachedEntity;
        /// <summary>
        /// By default a geom is in Cat1 and collides with every category.
        /// </summary>
        public CollisionCategories CollisionCategories = CollisionCategories.Cat1;
        public CollisionCategories CollidesWith = CollisionCategories.All;
        public float FrictionCoefficient = 0.8f;
        public bool DrawDebug;

        public bool HitBottom { get; internal set; }
        public bool HitLeft { get; internal set; }
        public bool HitRight { get; internal set; }

        /// <summary>
        /// Milliseconds since the bottom last touched something; 0 while standing.
        /// </summary>
        public float SinceHitBottom;

        Vertices LocalVertices;
        Vector2 Min, Max;

        internal Geom(Body body, Vertices vertices)
        {
            Body = body;
            LocalVertices = vertices;
            // Min and Max start from the first vertex, so an empty outline throws; a ±16 box gives
            // Min (-16, -16) and Max (16, 16).
            Min = vertices[0];
            Max = vertices[0];
            foreach (Vector2 v in vertices)
            {
                Min = new Vector2(Math.Min(Min.X, v.X), Math.Min(Min.Y, v.Y));
                Max = new Vector2(Math.Max(Max.X, v.X), Math.Max(Max.Y, v.Y));
            }
        }

        /// <summary>
        /// Example: a body at (100, 50) with that box has Left 84 and Bottom 66.
        /// </summary>
        internal float Left { get { return Body.Position.X + Min.X; } }
        internal float Right { get { return Body.Position.X + Max.X; } }
        internal float Top { get { return Body.Position.Y + Min.Y; } }
        internal float Bottom { get { return Body.Position.Y + Max.Y; } }

        /// <summary>
        /// The outline in world coordinates.
        /// </summary>
        public Vertices WorldVertices
        {
            get
            {
                Vertices world = new Vertices();
                foreach (Vector2 v in LocalVertices)
                    world.Add(Body.Position + v);
                return world;
            }
        }

        /// <summary>
        /// Both masks must match: a Cat1 geom colliding with All and a Cat2 geom colliding only
        /// with Cat3 never collide. Geoms on the same body, and disabled bodies, are skipped.
        /// </summary>
        internal bool CollidesWithGeom(Geom other)
        {
            return other != this && other.Body != Body && other.Body.Enabled
                && (CollidesWith & other.CollisionCategories) != CollisionCategories.None
                && (other.CollidesWith & CollisionCategories) != CollisionCategories.None;
        }

        public void SetToCollisionCategory(CollisionCategories category)
        {
            CollisionCategories = category;
        }

        public void AllowCollisionWithCategory(CollisionCategories category)
        {
            // Adds the flags and keeps the other bits; DisallowCollisionWithCategory clears them
            // the same way.
            CollidesWith |= category;
        }

        public void DisallowCollisionWithCategory(CollisionCategories category)
        {
            CollidesWith &= ~category;
        }
    }
}
