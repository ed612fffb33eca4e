/*
 * Creates the player from the prefab at this object's position and rotation, registers its
 * transform, then detaches it from this spawner.
 */
using UnityEngine;

public class PlayerSpawner : MonoBehaviour
{
    public GameObject PlayerPrefab;

    private bool playerSpawned;

    void Awake()
    {
        playerSpawned = true;
        GameObject player = Instantiate(PlayerPrefab, transform.position, transform.rotation, transform);
        EventManager.RegisterPlayer(player.transform);
        // Unparenting happens after registration, so the player is positioned by the spawner but
        // not moved with it.
        player.transform.SetParent(null);
    }
}
