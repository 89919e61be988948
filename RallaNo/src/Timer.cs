using System;

namespace RallaNo
{
    /// <summary>
    /// Expires a set number of seconds (of game clock) after Start(). Not expired until started; a timer
    /// given no duration never expires, and a duration set after Start() counts from that start.
    /// </summary>
    public class Timer
    {
        TimeSpan StartTime;
        float fSecondsToExpire = float.MaxValue;
        bool bStarted = false;

        public void SetSecondsToExpire(float fSeconds)
        {
            fSecondsToExpire = fSeconds;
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

        public bool Expired
        {
            get { return bStarted && (TimerManager.Time - StartTime).TotalSeconds >= fSecondsToExpire; }
        }

        public bool Running
        {
            get { return bStarted && !Expired; }
        }
    }
}
