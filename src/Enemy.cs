using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// An AI ship (set up by SetAI): registered as an enemy and spawned as its ship type; its
/// navigator is moved by the behaviour tree.
/// </summary>
public class Enemy : CharacterShip
{
    public NavMeshAgent Navigator;
    public ShipType ShipType;

    // Multiplies the ship's health and gun damage: the mission's difficulty, or the endless wave's.
    protected float statsModifier = 1;

    protected override void Start()
    {
        base.Start();

        EventManager.RegisterEnemy(transform);

        float difficulty = EventManager.RequestDifficulty();
        if (difficulty > 0 && !(this is AllyShip))
        {
            statsModifier *= difficulty;
        }

        SpawnShip(ShipType.ToString());
    }

    protected override void InitializeShip(ShipObject obj)
    {
        base.InitializeShip(obj);

        Health health = GetComponent<Health>();
        health.StartHealth *= statsModifier;
        health.ResetHealth();
    }

    protected override void GetGunValues(SlotType slot, out float damage, out float fireRate, out float range)
    {
        base.GetGunValues(slot, out damage, out fireRate, out range);
        damage *= statsModifier;
    }

    public void SetNavAgentPriority(int priority)
    {
        Navigator.avoidancePriority = priority;
    }
}
