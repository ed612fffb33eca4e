/*
 * A static event through which HourCheckResult values reach their listeners.
 */
using System;

namespace WelbeVel.TimeTools
{
    public static class TimeEvents
    {
        public static event Action<HourCheckResult> OnCheckResult;
    }
}
