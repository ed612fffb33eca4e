/*
 * Keeps a queue of inactive clones of one prefab for reuse. Instantiation must run first: it fills
 * the queue, passing each new clone through Push so that it starts reset and inactive. Pop
 * dequeues and activates an item, and can optionally position it and mark it to push itself back.
 * Push resets, deactivates and requeues an item. Clean destroys only queued objects, so items
 * still handed out are not tracked.
 */
using System.Collections.Generic;
using UnityEngine;
using WelbeVel.Pool.Api;

namespace WelbeVel.Pool.Impl
{
    public class ComponentPool : PoolBase
    {
        public const int DefaultCapacity = 2;
        public const bool DefaultDebugState = true;
        public const bool DefaultUsePoolAsParent = true;

        /// <summary>
        /// Holds only items waiting to be handed out. It is null until the first Instantiation, and
        /// Count and AliveCount treat that as empty.
        /// </summary>
        private Queue<IPoolableItem> _queue;
        /// <summary>
        /// Starting size. It grows by one each time a resizable pool has to create an item on
        /// demand.
        /// </summary>
        private int _capacity;
        private bool _resizable;
        private bool _usePoolAsParent;

        private IPoolableItem _prefab;

        public override int Count
        {
            get
            {
                return _queue == null ? 0 : _queue.Count;
            }
        }

        /// <summary>
        /// Counts queued items that report IsAlive. Popped items are not in the queue, so they are
        /// never counted.
        /// </summary>
        public override int AliveCount
        {
            get
            {
                var count = 0;

                if (_queue != null)
                {
                    foreach (var item in _queue)
                    {
                        if (item.IsAlive)
                        {
                            count++;
                        }
                    }
                }
                
                return count;
            }
        }

        public override void Instantiation(IPoolableItem prefab, int capacity, bool resizable)
        {
            Instantiation(prefab, capacity, resizable, DefaultUsePoolAsParent, DefaultDebugState);
        }

        public override void Instantiation(IPoolableItem prefab, int capacity, bool resizable, bool debugState)
        {
            Instantiation(prefab, capacity, resizable, DefaultUsePoolAsParent, debugState);
        }

        public override void Instantiation(IPoolableItem prefab, int capacity, bool resizable, bool usePoolAsParent, bool debugState)
        {
            if (_queue != null)
            {
                Clean();
            }

            _prefab = prefab;
            _queue = new Queue<IPoolableItem>();
            _resizable = resizable;
            _capacity = capacity;
            _usePoolAsParent = usePoolAsParent;

            SetDebug(debugState);

            if (prefab == null)
            {
                DebugLog("Prefab can't be null, will be handled by instantiated a empty gameobject with a PoolableItem script on it");
            }

            // A non-positive capacity falls back to DefaultCapacity, so Instantiation(prefab, 0,
            // false) still creates 2 items.
            if (_capacity <= 0)
            {
                _capacity = DefaultCapacity;
                DebugLog("Capacity is lower or equal then 0, so it's set to the default value of " + _capacity);
            }

            for (var i = 0; i < _capacity; i++)
            {
                Push(ReturnNewItem());
            }
        }

        public override IPoolableItem Pop()
        {
            return Pop(false);
        }

        public override IPoolableItem Pop(bool handleAutomatic)
        {
            IPoolableItem returnItem = null;
            // A resizable pool grows only when it is empty. With capacity 2 and both items out, a
            // third Pop creates one clone and pushes it, and capacity becomes 3.
            if (_resizable && Count <= 0)
            {
                Push(ReturnNewItem());
                _capacity++;
            }
            
            if (Count > 0)
            {
                returnItem = _queue.Dequeue();

                // Marks the item automatic and ties it to this pool, so the item's Ready call
                // pushes it back here.
                if (handleAutomatic)
                {
                    returnItem.SetAutomaticState(true, this);
                }
                
                returnItem.Enable();
            }

            // If the queue is still empty, as in a non-resizable pool with every item out, a new
            // empty GameObject with a PoolableItem is returned. It is neither parented to the pool
            // nor queued.
            return returnItem != null ? returnItem : HandleNullPrefab();
        }

        public override IPoolableItem Pop(Vector3 position)
        {
            return Pop(position, false);
        }

        public override IPoolableItem Pop(Vector3 position, bool handleAutomatic)
        {
            var returnItem = Pop(handleAutomatic);
            returnItem.Transform.position = position;
            return returnItem;
        }

        public override IPoolableItem Pop(Vector3 position, Quaternion rotation)
        {
            return Pop(position, rotation, false);
        }

        public override IPoolableItem Pop(Vector3 position, Quaternion rotation, bool handleAutomatic)
        {
            var returnItem = Pop(handleAutomatic);
            returnItem.Transform.position = position;
            returnItem.Transform.rotation = rotation;
            return returnItem;
        }

        public override void Push(IPoolableItem item)
        {
            // For PoolableItem this clears the pool reference, so a later Ready does not push the
            // item again until another automatic Pop sets it.
            item.ResetState();
            item.Disable();
            _queue.Enqueue(item);
        }

        protected override IPoolableItem ReturnNewItem()
        {
            // Clones the prefab's GameObject and takes the IPoolableItem component from the clone.
            // With no prefab, an empty GameObject with a PoolableItem is used instead.
            var returnItem = _prefab == null ? HandleNullPrefab() : GameObject.Instantiate(_prefab.GameObject).GetComponent<IPoolableItem>();
          
            if (_usePoolAsParent)
            {
                returnItem.Transform.SetParent(transform);
            }

            return returnItem;
        }

        protected override void Clean()
        {
            foreach (var item in _queue)
            {
                Destroy(item.GameObject);
            }
            // Unity defers Destroy to the end of the frame, but the queue is cleared at once, so
            // Count drops to zero immediately.
            _queue.Clear();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
