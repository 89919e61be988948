/*
 * A vertical text menu driven by the first control system. Update moves SelectedIndex with Up and
 * Down, wrapping at either end, and sets Selected when A, B, X or Y is pressed. Selected is never
 * cleared here, so the caller must reset it. Draw lists only the items from visYmin to visYmax
 * inclusive and greys all but the selected one. Up and Down slide that window so the selection
 * stays visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using RallaNo;
using RallaNo.Input;


namespace Carrion
{
    public class MenuItem
    {
        public MenuItem(string name, Color col, Color bkg) { this.name = name; this.col = col; this.bkg = bkg; }

        public string name;
        public Color col;
        public Color bkg;

    }

    public class Menu
    {
        public List<MenuItem> Items = new List<MenuItem>();
        /// <summary>
        /// Systems[0] is read once, when the menu is constructed.
        /// </summary>
        ControlSystem System = ControlSystemManager.Get().Systems[0];

        public int SelectedIndex = 0;
        bool bDebounceUp = false;
        bool bDebounceDown = false;
        bool bDebounceSelect = false;

        public bool Selected = false;
        public bool DrawBackground = true;
        private int visYmin = 0;
        /// <summary>
        /// Before Max is set, the window runs from 0 to 10000, so the first 10001 items are drawn.
        /// </summary>
        private int visYmax = 10000;
        public SpriteFont Font = null;
        private int max;
        public bool Centred = false;
        /// <summary>
        /// Setting Max moves the window back to the top. Both ends are inclusive, so Max 4 shows
        /// items 0 through 4, which is five rows.
        /// </summary>
        public int Max
        {
            get
            {
                return max;
            }
            set
            {
                max = value;
                visYmin = 0;
                visYmax = max;
            }
        }
        
        public void Draw(SpriteBatch batch, int x, int y)
        {
            int i = 0;

            foreach (MenuItem item in Items)
            {
                if (i >= visYmin && i <= visYmax)
                {
                    Color col = new Color(140, 140, 140);

                    if (i == SelectedIndex)
                    {
                        col = Color.White;
                    }

                    SpriteFont font = Font == null ? AssetManager.Get().GetFont("fonts/TutorialText") : Font;
                    // When Centred is true, the text starts at x; when it is false, each line is
                    // centred on x by subtracting half its measured width.
                    if (Centred)
                        batch.DrawString(font, item.name, new Vector2(x, y), col);
                    else
                        batch.DrawString(font, item.name, new Vector2(x - font.MeasureString(item.name).X / 2, y), col);

                    // Each visible row moves down by its own text's measured height. Hidden items
                    // add no height.
                    y += (int)font.MeasureString(item.name).Y;
                }

                i++;
            }
        }

        private void Up()
        {
            SelectedIndex--;
            if ( SelectedIndex < 0 )
            {
                SelectedIndex = Items.Count - 1;
            }

            // After wrapping, the window is slid so the selection stays inside it. Example with
            // Max 4, ten items and window 0..4: Up from 0 wraps to 9, which is above 4, so the
            // window becomes 5..9.
            if (SelectedIndex > visYmax)
            {
                visYmin = SelectedIndex - max;
                visYmax = SelectedIndex;
            }
            if (SelectedIndex < visYmin)
            {
                visYmin = SelectedIndex;
                visYmax = SelectedIndex + max;
            }

        }

        private void Down()
        {
            SelectedIndex++;
            if (SelectedIndex >= Items.Count)
            {
                SelectedIndex = 0;
            }

            // Example with Max 4 and window 0..4: Down to 5 makes the window 1..5. Wrapping from
            // the last item back to 0 falls below visYmin, so the window returns to 0..Max.
            if (SelectedIndex > visYmax)
            {
                visYmin = SelectedIndex - max;
                visYmax = SelectedIndex;
            }
            if (SelectedIndex < visYmin)
            {
                visYmin = SelectedIndex;
                visYmax = SelectedIndex + max;
            }
        }

        private void Select()
        {
            Selected = true;
        }

        public void Update(GameTime time)
        {
            if ( System.Pressed(ControlSystemButtons.Up) )
            {
                Up();
            }
            
            if ( System.Pressed(ControlSystemButtons.Down) )
            {
                Down();
            }

            if (System.Pressed(ControlSystemButtons.A) || System.Pressed(ControlSystemButtons.B) || System.Pressed(ControlSystemButtons.X) || System.Pressed(ControlSystemButtons.Y) )
            {
                Select();
            }
            
            // The control system manager is updated after the buttons have been read for this
            // frame.
            ControlSystemManager.Get().Update();
        }
    }
}
