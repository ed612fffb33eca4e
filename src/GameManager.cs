/*
 * Connects registered allies and enemies to navigation priorities and a shared Behavior Designer
 * target list, and shows an effect where an enemy is killed. OnEnable subscribes the handlers and
 * OnDisable removes them again. Start sends the initial accelerometer reading through
 * EventManager.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using System.Collections.Generic;
using DG.Tweening;

public class GameManager : MonoBehaviour 
{
    public GameObject EnemyDestroyedEffect;
    private int allyCounter = 1;
    /// <summary>
    /// OnEnable overwrites this with 1, so the first enemy registered after enabling gets priority
    /// 1.
    /// </summary>
    private int priorityCounter = 11;

    private List<GameObject> enemyTargetsList = new List<GameObject>();


    void OnEnable()
    {
        EventManager.OnRegisterPlayer += EventManager_OnRegisterPlayer;
        EventManager.OnRegisterAlly += EventManager_OnRegisterAlly;
        EventManager.OnRegisterEnemy += EventManager_OnRegisterEnemy;
        EventManager.OnEnemyKilled += EventManager_OnEnemyKilled;


        // Resets enemy numbering on each enable, while allyCounter keeps counting up across
        // enables.
        priorityCounter = 1;
    }

    void OnDisable()
    {
        EventManager.OnRegisterPlayer -= EventManager_OnRegisterPlayer;
        EventManager.OnRegisterAlly -= EventManager_OnRegisterAlly;
        EventManager.OnRegisterEnemy -= EventManager_OnRegisterEnemy;
        EventManager.OnEnemyKilled -= EventManager_OnEnemyKilled;
    }

	// Use this for initialization
	void Start () 
    {
        EventManager.SetXAcceleration(Input.acceleration.x);
        EventManager.SetYAcceleration(Input.acceleration.y);
	}

    private void EventManager_OnRegisterPlayer(Transform item)
    {
        
    }

    /// <summary>
    /// Allies become targets, and each one gets the next ally priority, starting at 1.
    /// </summary>
    private void EventManager_OnRegisterAlly(Transform item)
    {
        AddEnemyTarget(item.gameObject);

        Enemy enemy = item.GetComponent<Enemy>();

        if (enemy != null)
            enemy.SetNavAgentPriority(allyCounter);

        allyCounter++;
    }

    private void AddEnemyTarget(GameObject item)
    {

        // Skips duplicates, but the global "Targets" variable is reassigned on every call.
        if (!enemyTargetsList.Contains(item))
            enemyTargetsList.Add(item);

        GlobalVariables.Instance.SetVariable("Targets", (SharedGameObjectList)enemyTargetsList);
    }

    private void EventManager_OnRegisterEnemy(Transform item)
    {
        Enemy enemy = item.GetComponent<Enemy>();

        if (enemy != null)
           enemy.SetNavAgentPriority(priorityCounter);

        priorityCounter++;
    }


    private void EventManager_OnEnemyKilled(Transform item)
    {
        // Relies on a spawn handler returning the effect object, which is then moved to the killed
        // ship's position.
        GameObject effect = EventManager.RequestSpawnProjectile(EnemyDestroyedEffect);
        effect.transform.position = item.transform.position;
    }
}
