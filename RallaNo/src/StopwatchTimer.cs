using System;
using Microsoft.Xna.Framework;

namespace RallaNo
{
    /// <summary>
    /// Waits SecondsTillStart after Start(), then runs for SecondsToRun (game clock), blending values over the run.
    /// </summary>
    public class StopwatchTimer
    {
        TimeSpan StartTime;
        float fSecondsTillStart = 0;
        float fSecondsToRun = 0;
        bool bStarted = false;

        public void SetSecondsTillStart(float fSeconds)
        {
            fSecondsTillStart = fSeconds;
        }

        public void SetSecondsToRun(float fSeconds)
        {
            fSecondsToRun = fSeconds;
        }

        public void Start()
        {
            StartTime = TimerManager.Time;
            bStarted = true;
        }

        public void Reset()
        {
            bStarted = false;
        }

        public bool Started
        {
            get { return bStarted; }
        }

        public bool Expired
        {
            get { return Step() >= 1f; }
        }

        /// <summary>
        /// 0 before the run (or when idle), a smooth step during it, 1 once it is over.
        /// </summary>
        float Step()
        {
            if (!bStarted)
                return 0f;
            float fRun = (float)(TimerManager.Time - StartTime).TotalSeconds - fSecondsTillStart;
            if (fRun < 0f)
                return 0f;
            if (fRun >= fSecondsToRun)
                return 1f;
            float f = fRun / fSecondsToRun;
            return f * f * (3f - 2f * f);
        }

        public float FloatSmoothStep(float from, float to)
        {
            float f = Step();
            return f >= 1f ? to : from + (to - from) * f;
        }

        public Vector2 Vector2SmoothStep(Vector2 from, Vector2 to)
        {
            float f = Step();
            return f >= 1f ? to : from + (to - from) * f;
        }
    }
}
