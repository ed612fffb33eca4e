/*
 * Spawns flying currency icons on a UI canvas. The static spawnFeedback picks the target
 * RectTransform and sprite for the info's type, then starts a coroutine on the single instance.
 * That coroutine pops pooled FeedBackObjects at random points around the start position, sends
 * each toward the target, waits between spawns, and finally credits any amount the cap left over.
 * The static _instance and _pool are set in Awake, so spawnFeedback needs a manager that has
 * already awoken; if several exist, the last one to awake is used.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.Pool.Impl;

[RequireComponent(typeof(ComponentPool))]
public class FeedBackManager : MonoBehaviour
{
    private static FeedBackManager _instance;
    private static ComponentPool _pool;

    [SerializeField] private Transform parent;

    [SerializeField] private GameObject feedbackObject;
    [SerializeField] private Sprite goldSprite;
    [SerializeField] private Sprite cashSprite;

    [SerializeField] private RectTransform goldPosition;
    [SerializeField] private RectTransform cashPosition;

    private void Awake()
    {
        _instance = this;
        _pool = GetComponent<ComponentPool>();
        // The prefab must carry a FeedBackObject component, because the pool is built from it.
        _pool.Instantiation(feedbackObject.GetComponent<FeedBackObject>(), 3, true, true, true);
    }

    public static void spawnFeedback(FeedBackInfo info)
    {
        if(info.Type == FeedBackInfo.FeedBackType.None)
        {
            return;
        }
        IEnumerator co = null;

        switch (info.Type)
        {
            case FeedBackInfo.FeedBackType.None:
                break;
            case FeedBackInfo.FeedBackType.Gold:
                co = _instance.spawnCurrencyFeedbackTimed(info, _instance.goldPosition, _instance.goldSprite);
                _instance.StartCoroutine(co);
                break;
            case FeedBackInfo.FeedBackType.Cash:
                co = _instance.spawnCurrencyFeedbackTimed(info, _instance.cashPosition, _instance.cashSprite);
                _instance.StartCoroutine(co);
                break;
        }
    }

    private IEnumerator spawnCurrencyFeedbackTimed(FeedBackInfo info, RectTransform endPosition, Sprite feedbackSprite)
    {
        // The target is read once, so objects spawned later still fly to where it stood when the
        // burst began.
        var destPosition = calculateUIPosition(endPosition);
        int amount = calculateSpawnAmount(info);
        ulong amountPer = calculateAmountPerFeedbackObject(info);

        for (int i = 0; i < amount; i++)
        {
            Vector3 start = randomizePosition(info.StartPosition, info.Spread);
            var feedbackobject = createCurrencyFeedbackObject(start, parent, feedbackSprite, info);

            // SetParent keeps the world position, which can leave a nonzero local z under the UI
            // parent; this forces it to 0 and keeps x and y.
            feedbackobject.GetComponent<RectTransform>().localPosition = new Vector3(feedbackobject.GetComponent<RectTransform>().localPosition.x, feedbackobject.GetComponent<RectTransform>().localPosition.y, 0);

            // Each object carries amountPer and credits it to the account when it arrives.
            feedbackobject.GetComponent<FeedBackObject>().init(destPosition, info.Type, info.Speed, amountPer, info.CurveOffsetX, info.CurveOffsetY);

            // WaitForSeconds resumes no sooner than a later frame, so with the default 0.005 s
            // objects appear about one per frame.
            yield return new WaitForSeconds(info.TimeBetweenDeploy);
        }

        // Runs once the last object is spawned, not when it arrives, so the remainder reaches the
        // account first.
        addLostCurrency(info);
    }

    private static int calculateSpawnAmount(FeedBackInfo info)
    {
        // Amount 10 with the limit on and LimitAmount 3 gives 3 objects; with the limit off it
        // gives 10.
        return info.LimitFeedback && (int)info.Amount > info.LimitAmount ? info.LimitAmount : (int)info.Amount;
    }

    private static ulong calculateAmountPerFeedbackObject(FeedBackInfo info)
    {
        // For 10 and a limit of 3: 10 / 3 = 3.33, floored to 3 per object; without the cap each
        // object is worth 1.
        return info.LimitFeedback && (int)info.Amount > info.LimitAmount ? (ulong)Mathf.Floor((float)info.Amount / info.LimitAmount) : 1;
    }

    private static void addLostCurrency(FeedBackInfo info)
    {
        if (info.LimitFeedback && (int)info.Amount > info.LimitAmount)
        {
            if(info.Type == FeedBackInfo.FeedBackType.Cash)
            {
                // 10 % 3 = 1, so three objects of 3 plus this 1 add up to the full 10.
                Account.Instance.SoftCurrency += (int)(info.Amount % (UInt64)info.LimitAmount);
            }
            else if (info.Type == FeedBackInfo.FeedBackType.Gold)
            {
                Account.Instance.HardCurrency += (int)(info.Amount % (UInt64)info.LimitAmount);
            }
        }
    }

    private static Vector3 calculateUIPosition(RectTransform rTransform)
    {
        return rTransform.position;
    }

    private static Vector3 randomizePosition(Vector3 position, float offset, bool doZ = false)
    {
        float x = UnityEngine.Random.Range(position.x - offset, position.x + offset);
        float y = UnityEngine.Random.Range(position.y - offset, position.y + offset);
        // Random.Range on floats includes both ends; z stays 0 unless doZ is set.
        float z = doZ ? UnityEngine.Random.Range(position.z - offset, position.z + offset) : 0;

        return new Vector3(x, y, z);
    }

    private static GameObject createBoosterFeedbackObject(Vector3 _position, Transform _parent, Sprite _sprite, FeedBackInfo _feedbackInfo)
    {
        GameObject go;
        go = (_pool.Pop(_position, Quaternion.identity, true) as FeedBackObject).gameObject;

        go.transform.SetParent(_parent);
        go.GetComponent<Image>().sprite = _sprite;
        go.transform.localScale = new Vector3(2, 2, 1);

        go.GetComponent<FeedBackObject>().addCallbacks(_feedbackInfo.OnDeploy, _feedbackInfo.OnTravel, _feedbackInfo.OnArrive);

        return go;
    }

    private static GameObject createCurrencyFeedbackObject(Vector3 _position, Transform _parent, Sprite _sprite, FeedBackInfo _feedbackInfo)
    {
        GameObject go;
        go = (_pool.Pop(_position, Quaternion.identity, true) as FeedBackObject).gameObject;

        go.transform.SetParent(_parent);
        go.GetComponent<Image>().sprite = _sprite;
        go.transform.localScale = new Vector3(1, 1, 1);

        // Hands the info's combined delegates to the object; addCallbacks fires OnDeploy at once,
        // so deploy handlers run once for each spawned object.
        go.GetComponent<FeedBackObject>().addCallbacks(_feedbackInfo.OnDeploy, _feedbackInfo.OnTravel, _feedbackInfo.OnArrive);

        return go;
    }
}
