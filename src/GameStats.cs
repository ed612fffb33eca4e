/*
 * Accumulates session statistics from EventManager events: pickup totals by type, a destruction
 * score, and the damage the registered player has taken. Awake publishes itself as the single
 * Instance and subscribes four handlers, and OnDestroy removes the same four. DamageCost is
 * computed on each read from the player's Health and returns 0 until a player registers.
 */
using UnityEngine;

public class GameStats : MonoBehaviour {
    public float TotalPickedUpCash;
    public float TotalPickedUpGold;
    public int DamageCost {
        get {
            if (player == null) {
                return 0;
            }

            Health h = player.GetComponent<Health>();

            if (h != null) {
                // Damage taken so far, rounded: StartHealth 100 and CurrentHealth 62.6 give 37.
                return Mathf.RoundToInt(h.StartHealth - h.CurrentHealth);
            }

            return 0;
        }
    }
    public int UnitsDestroyed;
    [HideInInspector]
    public Player player;
    public static GameStats Instance;

    void Awake() {
        Instance = this;

        EventManager.OnPickup += OnPickup;
        EventManager.OnRegisterPlayer += RegisterPlayer;
        EventManager.OnEnemyKilled += OnEnemyKilledCounter;
        // Ally deaths go to the same handler, but only ships whose Data is EnemyShipData change
        // the score.
        EventManager.OnAllyKilled += OnEnemyKilledCounter;
    }

    private void RegisterPlayer(Transform trans) {
        player = trans.GetComponent<Player>();
    }

    void OnDestroy() {
        EventManager.OnPickup -= OnPickup;
        EventManager.OnEnemyKilled -= OnEnemyKilledCounter;
        EventManager.OnAllyKilled -= OnEnemyKilledCounter;
        EventManager.OnRegisterPlayer -= RegisterPlayer;
    }

    void OnEnemyKilledCounter(Transform trans) {
        var e = trans.GetComponent<CharacterShip>();
        if (e != null && e.Data is EnemyShipData) {
            var edata = (EnemyShipData) e.Data;
            if (edata != null) {
                // Adds the ship's DestructionReward, so the field sums reward values rather than
                // counting ships.
                UnitsDestroyed += edata.DestructionReward;
            }
        }
    }

    void OnPickup(PickupType pickupType, float value) {
        switch (pickupType) {
            case PickupType.Gold:
                TotalPickedUpGold += value;
                break;
            case PickupType.Cash:
                TotalPickedUpCash += value;
                break;
        }
    }
}
