/*
 * Static relay that raises OnUnlockedOilRigMission for its subscribers, if any.
 */
using System;

public static class GUIEvents
{
    public static event Action OnUnlockedOilRigMission;

    public static void UnlockedOilRigMission()
    {
        if (OnUnlockedOilRigMission != null)
            OnUnlockedOilRigMission();
    }
}
