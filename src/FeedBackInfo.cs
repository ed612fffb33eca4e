/*
 * Describes one burst of flying currency feedback, built by chaining setters that each change a
 * field and return the same instance. FeedBackManager reads the type, amount, start point, spread,
 * speed, deploy interval, optional cap and curve offsets, and passes the three callback delegates
 * to every object it spawns. Callbacks accumulate through +=, so one info can carry several
 * handlers per stage.
 */
using System;
using UnityEngine;

public class FeedBackInfo
{
   public enum FeedBackType
   {
        /// <summary>
        /// With None, FeedBackManager.spawnFeedback returns at once and nothing spawns.
        /// </summary>
        None,
        Cash,
        Gold,
   }

   private Vector3 startPosition = Vector3.zero;
   private FeedBackType type;
   private UInt64 amount;

   /// <summary>
   /// Default half-width of the random square around StartPosition: with 30, a start x of 100
   /// becomes a value between 70 and 130.
   /// </summary>
   private int spread = 30;
   private int speed = 150;
   /// <summary>
   /// Seconds the spawning coroutine waits between objects.
   /// </summary>
   private float timeBetweenDeploy = 0.005f;
   /// <summary>
   /// When true and Amount exceeds limitAmount, only limitAmount objects spawn, each worth Amount /
   /// limitAmount rounded down. The remainder is credited directly: 10 with a limit of 3 gives 3
   /// objects of 3 plus 1 credited.
   /// </summary>
   private bool limitFeedback;
   private int limitAmount;
   /// <summary>
   /// Sign applied to curveOffsetX; -1 (left) unless setCurveRight is called.
   /// </summary>
   private int curveDirection = -1;
   private int curveOffsetY;
   private int curveOffsetX = 200;

   private System.Action _OnDeploy;
   private System.Action<GameObject> _OnTravel;
   private System.Action<FeedBackObject> _OnArrive;

   public Vector3 StartPosition
   {
        get
        {
            return startPosition;
        }
   }

   public FeedBackType Type
   {
        get
        {
            return type;
        }
   }

   public UInt64 Amount
   {
        get
        {
            return amount;
        }
   }

   public int Spread
   {
        get
        {
            return spread;
        }
   }

   public int Speed
   {
        get
        {
            return speed;
        }
   }

   public bool LimitFeedback
   {
        get
        {
            return limitFeedback;
        }
   }

   public int LimitAmount
   {
        get
        {
            return limitAmount;
        }
   }

   public float TimeBetweenDeploy
   {
        get
        {
            return timeBetweenDeploy;
        }
   }

   public int CurveOffsetX
   {
       get
       {
           // Signed sideways bend: the defaults give 200 * -1 = -200, and after setCurveRight it
           // is 200.
           return (curveOffsetX * curveDirection);
       }
   }

   public int CurveOffsetY
   {
       get
       {
           return curveOffsetY;
       }
   }

   public FeedBackInfo setStartPosition(Vector3 _startPosition)
    {
        startPosition = _startPosition;
        return this;
    }

    public FeedBackInfo setType(FeedBackType _type)
    {
        type = _type;
        return this;
    }

   public FeedBackInfo setAmount(UInt64 _amount)
    {
        amount = _amount;
        return this;
    }

   public FeedBackInfo setSpread(int _spread)
    {
        spread = _spread;
        return this;
    }

   public FeedBackInfo setSpeed(int _speed)
    {
        speed = _speed;
        return this;
    }

   public FeedBackInfo setLimitFeedback(bool _limitFeedback)
    {
        limitFeedback = _limitFeedback;
        return this;
    }

   public FeedBackInfo setLimitAmount(int _limitAmount)
    {
        limitAmount = _limitAmount;
        return this;
    }

   public FeedBackInfo setTimeBetweenDeploy(float _timeBetweenDeploy)
    {
        timeBetweenDeploy = _timeBetweenDeploy;
        return this;
    }

    public FeedBackInfo setCurveLeft()
    {
        curveDirection = -1;
        return this;
    }

    public FeedBackInfo setCurveRight()
    {
        curveDirection = 1;
        return this;
    }

    public FeedBackInfo setCurveOffsetX(int _curveOffsetX)
    {
        curveOffsetX = _curveOffsetX;
        return this;
    }

    public FeedBackInfo setCurveOffsetY(int _curveOffsetY)
    {
        curveOffsetY = _curveOffsetY;
        return this;
    }

   public System.Action OnDeploy
   {
        get
        {
            return _OnDeploy;
        }
   }

   public System.Action<GameObject> OnTravel
   {
        get
        {
            return _OnTravel;
        }
   }

   public System.Action<FeedBackObject> OnArrive
   {
        get
        {
            return _OnArrive;
        }
   }

    public FeedBackInfo addOnDeployCallback(System.Action callback)
    {
        // Adds to the existing handlers rather than replacing them; nothing here removes one.
        _OnDeploy += callback;
        return this;
    }

    public FeedBackInfo addOnTravelCallback(System.Action<GameObject> callback)
    {
        _OnTravel += callback;
        return this;
    }

    public FeedBackInfo addOnArriveCallback(System.Action<FeedBackObject> callback)
    {
        _OnArrive += callback;
        return this;
    }
}
