/*
 * Serves EventManager spawn and recycle requests from two PathologicalGames pools, Projectiles and
 * Ships. OnEnable and OnDisable add and remove the four subscriptions as a pair. Start caches both
 * pools, but each handler looks its pool up again if a request arrives before Start has run.
 */
using UnityEngine;

public class SpawnManager : MonoBehaviour {

    private PathologicalGames.SpawnPool projectilePool;

    private PathologicalGames.SpawnPool ShipsPool;

    void OnEnable() {
        EventManager.OnRequestSpawnProjectile += EventManager_OnRequestSpawnProjectile;
        EventManager.OnDespawnProjectile += EventManager_OnDespawnProjectile;

        EventManager.OnRequestEnemy += EventManager_OnRequestEnemy;
        EventManager.OnShipRecycle += EventManager_OnShipRecycle;
    }

    void OnDisable() {
        EventManager.OnRequestSpawnProjectile -= EventManager_OnRequestSpawnProjectile;
        EventManager.OnDespawnProjectile -= EventManager_OnDespawnProjectile;

        EventManager.OnRequestEnemy -= EventManager_OnRequestEnemy;
        EventManager.OnShipRecycle -= EventManager_OnShipRecycle;
    }

    void Start() {
        projectilePool = PathologicalGames.PoolManager.Pools["Projectiles"];
        ShipsPool = PathologicalGames.PoolManager.Pools["Ships"];
    }

    GameObject EventManager_OnRequestEnemy(GameObject item) {
        if (ShipsPool == null)
            ShipsPool = PathologicalGames.PoolManager.Pools["Ships"];
        
        // Hands the spawned instance's GameObject back to the requester through the event's return
        // value.
        return ShipsPool.Spawn(item).gameObject;
    }

    void EventManager_OnShipRecycle(Transform item) {
        // A null transform is ignored, so nothing is reparented or despawned.
        if (item == null)
            return;
        
        if (ShipsPool == null)
            ShipsPool = PathologicalGames.PoolManager.Pools["Ships"];

        if (ShipsPool != null) {
            // Reparents the ship under this manager before handing it back to the pool.
            item.SetParent(transform);
            ShipsPool.Despawn(item);
        }
    }

    GameObject EventManager_OnRequestSpawnProjectile(GameObject item) {
        if (projectilePool == null)
            projectilePool = PathologicalGames.PoolManager.Pools["Projectiles"];

        return projectilePool.Spawn(item).gameObject;
    }

    void EventManager_OnDespawnProjectile(GameObject item) {
        if (projectilePool == null)
            projectilePool = PathologicalGames.PoolManager.Pools["Projectiles"];

        // Only despawns instances this pool tracks as spawned, and leaves other objects untouched.
        if (projectilePool != null && projectilePool.IsSpawned(item.transform))
            projectilePool.Despawn(item.transform);
    }
}
