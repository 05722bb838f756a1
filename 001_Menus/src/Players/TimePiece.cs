/*
 * Per-round time budget of 240 units. SpendTime subtracts and floors at 0, so spending 50 with 30
 * left leaves 0. The int constructor takes its value as given.
 */
using System;

namespace Players
{
    [Serializable]
    public class TimePiece
    {
        #region Constants

        private const int MaxTime = 240;

        #endregion

        public int TimeLeft { get; private set; }

        public TimePiece()
        {
            ResetTime();
        }

        public TimePiece(int timeLeft)
        {
            TimeLeft = timeLeft;
        }

        public void ResetTime()
        {
            TimeLeft = MaxTime;
        }

        public void SpendTime(int time)
        {
            TimeLeft -= time;
            
            if (TimeLeft < 0)
                TimeLeft = 0;
        }
    }
}
