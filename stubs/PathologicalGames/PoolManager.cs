// Stand-in for the PoolManager asset (PathologicalGames): named pools that reuse despawned copies of a prefab before making new ones.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }

    public class SpawnPoolsDict
    {
        readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        // A pool that the scene does not hold is made on first use, on an object of its name.
        public SpawnPool this[string poolName]
        {
            // PoolManager's own indexer throws KeyNotFoundException for a pool name it does not
            // hold, whereas this stub makes a new pool instead.
            get
            {
                if (pools.TryGetValue(poolName, out var pool) && pool != null) return pool;
                pool = new GameObject(poolName).AddComponent<SpawnPool>();
                pool.poolName = poolName;
                pools[poolName] = pool;
                return pool;
            }
        }

        internal void Add(SpawnPool pool) => pools[pool.poolName] = pool;

        internal void Remove(SpawnPool pool)
        {
            if (pools.TryGetValue(pool.poolName, out var p) && ReferenceEquals(p, pool)) pools.Remove(pool.poolName);
        }
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        readonly HashSet<Transform> spawned = new HashSet<Transform>();
        readonly Dictionary<GameObject, List<Transform>> idle = new Dictionary<GameObject, List<Transform>>();
        readonly Dictionary<Transform, GameObject> prefabOf = new Dictionary<Transform, GameObject>();

        void Awake()
        {
            // PoolManager also strips "(Clone)" from the object's name when it derives the pool
            // name, but this stub removes only "Pool".
            if (string.IsNullOrEmpty(poolName)) poolName = gameObject.name.Replace("Pool", "");
            PoolManager.Pools.Add(this);
        }

        void OnDestroy() => PoolManager.Pools.Remove(this);

        public Transform Spawn(GameObject prefab)
        {
            Transform instance = null;
            if (idle.TryGetValue(prefab, out var free))
            {
                free.RemoveAll(t => t == null);
                if (free.Count > 0)
                {
                    instance = free[free.Count - 1];
                    free.RemoveAt(free.Count - 1);
                    instance.SetParent(transform);
                }
            }
            if (instance == null)
            {
                instance = Instantiate(prefab, transform).transform;
                prefabOf[instance] = prefab;
            }
            spawned.Add(instance);
            instance.gameObject.SetActive(true);
            return instance;
        }

        public void Despawn(Transform instance)
        {
            if (!spawned.Remove(instance))
            {
                Debug.LogWarning("SpawnPool " + poolName + ": " + instance.name + " was not spawned by this pool");
                return;
            }
            instance.gameObject.SetActive(false);
            var prefab = prefabOf[instance];
            if (!idle.TryGetValue(prefab, out var free)) idle[prefab] = free = new List<Transform>();
            free.Add(instance);
        }

        public bool IsSpawned(Transform instance) => spawned.Contains(instance);
    }
}
