/*
 * Component whose Update does nothing each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.UI;

namespace DestructionDerby.SpinTheWheel
{
    public class DailySpinTheWheelReward : MonoBehaviour
    {
        public void Update()
        {
		}
    }
}
