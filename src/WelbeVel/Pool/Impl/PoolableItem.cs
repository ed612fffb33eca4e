using System;
using WelbeVel.Pool.Api;
using UnityEngine;

namespace WelbeVel.Pool.Impl
{
    /// <summary>
    /// A class that all poolable items inherit from, allows easy pooling of objects.
    /// </summary>
    public class PoolableItem : MonoBehaviour, IPoolableItem
    {
        /// <summary>
        /// Protected instance of the pool.
        /// </summary>
        protected IPool _pool;
        /// <summary>
        /// Protected state of the object, indicating if the item itself should be automatically handled by the pool class.
        /// </summary>
        protected bool _isAutomatic;
        /// <summary>
        /// Protected state of the object, inidicating if the item is really enabled.
        /// </summary>
        protected bool _isEnabled;
        /// <summary>
        /// Protected state of the object, indicating if the item is destroyed.
        /// </summary>
        protected bool _isAlive;

        public event Action OnReady;

        /// <summary>
        /// GameObject of this poolable item
        /// </summary>
        public GameObject GameObject
        {
            get
            {
                return gameObject;
            }
        }

        /// <summary>
        /// Transform of this poolable item
        /// </summary>
        public Transform Transform
        {
            get
            {
                return transform;
            }
        }

        /// <summary>
        /// Are we alive or destroyed, return the state.
        /// </summary>
        public bool IsAlive
        {
            get
            {
                return _isAlive;
            }
        }

        /// <summary>
        /// Pool associated with this poolable item
        /// </summary>
        public IPool Pool
        {
            get
            {
                return _pool;
            }
        }

        /// <summary>
        /// Read state, do we handle this item automatically?
        /// </summary>
        public bool IsAutomatic
        {
            get
            {
                return _isAutomatic;
            }
        }

        /// <summary>
        /// Read state, are we enabled or disabled?
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
        }

        /// <summary>
        /// Set the that determines if this item is automatically deqeued/enqeued
        /// </summary>
        /// <param name="state"></param>
        /// <param name="pool"></param>
        public virtual void SetAutomaticState(bool state, IPool pool)
        {
            _isAutomatic = state;
            _pool = pool;
        }

        /// <summary>
        /// Resets the object state.
        /// </summary>
        public virtual void ResetState()
        {
            // Clears the pool link, so automatic return stays off until the next SetAutomaticState
            // call; _isAutomatic itself is kept.
            _pool = null;
        }

        /// <summary>
        /// Enables ourself
        /// </summary>
        public virtual void Enable()
        {
            gameObject.SetActive(true);
            _isEnabled = true;
        }

        /// <summary>
        /// Disables ourself
        /// </summary>
        public virtual void Disable()
        {
            // _isEnabled is left as is here; only Ready sets it back to false.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// If we are enabled(think of it as active), let the pool know we are ready to be handled again
        /// </summary>
        public virtual void Ready()
        {
            // Marks the item free before pushing it back, so the state is already right when Push
            // resets and disables it.
            _isEnabled = false;

            // Returns itself only when popped in automatic mode; otherwise the owner has to push
            // it back by hand.
            if (_isAutomatic && _pool != null)
            {
                _pool.Push(this);
            }

            // Listeners are called after the item is back in the pool, so at that point the object
            // is already inactive.
            if (OnReady != null)
            {
                OnReady();
            }
        }
    }
}
