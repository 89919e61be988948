/*
 * Keeps the shared sprite batch, fonts and frame textures, plus two lists of text boxes. Timed
 * boxes added with AddText stay until their timer expires and Update removes them. Boxes queued
 * through DrawText or DrawTextCentre last one frame, because Update clears that list first, so
 * they appear only if they are queued after Update and before Draw. Draw renders the timed list
 * with TextBox.Draw and then the per-frame list with DrawAlways. Initialise must run before
 * anything else, since every font and texture starts null.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RallaNo;

namespace Carrion
{
    public class TextManager
    {
        static SpriteBatch Batch;
        /// <summary>
        /// Blank, Frame and FrameLine are public because TextBox.Draw draws with them directly.
        /// </summary>
        public static Texture2D Blank;
        static SpriteFont IconText, IconTextBig, TutorialTextBig,
            TutorialTextBigger,  TutorialTextMed;

        public static Texture2D Frame;
        public static Texture2D FrameLine;
        static List<TextBox> TextBoxList = new List<TextBox>();

        static List<TextBox> TextBoxThisFrameList = new List<TextBox>();
        public static void Initialise(SpriteBatch batch, Texture2D blank)
        {
            Batch = batch;
            Blank = blank;
            IconText = AssetManager.Get().GetFont("fonts/IconText");
            IconTextBig = AssetManager.Get().GetFont("fonts/TutorialText800");
            TutorialTextMed = AssetManager.Get().GetFont("fonts/TutorialText");
            TutorialTextBig = AssetManager.Get().GetFont("fonts/TutorialTextBig");
            TutorialTextBigger = AssetManager.Get().GetFont("fonts/TutorialTextBig");

            Frame = AssetManager.Get().GetTexture("UI/DialogBorder2");
            FrameLine = AssetManager.Get().GetTexture("UI/DialogBorderLine2");
        }

        /// <summary>
        /// If the enum value has no font, GetSpriteFont returns null and the MeasureString call
        /// throws.
        /// </summary>
        public static Vector2 Measure(string str, TextManagerFonts Font)
        {
            SpriteFont SFont=null;
            SFont = GetSpriteFont(Font);
            return SFont.MeasureString(str);
        }
        public static void Purge()
        {
            TextBoxList.Clear();
            TextBoxThisFrameList.Clear();
        }
        public static void AddText(TextBox Text)
        {
            TextBoxList.Add(Text);
        }

        /// <summary>
        /// Returns null for any value outside the five cases, and for every value before
        /// Initialise.
        /// </summary>
        public static SpriteFont GetSpriteFont(TextManagerFonts Font)
        {
            SpriteFont TextFont = null;

            switch (Font)
            {
                case TextManagerFonts.IconText:
                    TextFont = IconText;
                    break;
                case TextManagerFonts.IconTextBig:
                    TextFont = IconTextBig;
                    break;
                case TextManagerFonts.TutorialTextBig:
                    TextFont = TutorialTextBig;
                    break;
                case TextManagerFonts.TutorialTextBigger:
                    TextFont = TutorialTextBigger;
                    break;
                case TextManagerFonts.TutorialTextMed:
                    TextFont = TutorialTextMed;
                    break;
            }
            return TextFont;
        }


        public static void DrawTextCentre(string text,
            TextManagerFonts Font, Color col, Vector2 pos)
        {
            SpriteFont TextFont = null;

            TextFont = GetSpriteFont(Font);
           
            // The true argument makes the box centre itself on pos.
            TextBox Box = new TextBox(text, TextFont, col, pos, true);
            TextBoxThisFrameList.Add(Box);

        }

        public static void DrawText(string text,
            TextManagerFonts Font, Color col, Vector2 pos)
        {
            SpriteFont TextFont = null;

            // Maps each value to the same font as GetSpriteFont.
            switch (Font)
            {
                case TextManagerFonts.IconText:
                    TextFont = IconText;
                    break;
                case TextManagerFonts.IconTextBig:
                    TextFont = IconTextBig;
                    break;
                case TextManagerFonts.TutorialTextBig:
                    TextFont = TutorialTextBig;
                    break;
                case TextManagerFonts.TutorialTextBigger:
                    TextFont = TutorialTextBigger;
                    break;
                case TextManagerFonts.TutorialTextMed:
                    TextFont = TutorialTextMed;
                    break;
            }

            TextBox Box = new TextBox(text, TextFont, col, pos);
            TextBoxThisFrameList.Add(Box);

        }

        public static void Update(GameTime time)
        {
            TextBoxThisFrameList.Clear();
            // Expired boxes are collected first and removed afterwards, because changing a List
            // inside its own foreach throws InvalidOperationException.
            List<TextBox> Removelist = new List<TextBox>();

            foreach (TextBox text in TextBoxList)
            {
                if (!text.Update())
                {
                    Removelist.Add(text);
                }

            }

            foreach (TextBox text in Removelist)
            {
                TextBoxList.Remove(text);

            }
        }

        public static void Draw(GameTime time)
        {
            // When set, neither list is drawn, though Update still expires and clears them as
            // usual.
            if (DebugFlags.bNoText)
            {
                return;
            }

            // Timed boxes come first, so per-frame text is drawn over them.
            foreach (TextBox text in TextBoxList)
            {
                text.Draw(Batch);

            }
            foreach (TextBox text in TextBoxThisFrameList)
            {
                text.DrawAlways(Batch);
            }

        }
    }
}
