/*
 * Draws a full-screen map page with an icon for the player and for each zombie, visitor and copper
 * whose icon is not null. Init must run before Draw so the background texture is loaded. Draw sets
 * bDrawn and places every icon through DrawCharacter's world-to-screen conversion.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using RallaNo;
using RallaNo.Graphics;
using RallaNo.GameWorld;
using RallaNo.Camera;
using RallaNo.Input;
using RallaNo.Physics;
using Carrion.Entities;

namespace Carrion
{
    public class MapScreen
    {
        static Texture2D MapBackground;

        /// <summary>
        /// Set true by every Draw and never cleared inside this class.
        /// </summary>
        public static bool bDrawn = false;

        public static void Init()
        {
            MapBackground = AssetManager.Get().GetTexture("UI/mappage");
        }

        public static void Update(GameTime time)
        {
        }

        private static void DrawCharacter(SpriteBatch batch, Texture2D Tex, Vector2 Position)
        {
            // The position is offset, shifted 100 left, and scaled by 1/3.3 and 1/4 into a
            // 1280x768 layout, then scaled to the real screen. The icon is then shifted by half
            // its width and a third of its height, both using integer division. Example on
            // 1280x768: (1572, 3428) becomes (1500, 400), then (1400, 400), then about (424.2,
            // 100); a 32x30 icon then draws at about (408.2, 105).
            Vector2 WorldOffset = new Vector2(-72, -3028);

            Vector2 CookedPos = Position + WorldOffset;

            CookedPos.X -= 100;

            CookedPos.X /= 3.3f;
            CookedPos.Y /= 4.0f;

            CookedPos.X *= Engine.Get().ScreenWidth/1280.0f;
            CookedPos.Y *= Engine.Get().ScreenHeight/768.0f;

            CookedPos.X -= Tex.Width/2;
            CookedPos.Y -= Tex.Height/3;
            CookedPos.Y += 15;

            batch.Draw(Tex, CookedPos, Color.White);
        }

        public static void Draw(SpriteBatch batch)
        {
            bDrawn = true;
            
            batch.Draw(MapBackground, new Rectangle(0, 0, (int)Engine.Get().ScreenWidth, (int)Engine.Get().ScreenHeight), Color.White);


            DrawCharacter(batch, PlayerEntity.Icon, CharacterManager.Player.Position);

            foreach (Zombie Next in CharacterManager.ZombieList)
            {
                // Characters without an icon are skipped rather than drawn.
                Texture2D Icon = Iconatron.GetIcon(Next);
                if (Icon != null)
                DrawCharacter(batch, Icon, Next.Position);
            }

            foreach (Visitor Next in CharacterManager.VisitorList)
            {
                Texture2D Icon = Iconatron.GetIcon(Next);
                if (Icon != null)
                DrawCharacter(batch, Icon, Next.Position);
            }

            foreach (Copper Next in CharacterManager.CopperList)
            {
                Texture2D Icon = Iconatron.GetIcon(Next);
                if (Icon != null)
                DrawCharacter(batch, Icon, Next.Position);
            }
        }


    }
}
