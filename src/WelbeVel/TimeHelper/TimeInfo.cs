/*
 * An editable duration turned into a TimeSpan; values past their unit carry over, so Minutes 90
 * gives 1:30:00.
 */
using System;

namespace WelbeVel.TimeHelper
{
    [Serializable]
    public class TimeInfo
    {
        public int Days;
        public int Hours;
        public int Minutes;
        public int Seconds;

        public TimeSpan GetTimeSpan()
        {
            return new TimeSpan(Days, Hours, Minutes, Seconds);
        }
    }
}
