/*
 * Runs endless mode as a series of waves. Each wave turns a growing weight budget into a queue of
 * enemy entries, spawns from the front of the queue while fewer than five enemies are alive, and
 * refills a few seconds after each kill. When nothing is alive or queued, the wave is cleared, its
 * stats are added to the totals and EventManager is notified. The first player death in a run
 * opens the emergency repair menu; a later death fails the wave. Each outcome opens a menu once
 * its animation finishes.
 */
using UnityEngine;
using System.Collections.Generic;

public class EndlessManager : MonoBehaviour
{
	public static EndlessManager Instance;

	[System.Serializable]
	public class EndlessEnemy
	{
		public ShipType Type;
		public int StartLevel;
		/// <summary>
		/// Cost taken from the wave's budget each time this enemy is queued; it must be positive
		/// for StartWave's loop to end.
		/// </summary>
		public int Weight = 1;
	}

	#region Editor Configured

	[Header("Level Stats")]
	public float StartWeight;
	public float WeightIncreasePerLevel;
	public float ExponentialWeightIncrease;
	public int StatsIncreasePerLevel;

	[Header("Editor Testing")]
	public int TestWave;

	[Header("Resources")]
	public GameObject EnemyPrefab;

	[Header("Special Spawns")]
	[Tooltip("A boss will spawn after every X waves")]
	public int BossSpawnInterval;

	#endregion

	public List<EndlessEnemy> Enemies = new List<EndlessEnemy> ();
	public List<Transform> Spawns = new List<Transform> ();

	/// <summary>
	/// Enemies still to spawn in this wave, taken from index 0 onward.
	/// </summary>
	List<EndlessEnemy> timeline = new List<EndlessEnemy> ();
	List<Transform> usedSpawns = new List<Transform> ();

	float curWeight;
	float weightIncrease;

	int wave;
	public int CurrentWave { get { return wave; } }

	int enemyCounter;

	float statsModifier;

	Player player;

	int nextBossWave;

	/// <summary>
	/// Set on the first death and cleared only in Awake, so one repair is offered per run.
	/// </summary>
	bool usedRevive;

	#region Methods

	// Level Stats
	[System.Serializable]
	public class WaveStats
	{
		public int Kills;
		public int KillRewards;

		public int WaveRewardsSoft;
		public int WaveRewardsHard;

		public float ItemDropsSoft;
		public float ItemDropsHard;
	}

	WaveStats currentWaveStats;
	public WaveStats CurrentWaveStats { get { return currentWaveStats; } }
	WaveStats totalWaveStats;
	public WaveStats TotalWaveStats { get { return totalWaveStats; } }

	#endregion

	#region Unity Functions

	void OnEnable ()
	{
		Instance = this;

		EventManager.OnEnemyKilled += EventManager_OnEnemyKilled;
		EventManager.OnRegisterPlayer += EventManager_OnRegisterPlayer;

		EventManager.OnPlayerKilled += EventManager_OnPlayerKilled;
		EventManager.OnWaveClearAnimationFinished += EventManager_OnWaveClearAnimationFinished;
		EventManager.OnWaveFailAnimationFinished += EventManager_OnWaveFailAnimationFinished;

		EventManager.OnEmergencyRepairShip += EventManager_OnEmergencyRepairShip;
	}

	void OnDisable ()
	{
		EventManager.OnEnemyKilled -= EventManager_OnEnemyKilled;
		EventManager.OnRegisterPlayer -= EventManager_OnRegisterPlayer;

		EventManager.OnPlayerKilled -= EventManager_OnPlayerKilled;
		EventManager.OnWaveClearAnimationFinished -= EventManager_OnWaveClearAnimationFinished;
		EventManager.OnWaveFailAnimationFinished -= EventManager_OnWaveFailAnimationFinished;

		EventManager.OnEmergencyRepairShip -= EventManager_OnEmergencyRepairShip;
	}

	void Awake ()
	{
		curWeight = StartWeight;
		weightIncrease = WeightIncreasePerLevel;
		statsModifier = 1;

		// In the editor the run starts at TestWave and replays NextWave's growth that many times.
		// For example, StartWeight 10, an increase of 2 and an exponential step of 1 with TestWave
		// 3 give curWeight 12, 15, then 19.
		if (Application.isEditor) {
			wave = TestWave;

			for (int i = 0; i < wave; i++) {
				curWeight += weightIncrease;
				weightIncrease += ExponentialWeightIncrease;
				// 100 / StatsIncreasePerLevel is integer division, so the value must be nonzero. A
				// value of 10 adds 0.1 per level, while 30 gives 100 / 30 = 3 and adds about
				// 0.333.
				statsModifier += (1f / (100 / StatsIncreasePerLevel));
			}
		} else {
			wave = 1;
		}

		enemyCounter = 0;

		nextBossWave = BossSpawnInterval;

		usedRevive = false;

		totalWaveStats = new WaveStats ();
	}

	void Start ()
	{
		StartWave ();
	}

	#endregion

	// Event invoked when the Repair Ship menu button is pressed.
	void EventManager_OnEmergencyRepairShip ()
	{
		// Restarts the same wave without NextWave, so the wave number and budget stay the same.
		// StartWave replaces currentWaveStats, which drops the kills counted so far.
		EventManager.SpecialUsed (SpecialType.Repair, 1);

		LoadInScenes.Instance.ReloadAnimationScenes ();

		ResetPlayer ();
		ResetProjectiles ();
		ClearEnemies ();

		StartWave ();
	}

	void EventManager_OnWaveClearAnimationFinished ()
	{
		WelbeVel.UI.MenuManager.Instance.OpenMenu ("WaveComplete", false, true);
	}

	void EventManager_OnWaveFailAnimationFinished ()
	{
		WelbeVel.UI.MenuManager.Instance.OpenMenu ("EndofEndless", false, true);
	}

	void EventManager_OnPlayerKilled ()
	{
		if (!usedRevive) {
			WelbeVel.UI.MenuManager.Instance.OpenMenu ("EmergencyRepair", false, true);
			usedRevive = true;
		} else {
			WaveFailed ();
		}
	}

	void EventManager_OnEnemyKilled (Transform item)
	{
		enemyCounter = Mathf.Max (0, enemyCounter - 1);
		currentWaveStats.Kills++;
		// The wave ends only when nothing is alive or queued. Otherwise CancelInvoke keeps a
		// single pending refill, so each kill pushes the next spawn to 2.5–5 seconds later.
		if (enemyCounter <= 0 && timeline.Count == 0) {
			WaveFinished ();
		} else {
			CancelInvoke ("SpawnEnemies");
			Invoke ("SpawnEnemies", Random.Range (2.5f, 5f));
		}
	}

	void EventManager_OnRegisterPlayer (Transform item)
	{
		player = item.GetComponent<Player> ();
	}

	#region Wave Logic

	public void LoadNextWave ()
	{
		// Restores normal time scale, resets the player, projectiles and enemies, then grows the
		// budget before starting the new wave.
		Time.timeScale = 1;

		LoadInScenes.Instance.ReloadAnimationScenes ();

		ResetPlayer ();
		ResetProjectiles ();
		ClearEnemies ();

		NextWave ();
		StartWave ();
	}

	public void NextWave ()
	{
		curWeight += weightIncrease;
		weightIncrease += ExponentialWeightIncrease;
		statsModifier += (1f / (100 / StatsIncreasePerLevel));

		wave++;
	}

	void StartWave ()
	{
		currentWaveStats = new WaveStats ();

		timeline.Clear ();

		// Fills the budget greedily from the highest unlocked enemy downward, wrapping back to the
		// top until Enemies[0] costs more than what is left; any remainder is dropped. Example:
		// weights 1, 2, 5 with budget 4 skip 5, queue 2 and 1, then queue another 1 on the wrap,
		// leaving 0.
		int weight = (int)curWeight;
		int startIndex = GetHighestPossibleEnemy ();
		int enemyIndex = startIndex;

		while (weight > 0) {
			if (Enemies [enemyIndex].Weight <= weight) {
				timeline.Add (Enemies [enemyIndex]);
				weight -= Enemies [enemyIndex].Weight;
			}

			enemyIndex--;
			if (enemyIndex < 0) {
				if (Enemies [0].Weight > weight) {
					break;
				}

				enemyIndex = startIndex;
			}
		}

		// On boss waves, the enemy one past the highest unlocked is appended last if it exists.
		// The next boss wave advances either way.
		if (wave == nextBossWave) {
			nextBossWave += BossSpawnInterval;
			if (startIndex + 1 < Enemies.Count)
				timeline.Add (Enemies [startIndex + 1]);
		}

		SpawnEnemies ();

		EventManager.WaveStart (wave);
	}

	void SpawnEnemies ()
	{	
		while (enemyCounter < 5) {
			if (timeline.Count == 0)
				break;

			Transform spawnPoint = null;

			int tries = 0;
			while (spawnPoint == null) {
				int index = Random.Range (0, Spawns.Count);

				float sqrdist = (Spawns [index].position - player.transform.position).sqrMagnitude;
				// Prefers a spawn point between 1000 and about 2236 units from the player
				// (compared squared). After five rejections, the sixth pick is accepted
				// regardless. Requires a registered player and at least one spawn.
				if (tries > 4 || (sqrdist > 1000 * 1000 && sqrdist < 5000000)) {
					spawnPoint = Spawns [index];
				} else {
					tries++;
				}
			}

			GameObject go = Instantiate (EnemyPrefab, spawnPoint.position, spawnPoint.rotation);
			EndlessAI enemy = go.GetComponent<EndlessAI> ();
			// The third argument is true once the wave is at least five past the entry's
			// StartLevel.
			enemy.SetEnemy (timeline [0].Type, statsModifier, timeline [0].StartLevel + 5 <= wave);

			timeline.RemoveAt (0);
			enemyCounter++;
		}
	}

	void ClearEnemies ()
	{
		GameObject[] allEnemies = GameObject.FindGameObjectsWithTag ("Enemy");
		for (int i = 0; i < allEnemies.Length; i++) {
			Destroy (allEnemies [i]);
		}
		timeline.Clear ();
		enemyCounter = 0;
	}
	// Using to reset the player after wave clear or fail without loading the world again.
	public void ResetPlayer ()
	{
		// Moves the player to a PlayerSpawner found in the scene and zeroes steering and throttle
		// input.
		player.transform.position = Object.FindObjectOfType<PlayerSpawner> ().transform.position;
		player.ResetSpeed ();
		player.ResetFlag ();
		EventManager.UpdateSteeringInput (0);
		EventManager.UpdateThrottleInput (0);
	}

	void ResetProjectiles ()
	{
		Projectile[] projectiles = GameObject.FindObjectsOfType<Projectile> ();
		for (int i = 0; i < projectiles.Length; i++) {
			projectiles [i].DoSelfDestruct ();
		}
	}

	void WaveFinished ()
	{
		Debug.Log ("Finished!");

		FetchStats ();

		EventManager.WaveClear (wave);
	}

	void WaveFailed ()
	{
		Debug.Log ("Failed!");

		FetchStats ();

		EventManager.WaveFailed (wave);
	}

	void FetchStats ()
	{
		// The GameStats totals are cumulative, so subtracting the running total gives this wave's
		// share. For example, 12 units destroyed with 7 already counted gives 5, and the total
		// then becomes 12.
		currentWaveStats.KillRewards = GameStats.Instance.UnitsDestroyed - totalWaveStats.KillRewards;

		currentWaveStats.ItemDropsSoft = GameStats.Instance.TotalPickedUpCash - totalWaveStats.ItemDropsSoft;
		currentWaveStats.ItemDropsHard = GameStats.Instance.TotalPickedUpGold - totalWaveStats.ItemDropsHard;

		// Wave 3 gives 75 + 75 = 150 soft currency, plus 1 hard currency per wave.
		currentWaveStats.WaveRewardsSoft = 75 + (wave * 25);
		currentWaveStats.WaveRewardsHard = 1;

		totalWaveStats.Kills += currentWaveStats.Kills;
		totalWaveStats.KillRewards += currentWaveStats.KillRewards;

		totalWaveStats.WaveRewardsSoft += currentWaveStats.WaveRewardsSoft;
		totalWaveStats.WaveRewardsHard += currentWaveStats.WaveRewardsHard;

		totalWaveStats.ItemDropsSoft += currentWaveStats.ItemDropsSoft;
		totalWaveStats.ItemDropsHard += currentWaveStats.ItemDropsHard;
	}

	/// <summary>
	/// Returns the last index whose StartLevel is at or below the current wave, or 0 when none
	/// qualifies, so index 0 is used even before it unlocks.
	/// </summary>
	int GetHighestPossibleEnemy ()
	{
		for (int i = Enemies.Count - 1; i > -1; i--) {
			if (Enemies [i].StartLevel <= wave)
				return i;
		}
		return 0;
	}

	#endregion

	public void GetWeightValues (out float startWeight, out float weightIncreasePerLevel, out float exponentialWeightIncrease)
	{
		startWeight = StartWeight;
		weightIncreasePerLevel = WeightIncreasePerLevel;
		exponentialWeightIncrease = ExponentialWeightIncrease;
	}
}
