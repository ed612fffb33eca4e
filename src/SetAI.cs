using UnityEngine;
using System.Collections.Generic; // needed for 'List' variable
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime.Tasks.Movement;

/// <summary>
/// set variables of the tree
/// </summary>
[ExecuteInEditMode]
public class SetAI : MonoBehaviour 
{
    /// <summary>
    ///  all the tyoes of naming the ai has, (changable for additinal conditions)
    /// </summary>
    public enum AItype
    {
        ally_convoy,
        enemy_ambush,
        enemy_Patrol,
        enemy_protector,
        enemy_Wanderer
    }
    /// <summary>
    /// You pick the type of ai you want this script to be, you also decide if its an ally or enemy here
    /// </summary>
    public AItype AI;
    /// <summary>
    /// pick the class type of ship
    /// </summary>
    public ShipType ship;
    /// <summary>
    /// variables for setting the ShipAi Task
    /// </summary>
    [System.Serializable]
    public class SetSpeedValues
    {
        public bool setSpeed;
        public float movementSpeed = 30, rotationSpeed = 120;
    }
    /// <summary>
    /// variables for setting the Convoy Task
    /// </summary>
    [System.Serializable]
    public class SetConvoy
    {
        public bool followPlayer = true;    
        [HideInInspector]
        public SharedGameObject target = new SharedGameObject();
        public GameObject wayPoint;
        public bool useTagsForAttack;
        public string costumTag;
        public GameObject costumAttackTarget;
 
    }
     /// <summary>
     /// variables for setting the Patrol Task
     /// </summary>
    [System.Serializable]
    public class SetPatrol
    {      
        [HideInInspector]
        public SharedGameObjectList convertedWayPoints = new SharedGameObjectList();
        public List<GameObject> wayPoints = new List<GameObject>();
    }
     /// <summary>
     /// variables for setting the Protector Task
     /// </summary>
    [System.Serializable]
    public class SetProtector
    {      
        [HideInInspector]
        public SharedGameObjectList convertedAgents = new SharedGameObjectList();
        public GameObject leader;
        public List<GameObject> otherAgents = new List<GameObject>();
    }
    /// <summary>
    /// toggle between either setting the external Task variables or placing up to 5 different behavoirs
    /// </summary>
    public bool setAiVariables = true;

    // all the other conditional variables for the 5 different behavoir tasks that the stanadard tree may have
    public SetSpeedValues speedValues;
    public SetConvoy convoyVariables;
    public SetPatrol patrolVariables;
    public SetProtector protectorVariables;

    /// <summary>
    /// Needs five entries in AItype order: convoy, ambush, patrol, protector, wanderer.
    /// </summary>
    public List<ExternalBehaviorTree> behaviortrees = new List<ExternalBehaviorTree>();


    [Header("Super hardcoded stuff that shouldn't be here")]
    public float ForceSetHealth = -1;

    private BehaviorDesigner.Runtime.BehaviorTree bt;// the behavior tree component
    private UnityEngine.AI.NavMeshAgent navAgent;// the navmesh component
    private Enemy newEnemy;// the script for enemy color,lists,chasevalue
    private AllyShip newAlly;// the script for ally amount ally chasevalue
    private float playerShipSize, aiShipSize;


    void OnEnable()
    {
        EventManager.OnRegisterShipSize += OnRegisterAI; 
    }
    void OnDisable()
    {
        EventManager.OnRegisterShipSize -= OnRegisterAI; 
    }
    // Setup
    void Awake()
    {
        if (Application.isPlaying)
        {

            // run the task on the entire class
            if (behaviortrees.Count < 1)
            {
                Debug.LogError("No behavoir tree's found!");
                return;
            }

            // Only runs in play mode; in the editor, Update just renames the object.
            bt = GetComponentInChildren<BehaviorDesigner.Runtime.BehaviorTree>();
            navAgent = GetComponentInChildren<UnityEngine.AI.NavMeshAgent>();
            SetShipPriority();
        }

    }

    void Update()
    {
        if (!Application.isPlaying)
            transform.name = ship.ToString() + " " + AI.ToString();
    }
    /// <summary>
    /// sets the priority low for ai's that are not spawned but active
    /// </summary>
    void SetShipPriority()
    {
        // 50 is the NavMeshAgent default priority. If this agent still has it, every
        // UnassignedShip gets its array index instead, so priorities stay distinct.
        if (navAgent.avoidancePriority == 50)
        {
            GameObject[] ships = GameObject.FindGameObjectsWithTag("UnassignedShip");

            for (int i = 0; i < ships.Length; i++)
            {
                ships[i].GetComponentInChildren<UnityEngine.AI.NavMeshAgent>().avoidancePriority = i;
            }
        }
        AssignBehavoir();
    }
    /// <summary>
    /// assign the behavoir tree to the unnassigend ships
    /// </summary>
    void AssignBehavoir()
    {
        transform.name = AI.ToString() + " " + ship.ToString();
        switch (AI)
        {
            //ally and enemy
            case AItype.ally_convoy:
                bt.ExternalBehavior = behaviortrees[0];
                LoadScripts(false);
                break;
            case AItype.enemy_ambush:
                bt.ExternalBehavior = behaviortrees[1];
                LoadScripts(true);
                break;
            case AItype.enemy_Patrol:
                bt.ExternalBehavior = behaviortrees[2];
                LoadScripts(true);
                break;
            case AItype.enemy_protector:
                bt.ExternalBehavior = behaviortrees[3];
                LoadScripts(true);
                break;
            case AItype.enemy_Wanderer:
                bt.ExternalBehavior = behaviortrees[4];
                LoadScripts(true);
                break;
            default:
                break;
        }

    }
    /// <summary>
    /// finding more scripts that might be missing/needed/added
    /// </summary>
    void LoadScripts(bool isEnemy)
    {
        // Health and ship components are added at runtime, so the prefab must not have them
        // already.
        Health health;

        if (isEnemy)
        {
            newEnemy = gameObject.AddComponent<Enemy>();
            health = gameObject.AddComponent<EnemyHealth>();

            SetVariables(true);
        }
        else
        {
            newAlly = gameObject.AddComponent<AllyShip>();

            health = gameObject.AddComponent<AllyHealth>();
            SetVariables(false);
        }
        if (ForceSetHealth > 0 && health != null)
        {
            health.StartHealth = ForceSetHealth;
            health.ResetHealth();
        }

        gameObject.AddComponent<IsShipVisibleListener>();
        gameObject.AddComponent<ShipDeath>();

    }
    /// <summary>
    /// set all the varaibles for the scripts/ bahavoir tree depending on their type
    /// </summary>
    void SetVariables(bool isEnemy)
    {
        #region Script Variables

        if (isEnemy)
        {
            newEnemy.Navigator = navAgent;
            newEnemy.ShipType = ship;
            // Default movement values; SetSpecificVariables can replace Speed and RotationSpeed
            // afterwards.
            newEnemy.Speed = 5;
            newEnemy.Acceleration = 0.3f;
            newEnemy.RotationSpeed = .3f;
        }
        else
        {
            newAlly.Navigator = navAgent;
            newAlly.ShipType = ship;
            newAlly.Speed = 5;
            newAlly.Acceleration = 0.3f;
            newAlly.RotationSpeed = .3f;
        }

        #endregion

        #region behavoir tree variables
        if (setAiVariables)
        { SetSpecificVariables(); }
        else
        {
            SetTag();
        }



        #endregion

    }

    void SetSpecificVariables()
    {
        #region all conditions

        if (speedValues.setSpeed)
        {
            if (AI == AItype.ally_convoy)
            {
                newAlly.Speed = speedValues.movementSpeed;
                newAlly.RotationSpeed = speedValues.rotationSpeed;
            }
            else
            {
                newEnemy.Speed = speedValues.movementSpeed;
                newEnemy.RotationSpeed = speedValues.rotationSpeed;
            }

            bt.SetVariableValue("Speed", speedValues.movementSpeed);
            bt.SetVariableValue("RotationSpeed", speedValues.rotationSpeed);
        }

        #endregion



        switch (AI)
        {
            case AItype.ally_convoy:
                if (convoyVariables.followPlayer)
                {
                    Follow followTask = bt.FindTask<Follow>();
                    // Points the Follow task at the global Player variable that
                    // Player.SetupPlayerForAI fills in.
                    followTask.target = (BehaviorDesigner.Runtime.GlobalVariables.Instance.GetVariable("Player") as SharedGameObject);
                }
                else
                {
                    convoyVariables.target.Value = convoyVariables.target.Value;
                    bt.SetVariableValue("WayPoint", convoyVariables.wayPoint);
                    }
                #region Alter to make more custom
                if (convoyVariables.useTagsForAttack)
                {
                    bt.SetVariableValue("useTags", convoyVariables.useTagsForAttack);
                    bt.SetVariableValue("TargetTag", convoyVariables.costumTag);
                }
                else
               { bt.SetVariableValue("Target", convoyVariables.costumAttackTarget); }
                #endregion
                break;
            case AItype.enemy_Patrol:
                // set waypoints over to their behavoir tree variables
                if (patrolVariables.wayPoints.Count > 0)
                {
                    for (int waypoint = 0; waypoint < patrolVariables.wayPoints.Count; waypoint++)
                    {
                        // Adding to the shared list each time means a second call would add the
                        // same waypoints twice.
                        patrolVariables.convertedWayPoints.Value.Add(patrolVariables.wayPoints[waypoint]);
                    }

                    bt.SetVariableValue("WayPoints", patrolVariables.convertedWayPoints.Value);
                }
                else
                {
                    bt.SetVariableValue("RandomPatrol", true);
                    Debug.Log("Patrol waypoints were empty on " + gameObject.name + ", random patrol started");
                }
                break;
            case AItype.enemy_protector:
                //since protector is a group a leader need to be decided(grabs the one assigned to this script)
                bt.SetVariableValue("Leader", protectorVariables.leader);
                if (protectorVariables.otherAgents.Count > 0)
                {
                    for (int agent = 0; agent < protectorVariables.otherAgents.Count; agent++)
                    {

                        GameObject agentBT = protectorVariables.otherAgents[agent].GetComponentInChildren<BehaviorDesigner.Runtime.BehaviorTree>().gameObject;
                        protectorVariables.convertedAgents.Value.Add(agentBT);
                    }
                }
                else 
                {
                    GameObject myBT = GetComponentInChildren<BehaviorDesigner.Runtime.BehaviorTree>().gameObject;
                    protectorVariables.convertedAgents.Value.Add(myBT);
                }
                bt.SetVariableValue("setAgents", protectorVariables.convertedAgents.Value);
                break;
            default:
                break;
        }
        SetTag();
    }

    /// <summary>
    /// set the tag of the ai (may be needed for other conditions)
    /// </summary>
    void SetTag()
    {
        if (AI == AItype.ally_convoy)
        { transform.tag = "Ally"; }
        else{transform.tag = "Enemy";}
    }
    /// <summary>
    /// give the agents the same recast settings as the AI, so they don't move closer or further than the player
    /// </summary>
    void OnRegisterAI(Transform tr, float size)
    {
        // Either this ship or the player can register first, so distances are only set once both
        // sizes are known.
        if (tr.root == transform)
            aiShipSize = size;
        else if (GameObject.FindWithTag("Player").transform.root == tr)
        {
            playerShipSize = size;
        }

        if (aiShipSize > 0 && playerShipSize > 0)
        {
            // Example: player 10 and AI 6 give 16. A convoy moves at 16 and stops at 22.4; an
            // enemy moves at 24 and stops at 22.4.
            float moveDistance = playerShipSize + aiShipSize;

            if (AI == AItype.ally_convoy)
            {
                bt.SetVariableValue("moveDistance", moveDistance);
                bt.SetVariableValue("stopDistance", moveDistance*1.4f); 
            }
            else
            {
                bt.SetVariableValue("moveDistance", moveDistance*1.5f); 
                bt.SetVariableValue("stopDistance", moveDistance*1.4f); 
            }
        }
      
    }
}
