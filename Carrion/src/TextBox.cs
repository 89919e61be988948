/*
 * Holds one piece of screen text with its font, colour and rectangles. Boxes from the timed
 * constructors get a Timer, stay hidden until Display starts it, are drawn by Draw only while
 * visible, optionally over a background, frame line and frame texture, and are hidden by Update
 * once the timer expires. Boxes from the position constructors start visible, have no Timer and
 * are meant for DrawAlways.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using RallaNo;
using Carrion.Entities;

namespace Carrion
{
    public class TextBox
    {

        /// <summary>
        /// Read only by DrawAlways; no constructor sets it.
        /// </summary>
        public bool Centre = false;

        public TextBox(string text, SpriteFont font, Color color, 
            float SecondsToDisplay, Rectangle Rect)
        {
            Color = color;
            Timer = new Timer();

            this.Text = text;
            DisplayRect = Rect;
            Timer.SetSecondsToExpire(SecondsToDisplay);
            this.Font = font;

            BkgRect = DisplayRect;
        }

        /// <summary>
        /// The Centre parameter hides the field of that name, which stays false, so the centring is
        /// built into DisplayRect instead. A 200 by 40 string at (640, 360) gives DisplayRect (540,
        /// 340, 200, 40). No Timer is made, so Display and Update must not be called on this box.
        /// </summary>
        public TextBox(string text, SpriteFont font, Color color,
            Vector2 pos, bool Centre)
        {
            bVisible = true;
               
            this.Color = color;
            this.Text = text;
            Vector2 TextSize = font.MeasureString(text);
            if (Centre)
            {

                pos.X -= TextSize.X / 2;
                pos.Y -= TextSize.Y / 2;
            }
            this.DisplayRect = new Rectangle((int)pos.X, (int)pos.Y, 
                (int)TextSize.X, (int)TextSize.Y);

            this.bDrawBackground = false;

            this.Font = font;
        }

        public TextBox(string text, SpriteFont font, Color color,
            float SecondsToDisplay, Rectangle Rect, Color BackgroundCol)
        {
            Color = color;
            Timer = new Timer();

            this.Text = text;
            DisplayRect = Rect;
            Timer.SetSecondsToExpire(SecondsToDisplay);
            this.Font = font;

            this.bDrawBackground = true;
            this.BackgroundColor = BackgroundCol;

            BkgRect = DisplayRect;
        }

        public TextBox(string text, SpriteFont font, Color color, Vector2 pos)
        {
            bVisible = true;

            this.Color = color;
            this.Text = text;
            Vector2 TextSize = font.MeasureString(text);
            this.DisplayRect = new Rectangle((int)pos.X, (int)pos.Y, 
                (int)TextSize.X, (int)TextSize.Y);

            this.bDrawBackground = false;

            this.Font = font;
        }

        public TextBox(string text, SpriteFont font, Color color, 
            float SecondsToDisplay, Rectangle Rect, Rectangle BkgRect, Color BackgroundCol)
        {
            Color = color;
            Timer = new Timer();

            this.Text = text;
            DisplayRect = Rect;
            Timer.SetSecondsToExpire(SecondsToDisplay);
            this.Font = font;

            this.bDrawBackground = true;
            this.BackgroundColor = BackgroundCol;

            this.BkgRect = BkgRect;
        }

        /// <summary>
        /// Needs the Timer, so only boxes from the timed constructors can be displayed.
        /// </summary>
        public void Display()
        {
            bVisible = true;
            Timer.Start();
        }

        public void Draw(SpriteBatch Batch)
        {
            if (bVisible)
            {
                Rectangle TextRect = DisplayRect;
                if (bDrawBackground)
                {
                    // The frame is placed from the background rectangle raised 32 pixels, at half
                    // the Frame texture's size when the background is under 1024 wide, otherwise
                    // at full size.
                    Rectangle FrameRect = BkgRect;

                    FrameRect.Y -= 32;

                    if (FrameRect.Width < 1024)
                    {
                        FrameRect.Height =  TextManager.Frame.Height/2;
                        FrameRect.Width = TextManager.Frame.Width/2;
                    }
                    else
                    {
                        FrameRect.Height = TextManager.Frame.Height;
                        FrameRect.Width = TextManager.Frame.Width;
                    }

                    TextRect.Y -= 32;
                    // Centres the frame on the background: BkgRect X 0, width 1280 and a 400-wide
                    // frame give X = 0 + 640 - 200 = 440.
                    FrameRect.X += BkgRect.Width / 2;
                    FrameRect.X -= FrameRect.Width/2;

                    // The text is raised the same 32 pixels and then lowered by the frame's
                    // height.
                    TextRect.Y += FrameRect.Height ;
                    Batch.Draw(TextManager.Blank, BkgRect, BackgroundColor);

                    // The frame line shares the frame's Y and height but spans the whole
                    // background from X 0, and the frame texture is drawn over it.
                    Rectangle FrameRect2 = FrameRect;
                    FrameRect2.X = 0;
                    FrameRect2.Width = BkgRect.Width;

                    Batch.Draw(TextManager.FrameLine, FrameRect2, new Color(155, 153, 147));
                    Batch.Draw(TextManager.Frame, FrameRect, new Color(155, 153, 147));
                     
                    
                }
                // Centres Text horizontally in DisplayRect from its measured width.
                Batch.DrawString(Font, Text, new Vector2((float)TextRect.Left +
                    (DisplayRect.Width / 2) - (Font.MeasureString(Text).X / 2),
                    TextRect.Top), Color);

            }

        }

        /// <summary>
        /// Ignores bVisible and Timer, so it draws on every call.
        /// </summary>
        public void DrawAlways(SpriteBatch Batch)
        {
               if (bDrawBackground)
                {
                   
                    Batch.Draw(TextManager.Blank, BkgRect, BackgroundColor);

                
                }

            if (Centre)
            {
                Batch.DrawString(Font, Text, new Vector2((float)DisplayRect.Left +
              (DisplayRect.Width / 2) - (Font.MeasureString(Text).X / 2),
              DisplayRect.Top), Color);

            }else

            {

                Batch.DrawString(Font, Text, new Vector2(DisplayRect.X,
              DisplayRect.Y), Color);

            }
        }

        /// <summary>
        /// Returning false tells TextManager.Update to drop the box.
        /// </summary>
        public bool Update()
        {
            if (Timer.Expired)
            {
                bVisible = false;
                return false;
            }
            return true;
        }

        Color Color;
        Color BackgroundColor = Color.Black;
        bool bDrawBackground = false;

        public bool bWrap = true;

        SpriteFont Font;

        public Timer Timer;

        public string Text;
        public Rectangle DisplayRect;
        public Rectangle BkgRect;

        public bool bVisible = false;
    }
}
