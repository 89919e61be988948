/*
 * A base tutorial state that shows a queue of narration text boxes in a bottom panel and lets
 * subclasses switch game systems off. InitNarrationText clears the queue and displays its new box
 * at once. AppendNarrationText queues further boxes, and During shows them one after another as
 * each current box's timer expires. Completed and every Allow method return true here; they are
 * virtual so subclasses can override them.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using RallaNo;
using RallaNo.Input;
using RallaNo.Graphics;

namespace Carrion
{
    public class TutorialStage : State
    {
        public List<TextBox> NarrationTextList = new List<TextBox>();
        int nCurrentIndex = 0;

        public virtual bool Completed()
        {
            return true;
        }

        public RallaNo.Timer InitNarrationText(string text, float SecondsToDisplay)
        {
            
            // The panel is the bottom 19% of the screen, with text inset 100 pixels from each side
            // and 16 from its top and bottom. Example on 1280x720: nYPos is 136, the panel starts
            // at y 584, and the text rectangle is (100, 600, 1080, 104).
            int nYPos = (int)(Engine.Get().ScreenHeight * 0.19f);

            TextBox Box = new TextBox(text, TutorialManager.NarrationFont, Color.White, SecondsToDisplay, new Rectangle(100, (int)Engine.Get().ScreenHeight - nYPos + 16, (int)Engine.Get().ScreenWidth - 200, nYPos - 32), new Rectangle(0, (int)Engine.Get().ScreenHeight - nYPos, (int)Engine.Get().ScreenWidth, nYPos), Color.Black);
            // Restarts the queue so the new box is index 0. Boxes already passed to TextManager
            // are not removed from it here.
            nCurrentIndex = 0;
            NarrationTextList.Clear();

            TextManager.AddText(Box);
            NarrationTextList.Add(Box);
            Box.Display();
            return Box.Timer;
        }

        public RallaNo.Timer AppendNarrationText(string text, float SecondsToDisplay)
        {
            int nYPos = (int)(Engine.Get().ScreenHeight * 0.19f);

            TextBox Box = new TextBox(text, TutorialManager.NarrationFont, Color.White, SecondsToDisplay, new Rectangle(100, (int)Engine.Get().ScreenHeight - nYPos + 16, (int)Engine.Get().ScreenWidth - 200, nYPos - 32), new Rectangle(0, (int)Engine.Get().ScreenHeight - nYPos, (int)Engine.Get().ScreenWidth, nYPos), Color.Black);
            // Appended boxes are not displayed here; During displays each one in turn.
            NarrationTextList.Add(Box);
            TextManager.AddText(Box);
            return Box.Timer;
        }

        public virtual bool AllowPlayerControl()
        {
            return true;
        }

        public virtual bool AllowPhysics()
        {
            return true;
        }

        public virtual bool AllowAI()
        {
            return true;
        }

        public virtual bool AllowVisitorSpawn()
        {
            return true;
        }

        public override StateAction During(GameTime gameTime)
        {
            // Move onto next text when timer expired
            if (nCurrentIndex < NarrationTextList.Count - 1 && NarrationTextList[nCurrentIndex].Timer.Expired)
            {
                // Advances at most one box per frame and stops at the last box, which stays
                // current after its timer expires.
                nCurrentIndex++;
                NarrationTextList[nCurrentIndex].Display();
            }

            return base.During(gameTime);
        }

        public override void Draw(GameTime gametime, SpriteBatch batch, RallaNo.Stage stage)
        {
            base.Draw(gametime, batch, stage);
        }

    }

}
