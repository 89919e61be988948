/*
 * Draws textured quads through a shared PrimitiveBatch as triangle lists, like a sprite batch but
 * with a depth per sprite and an optional thickness. Every Draw overload fills in defaults and
 * ends in the full overload. That overload turns the source rectangle into texture coordinates,
 * builds two triangles around the pivot, rotates and places them, culls them against the camera
 * frustum and emits vertices. Calls run Begin, then Draws, then End. The batch restarts whenever
 * the texture changes, so grouping draws by texture keeps restarts few.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace RallaNo.Graphics
{
    public class EVDATIXSpriteBatch
    {
        /// <summary>
        /// Taken from the static instance on RallaNo.PrimitiveBatch, so every sprite batch of this
        /// type feeds the same PrimitiveBatch object.
        /// </summary>
        PrimitiveBatch PrimitiveBatch;

        public EVDATIXSpriteBatch(GraphicsDevice device, ContentManager manager)
        {
            PrimitiveBatch = RallaNo.PrimitiveBatch.primitiveBatch;
        }

        /// <summary>
        /// Texture of the most recent Draw; a different texture on the next Draw restarts the batch
        /// bound to it, and because Begin clears this to null, the first textured Draw always
        /// restarts it.
        /// </summary>
        Texture2D lastTex;
        public void Begin()
        {
            lastTex = null;
            // Opens an untextured triangle-list batch; the first Draw ends it and reopens it with
            // that Draw's texture.
            PrimitiveBatch.Begin(PrimitiveType.TriangleList);
        }

        public void Draw(Texture2D texture, RectangleF rect, Color color)
        {
            // The source covers the whole texture in pixels, which divides out to the same 0..1
            // coordinates a null source gives.
            Draw(texture, rect, new RectangleF(0, 0, texture.Width, texture.Height), color, 0, Vector2.Zero, Vector2.One, 0);
        }

        public void Draw(Texture2D texture, Vector2 position, RectangleF? sourceRectangle, Color color,
                  float rotation, Vector2 origin, float layerDepth)
        {
            // The destination takes the texture's own pixel size at the given position.
            Draw(texture, new RectangleF(position.X, position.Y, texture.Width, texture.Height), sourceRectangle, color,
                 rotation, origin, Vector2.One, layerDepth);
        }

        public void Draw(Texture2D texture, RectangleF rect, RectangleF? sourceRectangle, Color color, float rotation,
                  Vector2 origin, float layerDepth)
        {
            Draw(texture, rect, sourceRectangle, color, rotation, origin, Vector2.One, layerDepth);
        }

        public void Draw(Texture2D texture, Vector2 position, RectangleF? sourceRectangle, Color color,
                  float rotation, Vector2 origin, Vector2 scale, float layerDepth)
        {
            Draw(texture, new RectangleF(position.X, position.Y, texture.Width, texture.Height), sourceRectangle, color,
                 rotation, origin, scale, layerDepth);
        }

        public void Draw(Texture2D texture, RectangleF rect, RectangleF? sourceRectangle, Color color, float rotation,
                  Vector2 origin, Vector2 scale, float layerDepth)
        {
            // Zero ZWidth selects the flat path of the full overload.
            Draw(texture, rect, sourceRectangle, color, rotation, origin, scale, layerDepth, false, false, 0f);
        }

        public void Draw(Texture2D texture, RectangleF rect, RectangleF? sourceRectangle, Color color, float rotation,
                          Vector2 origin, Vector2 scale, float layerDepth, float ZWidth)
        {
            Draw(texture, rect, sourceRectangle, color, rotation, origin, scale, layerDepth, false, false, ZWidth);
        }

        public void Draw(Texture2D texture, RectangleF rect, RectangleF? sourceRectangle, Color color, float rotation,
                         Vector2 origin, float layerDepth, bool bFlipHorizontal, bool bFlipVertical, float ZWidth)
        {
            Draw(texture, rect, sourceRectangle, color, rotation, origin, Vector2.One, layerDepth, bFlipHorizontal, bFlipVertical, ZWidth);
        }

        /// <summary>
        /// Rotation is in radians about the pivot, and scale is applied relative to the pivot
        /// before rotating, so a scaled sprite grows away from its origin point rather than from
        /// its top-left corner.
        /// </summary>
        public void Draw(Texture2D texture, RectangleF rect, RectangleF? sourceRectangle, Color color, float rotation,
                  Vector2 origin, Vector2 scale, float layerDepth, bool bFlipHorizontal, bool bFlipVertical, float ZWidth)
        {
            //calculating the texture coordinates of each vertex
            Vector2 tr = Vector2.Zero;
            Vector2 br = Vector2.Zero;
            Vector2 tl = Vector2.Zero;
            Vector2 bl = Vector2.Zero;

            //if source is null, set to whole image, else set to user-specified values
            if (sourceRectangle == null)
            {
                // Flipping horizontally swaps the U values of the left and right corners.
                if (bFlipHorizontal)
                {
                    tr = new Vector2(0, 0);
                    br = new Vector2(0, 1);
                    tl = new Vector2(1, 0);
                    bl = new Vector2(1, 1);
                }
                else
                {
                    tr = new Vector2(1, 0);
                    br = new Vector2(1, 1);
                    tl = new Vector2(0, 0);
                    bl = new Vector2(0, 1);
                }
            }
            else if (sourceRectangle != null)
            {
                // Pixel edges divided by the texture size give normalized coordinates: a source of
                // (32, 0, 32, 32) on a 128x64 texture gives tl (0.25, 0) and br (0.5, 0.5).
                Vector2 tldif = new Vector2(((RectangleF)sourceRectangle).Left / texture.Width, sourceRectangle.Value.Top / texture.Height);
                Vector2 trdif = new Vector2(sourceRectangle.Value.Right / texture.Width, sourceRectangle.Value.Top / texture.Height);
                Vector2 bldif = new Vector2(sourceRectangle.Value.Left / texture.Width, sourceRectangle.Value.Bottom / texture.Height);
                Vector2 brdif = new Vector2(sourceRectangle.Value.Right / texture.Width, sourceRectangle.Value.Bottom / texture.Height);
                if (bFlipHorizontal)
                {
                    Vector2 tmp = tldif;
                    tldif = trdif;
                    trdif = tmp;
                    tmp = bldif;
                    bldif = brdif;
                    brdif = tmp;
                }
                tl = tldif;
                tr = trdif;
                bl = bldif;
                br = brdif;
            }

            //flush if texture changes
            if (texture != lastTex)
            {
                // The batch is ended before rebinding, and Clamp addressing keeps coordinates at
                // or beyond 0 or 1 from wrapping to the opposite edge.
                PrimitiveBatch.End();
                PrimitiveBatch.Begin(PrimitiveType.TriangleList, texture, WrapMode.Clamp);
            }
            lastTex = texture;

            //figuring out points
            Vector2[] points = new Vector2[6];

            // origin is measured from the rect's top-left corner; origin2 is the pivot in world
            // space and also the final translation.
            Vector2 origin2 = new Vector2(rect.Left, rect.Top) + origin;

            // The quad is built relative to the pivot and scaled there: rect (100, 50, 40, 20)
            // with origin (20, 10) and scale 1 gives pivot (120, 60), topLeft (-20, -10) and
            // bottomRight (20, 10).
            Vector2 topLeft = (new Vector2(rect.Left, rect.Top) - origin2) * scale;
            Vector2 bottomRight = topLeft + new Vector2(rect.Width, rect.Height) * scale;
            Vector2 translation = origin2;

            // The two triangles share the top-left to bottom-right diagonal: 0, 1, 2 are top-left,
            // bottom-right, bottom-left and 3, 4, 5 are top-left, top-right, bottom-right.
            points[0] = points[3] = topLeft;
            points[1] = bottomRight;
            points[2] = new Vector2(topLeft.X, bottomRight.Y);
            points[3] = topLeft;
            points[4] = new Vector2(bottomRight.X, topLeft.Y);
            points[5] = bottomRight;
            //implicit triangles

            //transforming by rotation
            Vector2 zero = Vector2.Zero;
            // Rotating about zero turns the quad about the pivot, since the points are still
            // relative to it; the translation then moves them into place.
            RotatePoints(ref zero, rotation, ref points);

            points[0] += translation;
            points[1] += translation;
            points[2] += translation;
            points[3] += translation;
            points[4] += translation;
            points[5] += translation;
            // Zero thickness draws one flat quad at layerDepth; any other value draws a slab
            // centred on layerDepth and ZWidth deep.
            if (ZWidth == 0)
            {
                List<Vector3> v3s = new List<Vector3>();
                foreach (Vector2 point in points)
                {
                    v3s.Add(new Vector3(point, layerDepth));
                }
                bool intersects = false;
                BoundingBox box = BoundingBox.CreateFromPoints(v3s);
                // With no frustum, intersects stays false and the sprite is skipped; only sprites
                // whose box touches the frustum emit vertices.
                if (Camera.SmartCamera.Cam.ViewFustrum != null)
                    Camera.SmartCamera.Cam.ViewFustrum.Intersects(ref box, out intersects);
                if (intersects == true)
                {
                    Vector3 Normal = new Vector3(0, 0, 1);
                    Normal.Normalize();

                    // Texture coordinates follow the same corner order as points, so each triangle
                    // samples its matching corners.
                    PrimitiveBatch.AddVertex(points[0], color, Normal, tl, layerDepth);
                    PrimitiveBatch.AddVertex(points[1], color, Normal, br, layerDepth);
                    PrimitiveBatch.AddVertex(points[2], color, Normal, bl, layerDepth);
                    PrimitiveBatch.AddVertex(points[3], color, Normal, tl, layerDepth);
                    PrimitiveBatch.AddVertex(points[4], color, Normal, tr, layerDepth);
                    PrimitiveBatch.AddVertex(points[5], color, Normal, br, layerDepth);
                }
            }
            //rendering
            else if (ZWidth != 0)
            {
                // Side faces are tinted white whatever color is passed; only the front face uses
                // color.
                Color col = Color.White;
                List<Vector3> v3s = new List<Vector3>();
                foreach (Vector2 point in points)
                {
                    // Each point is added at both the back and front depths, so the culling box
                    // spans the whole slab thickness.
                    v3s.Add(new Vector3(point, layerDepth - ZWidth / 2));
                    v3s.Add(new Vector3(point, layerDepth + ZWidth / 2));
                }
                bool intersects = false;
                BoundingBox box = BoundingBox.CreateFromPoints(v3s);
                if (Camera.SmartCamera.Cam.ViewFustrum != null)
                    Camera.SmartCamera.Cam.ViewFustrum.Intersects(ref box, out intersects);
                if (intersects == true)
                {
                    // The front normal is the cross product of the top edge and the left edge,
                    // both measured from the top-left corner.
                    Vector3 vertex1 = new Vector3(points[4], layerDepth + ZWidth / 2) - new Vector3(points[0], layerDepth + ZWidth / 2);
                    Vector3 vertex2 = new Vector3(points[2], layerDepth + ZWidth / 2) - new Vector3(points[0], layerDepth + ZWidth / 2);
                    Vector3 Normal = Vector3.Cross(vertex1, vertex2);
                    Normal.Normalize();

                    // The front face sits at layerDepth + ZWidth / 2 with the same corner mapping
                    // as the flat path.
                    PrimitiveBatch.AddVertex(points[0], color, Normal, tl, layerDepth + ZWidth / 2);
                    PrimitiveBatch.AddVertex(points[1], color, Normal, br, layerDepth + ZWidth / 2);
                    PrimitiveBatch.AddVertex(points[2], color, Normal, bl, layerDepth + ZWidth / 2);
                    PrimitiveBatch.AddVertex(points[3], color, Normal, tl, layerDepth + ZWidth / 2);
                    PrimitiveBatch.AddVertex(points[4], color, Normal, tr, layerDepth + ZWidth / 2);
                    PrimitiveBatch.AddVertex(points[5], color, Normal, br, layerDepth + ZWidth / 2);

                    // Each pass extrudes one triangle edge into a side quad between the back and
                    // front depths; the pairs are the edges of both triangles, and the shared
                    // diagonal appears once from each triangle.
                    for (int ind = 0; ind < 6; ind++)
                    {
                        Vector2[] coords = new Vector2[2];
                        int p1 = 0, p2 = 1;
                        // Only tl, br and bl feed the side coordinates; each case picks two of
                        // them for the edge's back vertices.
                        Vector2 c1 = tl, c2 = br, c3 = bl;
                        if (ind == 0)
                        {
                            p1 = 0; p2 = 1;
                            coords[0] = c1;
                            coords[1] = c2;
                        }
                        else if (ind == 1)
                        {
                            p1 = 0; p2 = 2;
                            coords[0] = c1;
                            coords[1] = c3;
                        }
                        else if (ind == 2)
                        {
                            p1 = 2; p2 = 1;
                            coords[0] = c2;
                            coords[1] = c3;
                        }
                        else if (ind == 3)
                        {
                            p1 = 4; p2 = 3;
                            coords[0] = c2;
                            coords[1] = c3;
                        }
                        else if (ind == 4)
                        {
                            p1 = 3; p2 = 5;
                            coords[0] = c3;
                            coords[1] = c1;
                        }
                        else if (ind == 5)
                        {
                            p1 = 5; p2 = 4;
                            coords[0] = c3;
                            coords[1] = c2;
                        }
                        Vector2 Vc1 = coords[0], Vc2 = coords[1];

                        // Both front coordinates shift by the unit difference of the pair, with
                        // its X added to V and its Y added to U. For example, coords (0,0) and
                        // (0,1) give dif (0,-1), so U drops by 1 on both, which Clamp addressing
                        // pins to the texture edge.
                        Vector2 dif = Vc1 - Vc2;
                        dif.Normalize();
                        Vc1.Y = Vc1.Y + dif.X;
                        Vc2.Y = Vc2.Y + dif.X;
                        Vc1.X = Vc1.X + dif.Y;
                        Vc2.X = Vc2.X + dif.Y;

                        Vector3 v1 = new Vector3(points[p2].X, points[p2].Y, layerDepth - ZWidth / 2);
                        Vector3 v3 = new Vector3(points[p1].X, points[p1].Y, layerDepth - ZWidth / 2);
                        Vector3 v4 = new Vector3(points[p2].X, points[p2].Y, layerDepth + ZWidth / 2);

                        // vertex1 runs from front to back along Z and vertex2 runs along the edge
                        // from p2 to p1, so their cross product is perpendicular to the side face;
                        // its Y is then negated.
                        vertex1 = v1 - v4;
                        vertex2 = v3 - v1;

                        Normal = Vector3.Cross(vertex1, vertex2);
                        Normal.Normalize();
                        Normal.Y = -Normal.Y;

                        // Two triangles per side: back p2, back p1, front p1, then back p2, front
                        // p1, front p2.
                        PrimitiveBatch.AddVertex(new Vector2(points[p2].X, points[p2].Y), col, Normal, coords[1], layerDepth - ZWidth / 2);
                        PrimitiveBatch.AddVertex(new Vector2(points[p1].X, points[p1].Y), col, Normal, coords[0], layerDepth - ZWidth / 2);
                        PrimitiveBatch.AddVertex(new Vector2(points[p1].X, points[p1].Y), col, Normal, Vc2, layerDepth + ZWidth / 2);
                        PrimitiveBatch.AddVertex(new Vector2(points[p2].X, points[p2].Y), col, Normal, coords[0], layerDepth - ZWidth / 2);
                        PrimitiveBatch.AddVertex(new Vector2(points[p1].X, points[p1].Y), col, Normal, Vc1, layerDepth + ZWidth / 2);
                        PrimitiveBatch.AddVertex(new Vector2(points[p2].X, points[p2].Y), col, Normal, Vc2, layerDepth + ZWidth / 2);
                    }
                }
            }
        }

        /// <summary>
        /// Rotates each point about origin around the Z axis by radians, writing the results back
        /// into the same array.
        /// </summary>
        static void RotatePoints(ref Vector2 origin, float radians, ref Vector2[] Vectors) // XNA REALLY NEEDS A ROTATE METHOD!!!
        {
            Matrix rotMtx = Matrix.CreateRotationZ(radians);
            for (int i = 0; i < Vectors.Length; i++)
                Vectors[i] = Vector2.Transform(Vectors[i] - origin, rotMtx) + origin;
        }

        public void End()
        {
            // Ends the batch left open by Begin or by the last texture change.
            PrimitiveBatch.End();
        }
    }
}
