/*
 * Exposes MissionEvents.SkipMission as a method a scene object can call.
 */
using UnityEngine;

public class MissionSkipper : MonoBehaviour
{
    public void SkipMission()
    {
        MissionEvents.SkipMission();
    }
}
