/*
 * Keeps a shared static registry of tracked objects and their marker textures, and turns each
 * object's 3D position into a 2D screen rectangle that is shown only when the object is outside
 * the view. Update must run before Draw each frame. Update projects every tracked position through
 * the viewport, clamps it to a margin inside the screen, records which edges were crossed and sets
 * alpha to 1 only when an edge was crossed. Draw then tints each texture with that alpha, forcing
 * full opacity while AlwaysShowTime is still positive and skipping Zombie trackables.
 * SeperateIcons works on the rectangles Update leaves behind, nudging overlapping ones apart one
 * pixel per pass. Registration, icon swaps and removal all act on the one shared list, so they
 * take effect on the next Update and Draw.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

using RallaNo;
using Carrion.Entities;

/// <summary>
/// Iconatron
/// 
/// Creates onscreen 2d icons to show things like shadow chase, etc.
/// </summary>
namespace Carrion
{
    /// <summary>
    /// Static only: every caller in the game shares the same tracked list, and entries are matched
    /// to trackables by reference.
    /// </summary>
    public class Iconatron
    {
        /// <summary>
        /// One entry per TrackObject call with no duplicate check, so lookups by trackable hit
        /// every match (SetIcon, EnsureShowForMilliseconds), the first (GetIcon, GetIconPosition)
        /// or the last (StopTrackingObject).
        /// </summary>
        public static List<IconTrackedObject> IconTrackedObjects = new List<IconTrackedObject>();
        public const float AlphaPosDegrade = .28f;
        public const float ZoomAlphaDivide = 25f;

        /// <summary>
        /// Track an object
        /// </summary>
        public static IconTrackedObject TrackObject(Texture2D tex, ITrackableIconObject Trackable)
        {
            // Nothing checks whether the trackable is already registered, and the texture should
            // be non-null because Update reads its Width and Height to size the rectangle. The
            // entry is returned so the caller can adjust it directly.
            IconTrackedObject obj = new IconTrackedObject();
            obj.Texture = tex;
            obj.Trackable = Trackable;
            IconTrackedObjects.Add(obj);
            return obj;

        }

        public static void EnsureShowForMilliseconds(float Milliseconds, ITrackableIconObject Trackable)
        {
            // Sets the countdown on every entry for this trackable; Update subtracts elapsed
            // milliseconds each frame and Draw forces alpha 255 while it is above zero, so 2000 at
            // about 16 ms per frame keeps the icon visible for roughly 125 frames even while on
            // screen.
            foreach (IconTrackedObject obj in IconTrackedObjects)
                if (obj.Trackable == Trackable)
                    obj.AlwaysShowTime = Milliseconds;
        }

        /// <summary>
        /// Stop tracking an object
        /// </summary>
        public static void StopTrackingObject(ITrackableIconObject Trackable)
        {
            // The loop keeps the last matching entry, so only that one is removed when the
            // trackable was registered twice; with no match foundObj stays null and Remove finds
            // nothing, leaving the list unchanged.
            IconTrackedObject foundObj = null;

            foreach(IconTrackedObject obj in IconTrackedObjects)
            {
                if (obj.Trackable == Trackable)
                    foundObj = obj;
            }
            IconTrackedObjects.Remove(foundObj);
        }

        /// <summary>
        /// Set texture icon
        /// </summary>
        public static void SetIcon(Texture2D tex, ITrackableIconObject Trackable)
        {
            // Replaces the texture on every matching entry; the new texture's size only reaches
            // the rectangle on the next Update, which rebuilds it from Width and Height.
            foreach(IconTrackedObject obj in IconTrackedObjects)
            {
                if (obj.Trackable == Trackable)
                    obj.Texture = tex;
            }
        }


        /// <summary>
        /// Gets the icon for a ITrackableIconObject
        /// </summary>
        public static Texture2D GetIcon(ITrackableIconObject Trackable)
        {
            // Returns the first match, or null when the trackable was never registered or has been
            // removed.
            foreach (IconTrackedObject obj in IconTrackedObjects)
                if (obj.Trackable == Trackable)
                    return obj.Texture;
            return null;
        }

        /// <summary>
        /// Ensures that a rectangle is pushed on to the screen
        /// </summary>
        /// <param name="rect"></param>
        private static void PushOntoScreen(ref Rectangle rect)
        {
            // Shifts the rectangle rather than shrinking it. Right and bottom are checked first,
            // then left and top, so a rectangle wider than the screen ends at X 0 with its right
            // edge still past the screen. Example: screen width 1280, X 1260, width 32 gives Right
            // 1292, so X drops by 12 to 1248.
            if (rect.Right > RallaNo.Engine.Get().ScreenWidth)
                rect.X -= rect.Right - (int)RallaNo.Engine.Get().ScreenWidth;
            if (rect.Bottom > RallaNo.Engine.Get().ScreenHeight)
                rect.Y -= rect.Bottom - (int)RallaNo.Engine.Get().ScreenHeight;
            if (rect.X < 0)
                rect.X = 0;
            if (rect.Y < 0)
                rect.Y = 0;
        }

        /// <summary>
        /// Seperate items so items so they don't overlap
        /// Yah I know.  it's not an optimized 2d packer/anti-packer yadda yadda yadda.
        /// </summary>
        private static void SeperateIcons()
        {
            // Caps the relaxation at 1000 passes so a pair that cannot be separated does not loop
            // forever.
            int Runs = 0;
            bool bSeperated = false;
            do
            {
                // Each pass starts by assuming no overlaps; any nudge below clears this and forces
                // another full pass over all pairs.
                bSeperated = true;
                for(int i = 0; i < IconTrackedObjects.Count; i++)
                {
                    IconTrackedObject objA = IconTrackedObjects[i];
                   
                    // Starting at i+1 visits each unordered pair once per pass.
                    for(int f = i+1; f < IconTrackedObjects.Count; f++)
                    {
                        IconTrackedObject objB = IconTrackedObjects[f];

                        Rectangle rectA = objA.AdjustedDisplayRect;
                        Rectangle rectB = objB.AdjustedDisplayRect;

                        // Inflating both copies by 6 pixels above and below means icons count as
                        // overlapping unless about 12 pixels of vertical gap separates them; the
                        // stored rectangles are not changed here.
                        rectA.Inflate(0, 6);
                        rectB.Inflate(0, 6);
                        
                        

                        // Intersects needs the rectangles to overlap in both directions, so icons
                        // that only touch horizontally are left alone.
                        if (rectA.Intersects(rectB))
                        {
                            //this algorthym sucks, but will suffice
                            bool bResult = false;
                            // Only a marker pinned to an edge is nudged, and it slides along that
                            // edge: right or left edge markers move vertically, bottom or top
                            // markers move horizontally. Right is tested before left and bottom
                            // before top, so a corner marker with two flags slides vertically.
                            if (objA.bOffBottom || objA.bOffTop || objA.bOffRight || objA.bOffLeft)
                            {
                            
                                if (objA.bOffRight) //objA
                                {
                                    // Direction comes from the tracked 3D positions, not the
                                    // rectangles: the object with the smaller Y moves its icon up
                                    // by one pixel, the larger moves down, and equal Y falls back
                                    // to comparing X. Each move is clamped back inside the screen.
                                    if (objA.Trackable.GetTrackedPosition().Y < objB.Trackable.GetTrackedPosition().Y)
                                        objA.AdjustedDisplayRect.Y -= 1;
                                    else if (objA.Trackable.GetTrackedPosition().Y > objB.Trackable.GetTrackedPosition().Y)
                                        objA.AdjustedDisplayRect.Y += 1;
                                    else if (objA.Trackable.GetTrackedPosition().X < objB.Trackable.GetTrackedPosition().X)
                                        objA.AdjustedDisplayRect.Y -= 1;
                                    else if (objA.Trackable.GetTrackedPosition().X > objB.Trackable.GetTrackedPosition().X)
                                        objA.AdjustedDisplayRect.Y += 1;
                                    PushOntoScreen(ref objA.AdjustedDisplayRect);
                                    bResult = true;
                                }
                                else if (objA.bOffLeft)
                                {
                                    // Same rule as the right edge: a vertical one-pixel slide
                                    // chosen by comparing Y, then X on a tie.
                                    if (objA.Trackable.GetTrackedPosition().Y < objB.Trackable.GetTrackedPosition().Y)
                                        objA.AdjustedDisplayRect.Y -= 1;
                                    else if (objA.Trackable.GetTrackedPosition().Y > objB.Trackable.GetTrackedPosition().Y)
                                        objA.AdjustedDisplayRect.Y += 1;
                                    else if (objA.Trackable.GetTrackedPosition().X < objB.Trackable.GetTrackedPosition().X)
                                        objA.AdjustedDisplayRect.Y -= 1;
                                    else if (objA.Trackable.GetTrackedPosition().X > objB.Trackable.GetTrackedPosition().X)
                                        objA.AdjustedDisplayRect.Y += 1;
                                    PushOntoScreen(ref objA.AdjustedDisplayRect);
                                    bResult = true;
                                }
                                else if (objA.bOffBottom)
                                {
                                    // Bottom-edge markers slide horizontally: smaller X moves left
                                    // one pixel, larger moves right, and equal X falls back to
                                    // comparing Y.
                                    if (objA.Trackable.GetTrackedPosition().X < objB.Trackable.GetTrackedPosition().X)
                                        objA.AdjustedDisplayRect.X -= 1;
                                    else if (objA.Trackable.GetTrackedPosition().X > objB.Trackable.GetTrackedPosition().X)
                                        objA.AdjustedDisplayRect.X += 1;
                                    else if (objA.Trackable.GetTrackedPosition().Y < objB.Trackable.GetTrackedPosition().Y)
                                        objA.AdjustedDisplayRect.X -= 1;
                                    else if (objA.Trackable.GetTrackedPosition().Y > objB.Trackable.GetTrackedPosition().Y)
                                        objA.AdjustedDisplayRect.X += 1;
                                    PushOntoScreen(ref objA.AdjustedDisplayRect);
                                    bResult = true;
                                }
                                else if (objA.bOffTop)
                                {
                                    // Same horizontal slide as the bottom edge, ordered by X and
                                    // then Y.
                                    if (objA.Trackable.GetTrackedPosition().X < objB.Trackable.GetTrackedPosition().X)
                                        objA.AdjustedDisplayRect.X -= 1;
                                    else if (objA.Trackable.GetTrackedPosition().X > objB.Trackable.GetTrackedPosition().X)
                                        objA.AdjustedDisplayRect.X += 1;
                                    else if (objA.Trackable.GetTrackedPosition().Y < objB.Trackable.GetTrackedPosition().Y)
                                        objA.AdjustedDisplayRect.X -= 1;
                                    else if (objA.Trackable.GetTrackedPosition().Y > objB.Trackable.GetTrackedPosition().Y)
                                        objA.AdjustedDisplayRect.X += 1;
                                    PushOntoScreen(ref objA.AdjustedDisplayRect);
                                    bResult = true;
                                }
                                else
                                {
                                    if (objA.Trackable.GetTrackedPosition().X < objB.Trackable.GetTrackedPosition().X)
                                        objA.AdjustedDisplayRect.X -= 1;
                                    else if (objA.Trackable.GetTrackedPosition().X > objB.Trackable.GetTrackedPosition().X)
                                        objA.AdjustedDisplayRect.X += 1;
                                    bResult = true;
                                    PushOntoScreen(ref objA.AdjustedDisplayRect);
                                }
                            }

                            if (objB.bOffBottom || objB.bOffTop || objB.bOffRight || objB.bOffLeft)
                            {
                            
                                // objB gets the mirrored nudge, comparing its position against
                                // objA's, so in the usual case the two icons step one pixel apart
                                // in opposite directions along the same edge.
                                if (objB.bOffRight)
                                {
                                    if (objB.Trackable.GetTrackedPosition().Y < objA.Trackable.GetTrackedPosition().Y)
                                        objB.AdjustedDisplayRect.Y -= 1;
                                    else if (objB.Trackable.GetTrackedPosition().Y > objA.Trackable.GetTrackedPosition().Y)
                                        objB.AdjustedDisplayRect.Y += 1;
                                    else if (objB.Trackable.GetTrackedPosition().X < objA.Trackable.GetTrackedPosition().X)
                                        objB.AdjustedDisplayRect.Y -= 1;
                                    else if (objB.Trackable.GetTrackedPosition().X > objA.Trackable.GetTrackedPosition().X)
                                        objB.AdjustedDisplayRect.Y += 1;
                                    
                                    
                                    PushOntoScreen(ref objB.AdjustedDisplayRect);
                                    bResult = true;
                                }
                                else if (objB.bOffLeft)
                                {
                                    // Left-edge objB slides vertically by the same Y-then-X
                                    // ordering.
                                    if (objB.Trackable.GetTrackedPosition().Y < objA.Trackable.GetTrackedPosition().Y)
                                        objB.AdjustedDisplayRect.Y -= 1;
                                    else if (objB.Trackable.GetTrackedPosition().Y > objA.Trackable.GetTrackedPosition().Y)
                                        objB.AdjustedDisplayRect.Y += 1;
                                    else if (objB.Trackable.GetTrackedPosition().X < objA.Trackable.GetTrackedPosition().X)
                                        objB.AdjustedDisplayRect.Y -= 1;
                                    else if (objB.Trackable.GetTrackedPosition().X > objA.Trackable.GetTrackedPosition().X)
                                        objB.AdjustedDisplayRect.Y += 1;
                                    PushOntoScreen(ref objB.AdjustedDisplayRect);
                                    bResult = true;
                                }
                                else if (objB.bOffBottom)
                                {
                                    // Bottom-edge objB slides horizontally by the X-then-Y
                                    // ordering.
                                    if (objB.Trackable.GetTrackedPosition().X < objA.Trackable.GetTrackedPosition().X)
                                        objB.AdjustedDisplayRect.X -= 1;
                                    else if (objB.Trackable.GetTrackedPosition().X > objA.Trackable.GetTrackedPosition().X)
                                        objB.AdjustedDisplayRect.X += 1;
                                    else if (objB.Trackable.GetTrackedPosition().Y < objA.Trackable.GetTrackedPosition().Y)
                                        objB.AdjustedDisplayRect.X -= 1;
                                    else if (objB.Trackable.GetTrackedPosition().Y > objA.Trackable.GetTrackedPosition().Y)
                                        objB.AdjustedDisplayRect.X += 1;
                                    PushOntoScreen(ref objB.AdjustedDisplayRect);
                                    bResult = true;
                                                                   

                                }
                                else if (objB.bOffTop)
                                {
                                    // Top-edge objB uses the same horizontal X-then-Y slide.
                                    if (objB.Trackable.GetTrackedPosition().X < objA.Trackable.GetTrackedPosition().X)
                                        objB.AdjustedDisplayRect.X -= 1;
                                    else if (objB.Trackable.GetTrackedPosition().X > objA.Trackable.GetTrackedPosition().X)
                                        objB.AdjustedDisplayRect.X += 1;
                                    else if (objB.Trackable.GetTrackedPosition().Y < objA.Trackable.GetTrackedPosition().Y)
                                        objB.AdjustedDisplayRect.X -= 1;
                                    else if (objB.Trackable.GetTrackedPosition().Y > objA.Trackable.GetTrackedPosition().Y)
                                        objB.AdjustedDisplayRect.X += 1;
                                    PushOntoScreen(ref objB.AdjustedDisplayRect);
                                    bResult = true;

                                }
                                else
                                {
                                    // Unlike the branches above, equal X here still moves objB
                                    // left, so this branch always moves objB by one pixel before
                                    // the screen clamp.
                                    if (objB.Trackable.GetTrackedPosition().X <= objA.Trackable.GetTrackedPosition().X)
                                        objB.AdjustedDisplayRect.X -= 1;
                                    else
                                        objB.AdjustedDisplayRect.X += 1;
                                    PushOntoScreen(ref objB.AdjustedDisplayRect);
                                    bResult = true;
                                }
                            }
                            // Any handled overlap, even one where equal positions produced no
                            // move, marks the pass as unsettled and triggers another pass.
                            if (bResult)
                                bSeperated = false;
                        }

                        

                    }
                }
                Runs++;
            }
            while (!bSeperated && Runs <1000);
        }
        
        /// <summary>
        /// Perform an update
        /// </summary>
        public static void Update(GraphicsDevice device, Matrix Projection, Matrix View, float CameraZ, GameTime time)
        {
            // Must run before Draw each frame, since Draw only reads the rectangle, alpha and
            // countdown stored here.
            IconDisplayInfo info;
            //Calculate the display rectangles
            foreach (IconTrackedObject obj in IconTrackedObjects)
            {
                // Every entry is recomputed from scratch each frame, so nudges from SeperateIcons
                // and any rectangle set by hand last only until the next Update.
                info = GetIconDisplayInfo(device, obj.Trackable.GetTrackedPosition(), Projection, View, CameraZ, obj.Texture);
                // Centres the texture on the projected point at its native size. Example: a 32 by
                // 32 texture at (100, 50) gives the rectangle (84, 34, 32, 32).
                obj.AdjustedDisplayRect = new Rectangle((int)(info.Pos.X - obj.Texture.Width / 2f) , (int)(info.Pos.Y - obj.Texture.Height /2f), obj.Texture.Width, obj.Texture.Height);
                obj.Alpha = info.Alpha;
                obj.bOffBottom = info.bOffBottom;
                obj.bOffTop = info.bOffTop;
                obj.bOffLeft = info.bOffLeft;
                obj.bOffRight = info.bOffRight;
                // The countdown can pass below zero; Draw treats anything not above zero as
                // expired, and a later EnsureShowForMilliseconds simply overwrites it.
                if (obj.AlwaysShowTime > 0)
                    obj.AlwaysShowTime -= time.ElapsedGameTime.Milliseconds;
            }

            
        }

        /// <summary>
        /// Gets Icon absolute coordinates
        /// </summary>
        public static Vector2 GetIconPosition(ITrackableIconObject obj)
        {
            foreach(IconTrackedObject tracked in IconTrackedObjects)
            {
                if (tracked.Trackable == obj)
                {
                    // Centre of the stored rectangle, using integer halves of width and height, so
                    // it reflects the last Update and any later separation.
                    return new Vector2(tracked.AdjustedDisplayRect.Left + (tracked.AdjustedDisplayRect.Width /2), tracked.AdjustedDisplayRect.Top + (tracked.AdjustedDisplayRect.Height / 2));
                }
            }
            // An untracked object yields the origin, which looks the same as an icon centred
            // there.
            return new Vector2(0, 0);
        }

        /// <summary>
        /// Gets the icon display info
        /// </summary>
        public static IconDisplayInfo GetIconDisplayInfo(GraphicsDevice device, Vector3 Pos, Matrix Projection, Matrix View, float CameraZ, Texture2D tex)
        {
            IconDisplayInfo info = new IconDisplayInfo();

            // Projects with an identity world matrix, so Pos must already be in world space; the
            // depth in Z is dropped and only X and Y are kept.
            Vector3 ProjVec3 = device.Viewport.Project(Pos, Projection, View, Matrix.Identity);

            info.Pos = new Vector2(ProjVec3.X, ProjVec3.Y);
            info.Size = new Vector2(1, 1);
            info.Alpha = 0;
            
            // Only points beyond the right or bottom edge are flagged and pulled in to 48 pixels
            // from that edge, while anything under 32 on the left or top is flagged and set to 32.
            // Example: width 1280 and projected X 1400 gives X 1232 with bOffRight set.
            if (info.Pos.X > RallaNo.Engine.Get().ScreenWidth)
            {
                info.Pos.X = RallaNo.Engine.Get().ScreenWidth-48;
                info.bOffRight = true;
            }
            // The axes are checked separately, so a point past a corner sets two flags and is
            // clamped on both axes.
            if (info.Pos.Y > RallaNo.Engine.Get().ScreenHeight)
            {
                info.Pos.Y = RallaNo.Engine.Get().ScreenHeight-48;
                info.bOffBottom = true;
            }
            // This runs after the right-edge clamp, so on a screen wide enough the two cannot
            // fight; a point between 32 and the right edge keeps its projected X.
            if (info.Pos.X < 32)
            {
                info.Pos.X = 32;
                info.bOffLeft = true;
            }
            if (info.Pos.Y < 32)
            {
                info.Pos.Y = 32;
                info.bOffTop = true;
            }


            // Alpha is binary: 0 for anything inside the view, so on-screen objects are hidden,
            // and 1 once any edge flag is set.
            if (!info.bOffBottom && !info.bOffTop && !info.bOffLeft && !info.bOffRight)
            {
                info.Alpha = 0;
            }
            else
            {
                info.Alpha = 1;
            }

            // With only 0 or 1 assigned above this cutoff changes nothing, but it still forces any
            // value below .1 to zero.
            if (info.Alpha < .1f)
                info.Alpha = 0;

            return info;
            
        }

        /// <summary>
        /// Render the Icons
        /// </summary>
        public static void Draw(GameTime gameTime, SpriteBatch batch)
        {
            // Icons are drawn in list order, so later registrations overlap earlier ones.
            int Alpha = 0;
            foreach (IconTrackedObject obj in IconTrackedObjects)
            {
                // Zombie trackables are still registered and updated, so their rectangles and
                // positions stay available, but they are never drawn.
                if (!(obj.Trackable is Zombie))
                {
                    // Converts the 0 to 1 alpha to a byte range, clamped at 255; an alpha of 0
                    // still issues a fully transparent draw rather than skipping it.
                    Alpha = (int)(obj.Alpha * 255);
                    if (Alpha > 255)
                        Alpha = 255;
                    // A running countdown overrides the computed alpha, showing the icon at full
                    // opacity even while its object is on screen.
                    if (obj.AlwaysShowTime > 0)
                        Alpha = 255;
                    // Drawn white-tinted into the stored rectangle at the texture's native size,
                    // so the texture keeps its own colours and only the alpha varies.
                    batch.Draw(obj.Texture, obj.AdjustedDisplayRect, new Color(255, 255, 255, (byte)Alpha));
                }
            }

        }
    }
}
