/*
 * Passes EventManager's special-click and special-used events to inspector UnityEvents carrying
 * the SpecialType, listening only while enabled; an amount of zero or less passes nothing on.
 */
using UnityEngine;
using UnityEngine.Events;

public class PowerUpsEvent : MonoBehaviour
{
    public SpecialUnityEvent OnUse;
    public SpecialUnityEvent OnClick;

    private void OnEnable()
    {
        EventManager.OnSpecialClick += OnSpecialClicked;
        EventManager.OnSpecialUsed += OnSpecialUsed;
    }

    private void OnDisable()
    {
        EventManager.OnSpecialClick -= OnSpecialClicked;
        EventManager.OnSpecialUsed -= OnSpecialUsed;
    }

    private void OnSpecialUsed(SpecialType item, int amount)
    {
        if (amount > 0)
        {
            if (OnUse != null)
            {
                OnUse.Invoke(item);
            }
        }
    }

    private void OnSpecialClicked(SpecialType item, int amount)
    {
        if (amount > 0)
        {
            if (OnClick != null)
            {
                OnClick.Invoke(item);
            }
        }
    }

    /// <summary>
    /// A concrete serializable subclass lets the inspector show and store an event that carries a
    /// SpecialType.
    /// </summary>
    [System.Serializable]
    public class SpecialUnityEvent : UnityEvent<SpecialType>
    {
    }
}
