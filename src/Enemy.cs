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

    protected override void Start()
    {
        base.Start();

        EventManager.RegisterEnemy(transform);

        SpawnShip(ShipType.ToString());
    }

    public void SetNavAgentPriority(int priority)
    {
        Navigator.avoidancePriority = priority;
    }
}
