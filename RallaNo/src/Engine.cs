using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RallaNo.Graphics;
using RallaNo.Physics;
using RallaNo.Physics.Collisions;

namespace RallaNo
{
    /// <summary>
    /// The engine singleton: the game, its device and screen, the physics world and the per-frame overlay event.
    /// </summary>
    public class Engine
    {
        static Engine Instance = new Engine();

        public static Engine Get()
        {
            return Instance;
        }

        public delegate void OverlayDrawHandler(object sender, OverlayDrawEventArgs e);

        /// <summary>
        /// Raised once a frame after the scene is drawn.
        /// </summary>
        public event OverlayDrawHandler OverlayDraw;

        public Game Game;
        public GraphicsDevice GraphicsDevice;
        public PhysicsSimulator PhysicsSimulator = new PhysicsSimulator();
        public FilmGrain FilmGrain = null;
        public float CurrentSpriteDrawDepth = 0;
        public float CurrentSpriteZWidth = 0;

        public float ScreenWidth
        {
            get { return GraphicsDevice.Viewport.Width; }
        }

        public float ScreenHeight
        {
            get { return GraphicsDevice.Viewport.Height; }
        }

        /// <summary>
        /// Scales a rectangle laid out for a 640x480 screen to this screen (the pause box at 250,185 frames the
        /// menu drawn at 0.4 of the height only with Y scaled by the height).
        /// </summary>
        public Rectangle NormalizeToScreenWidth(Rectangle rect)
        {
            float fScaleX = ScreenWidth / 640f;
            float fScaleY = ScreenHeight / 480f;
            return new Rectangle((int)(rect.X * fScaleX), (int)(rect.Y * fScaleY), (int)(rect.Width * fScaleX), (int)(rect.Height * fScaleY));
        }

        public void DrawViewports(GameTime gameTime, EVDATIXSpriteBatch batch)
        {
            MapEngine.ModelManager.Draw(gameTime);
            GameWorld.GameWorld.Get().Draw(gameTime, batch);
        }

        /// <summary>
        /// Outlines every geometry that asks for debug drawing.
        /// </summary>
        public void DrawDebug(EVDATIXSpriteBatch batch)
        {
            Texture2D texBlank = AssetManager.Get().GetTexture("blank");
            batch.Begin();
            foreach (Geom geom in PhysicsSimulator.GeomList)
            {
                if (!geom.DrawDebug)
                    continue;
                Vertices verts = geom.WorldVertices;
                for (int i = 0; i < verts.Count; i++)
                {
                    Vector2 from = verts[i];
                    Vector2 edge = verts[(i + 1) % verts.Count] - from;
                    batch.Draw(texBlank, new RectangleF(from.X, from.Y, edge.Length(), 1), null, Color.Red,
                        (float)Math.Atan2(edge.Y, edge.X), Vector2.Zero, CurrentSpriteDrawDepth);
                }
            }
            batch.End();
        }

        internal void DrawOverlay(GameTime gameTime)
        {
            if (OverlayDraw != null)
                OverlayDraw(this, new OverlayDrawEventArgs { gameTime = gameTime });
        }
    }
}
