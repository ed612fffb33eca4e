/*
 * Shows and hides groups of scene objects as waves end. While enabled it listens to four
 * EventManager events: a cleared or failed wave turns on the matching list, and the matching
 * animation-finished event turns off another list. The two public methods pass an animation finish
 * on to EventManager, and this handler also listens to that manager's animation-finished events.
 * Subscriptions live only between OnEnable and OnDisable, so a disabled handler ignores every wave
 * event.
 */
using UnityEngine;

public class EndlessEventsHandler : MonoBehaviour
{
    public GameObject[] EnableOnWaveEnd;
    public GameObject[] EnableOnWaveFailed;
    public GameObject[] DisableOnWaveClearAnimationFinished;
    public GameObject[] DisableOnWaveFailedAnimationFinished;

    private void OnEnable()
    {
        EventManager.OnWaveClear += EventManager_OnWaveEnd;
        EventManager.OnWaveFailed += EventManager_OnWaveFailed;
        EventManager.OnWaveClearAnimationFinished += EventManager_OnWaveClearAnimationFinished;
        EventManager.OnWaveFailAnimationFinished += EventManager_OnWaveFailAnimationFinished;
    }

    /// <summary>
    /// Each handler added in OnEnable must be removed here, or the static events would keep calling
    /// a disabled or destroyed component.
    /// </summary>
    private void OnDisable()
    {
        EventManager.OnWaveClear -= EventManager_OnWaveEnd;
        EventManager.OnWaveFailed -= EventManager_OnWaveFailed;
        EventManager.OnWaveClearAnimationFinished -= EventManager_OnWaveClearAnimationFinished;
        EventManager.OnWaveFailAnimationFinished -= EventManager_OnWaveFailAnimationFinished;
    }

    public void WaveClearedAnimationFinished()
    {
        EventManager.WaveClearAnimationFinished();
    }

    public void WaveFailedAnimationFinished()
    {
        EventManager.WaveFailAnimationFinished();
    }

    private void EventManager_OnWaveFailAnimationFinished()
    {
        DisableCollection(DisableOnWaveFailedAnimationFinished);
    }

    private void EventManager_OnWaveClearAnimationFinished()
    {
        DisableCollection(DisableOnWaveClearAnimationFinished);
    }

    private void EventManager_OnWaveFailed(int item)
    {
        EnableCollection(EnableOnWaveFailed);
    }

    /// <summary>
    /// The wave number passed in is ignored; every clear enables the same list.
    /// </summary>
    private void EventManager_OnWaveEnd(int item)
    {
        EnableCollection(EnableOnWaveEnd);
    }

    /// <summary>
    /// An empty array does nothing; a null array or an unassigned entry throws and stops the rest
    /// of the loop.
    /// </summary>
    private void EnableCollection(GameObject[] collection)
    {
        for (int i = 0; i < collection.Length; i += 1)
        {
            collection[i].SetActive(true);
        }
    }

    private void DisableCollection(GameObject[] collection)
    {
        for (int i = 0; i < collection.Length; i += 1)
        {
            collection[i].SetActive(false);
        }
    }
}
