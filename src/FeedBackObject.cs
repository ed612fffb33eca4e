/*
 * A pooled UI icon that flies along a bend to a target and then pays out currency. After init,
 * Update moves it each frame toward a control point that itself slides toward the target, which
 * traces an arc. On arrival it fires OnArrive, credits its amount to Account, drops the callbacks
 * added for this flight and hands itself back with Ready. Callbacks are kept twice, live and
 * saved, so removeCallbacks subtracts exactly what addCallbacks added.
 */
using System;
using UnityEngine;
using WelbeVel;
using WelbeVel.Pool.Impl;

public class FeedBackObject : PoolableItem
{
    private RectTransform rectTransform;

    private Vector3 _endPosition;
    private Vector3 _curvePosition;
    private Vector3 _curveMovePosition;
    private Vector3 _tempStartPosition;

    private bool _move;
    private FeedBackInfo.FeedBackType _currencyType;
    private int _speed;
    private UInt64 _amount;

    private System.Action OnDeploy;
    private System.Action<GameObject> OnTravel;
    private System.Action<FeedBackObject> OnArrive;

    /// <summary>
    /// Copies of the delegates added since the last arrival; removeCallbacks subtracts these from
    /// the live events.
    /// </summary>
    private System.Action _SaveOnDeploy;
    private System.Action<GameObject> _SaveOnTravel;
    private System.Action<FeedBackObject> _SaveOnArrive;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    private void Update()
    {
        if (_move)
        {
            // A curve weight of 100 turns speed 150 into 1.5 units per second of pull toward the
            // control point; see moveCurve.
            moveCurve(_speed, 100);

            Debug.DrawLine(transform.position, _endPosition, Color.green);

            // The check is 2D, so z is ignored. OnArrive runs before the currency is credited, and
            // Ready comes last.
            if (Vector2.Distance(rectTransform.position, _endPosition) < 0.1f)
            {
                if(OnArrive != null)
                {
                    OnArrive.Invoke(GetComponent<FeedBackObject>());
                }
                addCurrency();
                _move = false;
                removeCallbacks();
                Ready();
            }
            // Also runs on the arrival frame, but by then removeCallbacks has taken away this
            // flight's travel handlers.
            if(OnTravel != null)
            {
                OnTravel.Invoke(gameObject);
            }
        }
    }

    public void init(Vector3 posToMoveTo, FeedBackInfo.FeedBackType currencyType, int speed, UInt64 amount, int curveOffsetX, int curveOffsetY)
    {
        _move = true;
        _endPosition = posToMoveTo;
        _currencyType = currencyType;
        _speed = speed;
        _amount = amount;
        _tempStartPosition = transform.position;
        // Must come after the object is placed, because it reads the current rectTransform
        // position as the curve start.
        _curvePosition = calculateCurvePosition(rectTransform.position, posToMoveTo, curveOffsetX, curveOffsetY); //random
    }

    public void addCallbacks(System.Action deploy, System.Action<GameObject> travel, System.Action<FeedBackObject> arrive)
    {
        if(deploy != null)
        {
            OnDeploy += deploy;
            _SaveOnDeploy += deploy;
        }

        if(travel != null)
        {
            OnTravel += travel;
            _SaveOnTravel += travel;
        }

        if(arrive != null)
        {
            OnArrive += arrive;
            _SaveOnArrive += arrive;
        }
        // Fires as soon as handlers are added; FeedBackManager calls this before init, so deploy
        // handlers run before the object moves.
        if (OnDeploy != null)
        {
            OnDeploy.Invoke();
        }
    }

    private void removeCallbacks()
    {
        OnDeploy -= _SaveOnDeploy;
        OnTravel -= _SaveOnTravel;
        OnArrive -= _SaveOnArrive;

        _SaveOnDeploy = null;
        _SaveOnTravel = null;
        _SaveOnArrive = null;
    }

    private void addCurrency()
    {
        if(_currencyType == FeedBackInfo.FeedBackType.Cash)
        {
            // The amount is cast to int before it is added to the account.
            Account.Instance.SoftCurrency += (int)_amount;
        }
        else if (_currencyType == FeedBackInfo.FeedBackType.Gold)
        {
            Account.Instance.HardCurrency += (int)_amount;
        }
    }

     private Vector3 calculateCurvePosition(Vector3 start, Vector3 end,float xOffset, float yOffset, float randomOffset = 0.5f)
      {
         // Start y 0 and end y 10 give a middle of 5, so y falls between 4.5 and 5.5 minus
         // yOffset, and x is xOffset ± 0.5 from start.x. Otherwise yOffset is added, and x comes
         // from getRandomLeftCurve, which ignores xOffset.
         if (start.y < end.y)
         {
             float middle = start.y + ((end.y - start.y)) / 2;

             float y = UnityEngine.Random.Range(middle - randomOffset, middle + randomOffset) - yOffset;
             float x = UnityEngine.Random.Range(xOffset  - randomOffset, xOffset + randomOffset) + start.x;

             return new Vector3(x, y, 0);
         }
         else if (start.y >= end.y)
         {
             float middle = end.y + ((start.y - end.y)) / 2;

             float y = UnityEngine.Random.Range(middle - randomOffset, middle + randomOffset) + yOffset;
             float x = getRandomLeftCurve(randomOffset) + start.x;

             return new Vector3(x, y, 0);
         }
         else
         {
             return Vector3.zero;
         }
      }
    private void moveCurve(float speed, int curveWeight)
    {
        // Each frame the object moves slightly toward the control point, the control point moves
        // toward the end at full speed, and the object then moves up to full speed toward the new
        // control point.
        _curveMovePosition = Vector3.MoveTowards(rectTransform.position, _curvePosition, speed / curveWeight * Time.deltaTime);
        _curvePosition = Vector3.MoveTowards(_curvePosition, _endPosition, _speed * Time.deltaTime);
        rectTransform.position = Vector3.MoveTowards(_curveMovePosition, _curvePosition, _speed * Time.deltaTime);
    }

    private float getRandomLeftCurve(float randomOffset)
    {
        // Returns a value between 1.5 and 2.5 for the default 0.5; the right-hand version negates
        // it to between -2.5 and -1.5.
        return UnityEngine.Random.Range(2 - randomOffset, 2 + randomOffset);
    }

    private float getRandomRightCurve(float randomOffset)
    {
        return -getRandomLeftCurve(randomOffset);
    }
}
