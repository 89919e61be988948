using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using RallaNo;
using RallaNo.Graphics;
using Xclna.Xna.Animation;
using Carrion;

namespace Carrion
{
    /// <summary>
    /// Basic general-purpose fade out effect
    /// </summary>
    public class FadeOut
    {
        static StopwatchTimer Timer = new StopwatchTimer();
        
        static float CurrentA = 0.0f;
        static float StartA = 0.0f;
        static float EndA = 0.0f;

        
        /// <summary>
        /// Alpha property
        /// </summary>
        public static float Alpha
        {
            get
            {
                return CurrentA;
            }
        }        

        /// <summary>
        /// Sets duration of fade
        /// </summary>
        /// <param name="fTimeSeconds">Time in seconds to fade for</param>
        public static void SetFadeDuration(float fTimeSeconds)
        {
            Timer.SetSecondsToRun(fTimeSeconds);
        }

        /// <summary>
        /// Sets fade start delay
        /// </summary>
        /// <param name="fTimeSeconds">Time in seconds to wait before fading</param>
        public static void SetFadeDelay(float fTimeSeconds)
        {
            Timer.SetSecondsTillStart(fTimeSeconds);
        }
        
        /// <summary>
        /// Initiates fade to alpha value
        /// </summary>
        /// <param name="TargetA">Alpha value to fade to</param>
        public static void  FadeTo(float TargetA)
        {
            StartA = CurrentA;
            EndA = TargetA;
            Timer.Start();
        }

        /// <summary>
        /// Resets the timer
        /// </summary>
        public static void Reset()
        {
            Timer.Reset();
        }

        /// <summary>
        /// Sets A
        /// </summary>
        public static void SetA(float A)
        {
            CurrentA = A;
            StartA = A;
            EndA = A;
            Timer.Reset();
        }

        /// <summary>
        /// Draw function
        /// </summary>
        /// <param name="time">GAme time</param>
        /// <param name="batch">Sprite batch</param>
        public static void Draw(GameTime time, SpriteBatch batch)
        {
            Color FadeColour = Color.Black;

            CurrentA = Timer.FloatSmoothStep(StartA, EndA);
            if (CurrentA > 255.0f)
            {
                FadeColour = new Color(0, 0, 0, 255);
            }
            else
            {
                FadeColour = new Color(0, 0, 0, (byte)CurrentA);
            }

            batch.Draw(AssetManager.Get().GetTexture("blank"),
                new Rectangle(0, 0, (int)Engine.Get().ScreenWidth, (int)Engine.Get().ScreenHeight), FadeColour);
        }
    }
}
