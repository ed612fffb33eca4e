using System;
using UnityEngine;

/// <summary>
/// Plays a ship's death; subclasses call Complete when it is over, which runs the callback once.
/// </summary>
public class Death : MonoBehaviour
{
    private Action onComplete;

    public void DoDeath(Action onComplete)
    {
        this.onComplete = onComplete;
        DoDeath();
    }

    protected virtual void DoDeath()
    {
        Complete();
    }

    protected void Complete()
    {
        Action callback = onComplete;
        onComplete = null;

        if (callback != null)
        {
            callback();
        }
    }
}
