using System;
using UnityEngine;
using WelbeVel.Pool.Api;

namespace WelbeVel.Pool.Impl
{
    /// <summary>
    /// Baseclass of a Object Pool, it keeps track of the poolables objects inheriting from the class Poolable Item
    /// </summary>
    public abstract class PoolBase : MonoBehaviour, IPool
    {
        /// <summary>
        /// Optional listeners; each one fires only from its matching protected trigger method, and
        /// only if it is not null.
        /// </summary>
        public OnInstantiatedEvent OnInstantiatedEvent;
        public OnCleanedEvent OnCleanedEvent;
        public OnPoppedEvent OnPoppedEvent;
        public OnPushedEvent OnPushedEvent;
        public OnDebugStateChangedEvent OnDebugStateChangedEvent;

        /// <summary>
        /// Get a count of all the items inside this pool
        /// </summary>
        public abstract int Count { get; }

        /// <summary>
        /// Get the amount of current alive object there are within the pool.
        /// </summary>
        public abstract int AliveCount { get; }

        /// <summary>
        /// State that indictates wether the pool is in debug mode.
        /// </summary>
        protected bool _isDebugging;

        /// <summary>
        /// Instantiate the pool itself.
        /// </summary>
        /// <param name="prefab">Which items can the pool return.</param>
        /// <param name="capacity">How many items should the pool create</param>
        /// <param name="resizable">Wether the pool will resize when it's to small</param>
        public abstract void Instantiation(IPoolableItem prefab, int capacity, bool resizable);

        /// <summary>
        /// Instantiate the pool itself.
        /// </summary>
        /// <param name="prefab">Which items can the pool return.</param>
        /// <param name="capacity">How many items should the pool create</param>
        /// <param name="resizable">Wether the pool will resize when it's to small</param>
        /// <param name="debugState">Debugging should be enabled or not</param>
        public abstract void Instantiation(IPoolableItem prefab, int capacity, bool resizable, bool debugState);

        /// <summary>
        /// Instantiate the pool itself.
        /// </summary>
        /// <param name="prefab">Which items can the pool return.</param>
        /// <param name="capacity">How many items should the pool create</param>
        /// <param name="resizable">Wether the pool will resize when it's to small</param>
        /// <param name="usePoolAsParent">When created, should the pool have a parent at all</param>
        /// <param name="debugState">Debugging should be enabled or not</param>
        public abstract void Instantiation(IPoolableItem prefab, int capacity, bool resizable, bool usePoolAsParent, bool debugState);

        /// <summary>
        /// Return a item from the pool, return null when nothing can be found
        /// </summary>
        /// <returns></returns>
        public abstract IPoolableItem Pop();

        /// <summary>
        /// Return a item from the pool and by setting the flag, determine if we are going to handle the item automatically
        /// </summary>
        /// <param name="handleAutomatic">Do we automatically hand the item</param>
        /// <returns></returns>
        public abstract IPoolableItem Pop(bool handleAutomatic);

        /// <summary>
        /// Return a item from the pool and by setting the flag, determine if we are going to handle the item automatically,
        /// and initialize the position in the same call on the item
        /// </summary>
        /// <param name="position">New position of the object, makes it easier for the developer to change item position after
        /// retrieving it from the pool.</param>
        /// <returns></returns>
        public virtual IPoolableItem Pop(Vector3 position)
        {
            return null;
        }

        /// <summary>
        /// Return a item from the pool and by setting the flag, determine if we are going to handle the item automatically,
        /// and initialize the position in the same call on the item
        /// </summary>
        /// <param name="position">New position of the object, makes it easier for the developer to change item position after
        /// retrieving it from the pool.</param>
        /// <param name="handleAutomatic">Do we automatically hand the item.</param>
        /// <returns></returns>
        public virtual IPoolableItem Pop(Vector3 position, bool handleAutomatic)
        {
            return null;
        }

        /// <summary>
        /// Return a item from the pool and by setting the flag, determine if we are going to handle the item automatically,
        /// and initialize the position in the same call on the item
        /// </summary>
        /// <param name="position">New position of the object, makes it easier for the developer to change item position after
        /// retrieving it from the pool.</param>
        /// <param name="rotation">New rotation of the object, makes it easier for the developer to change item position after
        /// retrieving it from the pool.</param>
        /// <returns></returns>
        public virtual IPoolableItem Pop(Vector3 position, Quaternion rotation)
        {
            return null;            
        }

        /// <summary>
        /// Return a item from the pool and by setting the flag, determine if we are going to handle the item automatically,
        /// and initialize the position in the same call on the item
        /// </summary>
        /// <param name="position">New position of the object, makes it easier for the developer to change item position after
        /// retrieving it from the pool.</param>
        /// <param name="rotation">New rotation of the object, makes it easier for the developer to change item position after
        /// retrieving it from the pool.</param>
        /// <param name="handleAutomatic">Do we automatically hand the item.</param>
        /// <returns></returns>
        public virtual IPoolableItem Pop(Vector3 position, Quaternion rotation, bool handleAutomatic)
        {
            return null;
        }

        /// <summary>
        /// Place a item back on the pool
        /// </summary>
        /// <param name="item"></param>
        public abstract void Push(IPoolableItem item);

        /// <summary>
        /// Returns a new instance of a item, either Instantiated from our prefab, or we create a new one on the runtime
        /// if the prefab is null.
        /// </summary>
        /// <returns></returns>
        protected abstract IPoolableItem ReturnNewItem();

        /// <summary>
        /// Removes all the items within the pool.
        /// </summary>
        protected abstract void Clean();

        /// <summary>
        /// Sets the debugging state, and if possible triggers a event if a listener is registered
        /// </summary>
        /// <param name="debugState"></param>
        public void SetDebug(bool debugState)
        {
            _isDebugging = debugState;
            // The event fires on every call, even when the state does not change.
            DebugStateChanged(_isDebugging);
        }

        /// <summary>
        /// If debug is enabled, we write a message in the log
        /// </summary>
        /// <param name="message">Text to write.</param>
        protected void DebugLog(string message)
        {
            if (_isDebugging)
            {
                // Formats the pool object name in green and the message in bold, using Unity
                // rich-text markup in the console.
                Debug.Log(string.Format("<color=green>{0}</color> - <b>{1}</b>", this, message));
            }
        }

        /// <summary>
        /// Return a empty gameobject with a poolableitem on it, for those cases were there is no prefab.
        /// </summary>
        /// <returns></returns>
        protected IPoolableItem HandleNullPrefab()
        {
            return new GameObject().AddComponent<PoolableItem>();
        }

        /// <summary>
        /// Handle destroying the pool.
        /// </summary>
        protected virtual void OnDestroy()
        {
            Clean();
        }

        /// <summary>
        /// Trigger a instatiated event if one is registered
        /// </summary>
        protected virtual void Instantiated()
        {
            if (OnInstantiatedEvent != null)
            {
                OnInstantiatedEvent();
            }
        }

        /// <summary>
        /// Trigger a cleaned event if one is registered
        /// </summary>
        protected virtual void Cleaned()
        {
            if (OnCleanedEvent != null)
            {
                OnCleanedEvent();
            }
        }

        /// <summary>
        /// Trigger a popped event if one is registered
        /// </summary>
        /// <param name="poolableItem">Reference to the popped item</param>
        protected virtual void Popped(IPoolableItem poolableItem)
        {
            if (OnPoppedEvent != null)
            {
                OnPoppedEvent(poolableItem);
            }
        }

        /// <summary>
        /// Trigger a pushed event if one is registered
        /// </summary>
        /// <param name="poolableItem">Reference to the pushed item</param>
        protected virtual void Pushed(IPoolableItem poolableItem)
        {
            if (OnPushedEvent != null)
            {
                OnPushedEvent(poolableItem);
            }
        }

        /// <summary>
        /// Trigger the debug state event if one is listened to.
        /// </summary>
        /// <param name="state"></param>
        protected virtual void DebugStateChanged(bool state)
        {
            if (OnDebugStateChangedEvent != null)
            {
                OnDebugStateChangedEvent(state);
            }
        }
    }
}
