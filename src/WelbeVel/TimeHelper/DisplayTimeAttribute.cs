/*
 * A property attribute with four readonly flags, set once by the constructor in days, hours,
 * minutes, seconds order and fixed after that.
 */
using UnityEngine;

namespace WelbeVel.TimeHelper
{
    // Which parts of a TimeInfo are shown.
    public class DisplayTimeAttribute : PropertyAttribute
    {
        public readonly bool Days;
        public readonly bool Hours;
        public readonly bool Minutes;
        public readonly bool Seconds;

        public DisplayTimeAttribute(bool days, bool hours, bool minutes, bool seconds)
        {
            Days = days;
            Hours = hours;
            Minutes = minutes;
            Seconds = seconds;
        }
    }
}
