/*
 * Holds defaults of five gems and a 24-hour maximum duration.
 */
using UnityEngine;

namespace WelbeVel.Hub
{
    public class GemMineTab
    {
        public int GemAmount = 5;
        public long MaxHours = 24;
    }
}
