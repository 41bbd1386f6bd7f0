/*
 * Runs one wave. Start reads the wave at PlayerStats.currentWave, spawns zombies and then archers
 * at the spawn points in turn, links each to the car and a new HUD text, scales their stats by
 * level, and then sets full health and time. Update counts the time down only while Playing. The
 * timer, OnMonsterDead and DamageCar all lead to Finish, which acts once per Playing stretch: it
 * saves and opens the game-over screen. Explosions go to the subscribers of onExplosionHitEvent.
 */
using UnityEngine;

/// <summary>
/// Runs one wave: spawns its monsters, counts the dead, keeps the car's health and the wave time,
/// and finishes the wave as Cleared, TimeIsUp or Destroyed.
/// </summary>
public class GameManager : SingleMonoBehaviour<GameManager>
{
	public GameObject zombiePrefab;
	public GameObject archerPrefab;
	public GameObject hudTextPrefab;
	public Transform hudRoot;
	public Material femaleZombieMaterial;
	public Material maleZombieMaterial;
	public Material fatZombieMaterial;
	/// <summary>
	/// Used in turn, one monster each.
	/// </summary>
	public Transform[] spawnPoints;
	public SawRotator sawRotator;

	/// <summary>
	/// The car has 1000 health; a mine hits radius 5 for 100 damage, a rocket radius 8 for 200, and
	/// a wave lasts 180 s.
	/// </summary>
	public float carMaxHealth = 1000;
	public float mineRadius = 5;
	public float mineDamage = 100;
	public float rocketRadius = 8;
	public float rocketDamage = 200;
	public float waveTimeLimit = 180;
	public float finishDelay = 1.5f;

	// Monster balance; each is multiplied by the monster's level.
	public int healthPerLevel = 100;
	/// <summary>
	/// At level 2 a monster has 200 health, deals 80 to 160 damage and gives 40 coins.
	/// </summary>
	public int minDamagePerLevel = 40;
	public int maxDamagePerLevel = 80;
	public int rewardCoinsPerLevel = 20;

	public int mageMinDamage = 40;
	public int mageMaxDamage = 80;

	/// <summary>
	/// Percent applied to the damage the car deals.
	/// </summary>
	[HideInInspector] public int carDamage = 100;
	/// <summary>
	/// Update and DamageCar do nothing until something outside this class sets Playing.
	/// </summary>
	[HideInInspector] public GameState gameState = GameState.Ready;
	[HideInInspector] public FinishState finishState;
	[HideInInspector] public float carHealth;
	[HideInInspector] public float waveTime;

	[HideInInspector] public bool hasMine;
	[HideInInspector] public bool hasRocket;
	[HideInInspector] public bool hasRepairKit;
	[HideInInspector] public bool hasContinue = true;

	[HideInInspector] public int totalFemaleZombieCount, deadFemaleZombieCount, femaleZombieLevel;
	[HideInInspector] public int totalMaleZombieCount, deadMaleZombieCount, maleZombieLevel;
	[HideInInspector] public int totalFatZombieCount, deadFatZombieCount, fatZombieLevel;
	[HideInInspector] public int totalSpiderCount, deadSpiderCount, spiderLevel;
	[HideInInspector] public int totalArcherCount, deadArcherCount, archerLevel;
	[HideInInspector] public int totalWarriorCount, deadWarriorCount, warriorLevel;
	[HideInInspector] public int totalMageCount, deadMageCount, mageLevel;

	/// <summary>
	/// Position, radius and damage of an explosion.
	/// </summary>
	public event System.Action<Vector3, float, float> onExplosionHitEvent;

	/// <summary>
	/// Counts every monster spawned, across all types, so the spawn points are used in one shared
	/// rotation.
	/// </summary>
	private int spawnIndex;

	void Start()
	{
		// currentWave must be a valid index into MainManager's waves.
		Wave wave = MainManager.Instance.waves[PlayerStats.currentWave];

		femaleZombieLevel = wave.femaleZombieLevel;
		maleZombieLevel = wave.maleZombieLevel;
		fatZombieLevel = wave.fatZombieLevel;
		spiderLevel = wave.spiderLevel;
		archerLevel = wave.archerLevel;
		warriorLevel = wave.warriorLevel;
		mageLevel = wave.mageLevel;

		// Spider, warrior and mage have no mover: none are spawned and their totals stay 0.
		totalFemaleZombieCount = SpawnZombies(wave.femaleZombieCount, MonsterType.FemaleZombie, femaleZombieMaterial, femaleZombieLevel);
		totalMaleZombieCount = SpawnZombies(wave.maleZombieCount, MonsterType.MaleZombie, maleZombieMaterial, maleZombieLevel);
		totalFatZombieCount = SpawnZombies(wave.fatZombieCount, MonsterType.FatZombie, fatZombieMaterial, fatZombieLevel);

		for (int i = 0; i < wave.archerCount; i++)
		{
			ArcherMover archer = SpawnMonster(archerPrefab).GetComponent<ArcherMover>();
			CarHandler car = CarHandler.Instance;
			archer.SetCarProperties(car.carController, car.carTrans, car.carFrontLeftCorner, car.carFrontRightCorner, car.carBackLeftCorner, car.carBackRightCorner);
			archer.SetHUDText(CreateHUDText(archer.hudParent));
			archer.SetMaxHealth(healthPerLevel * archerLevel);
			archer.SetMinDamage(minDamagePerLevel * archerLevel);
			archer.SetMaxDamage(maxDamagePerLevel * archerLevel);
			archer.SetRewardCoins(rewardCoinsPerLevel * archerLevel);
		}
		totalArcherCount = wave.archerCount;

		// Health and time are set after all monsters have spawned.
		carHealth = carMaxHealth;
		waveTime = waveTimeLimit;
	}

	int SpawnZombies(int count, MonsterType type, Material mat, int level)
	{
		for (int i = 0; i < count; i++)
		{
			ZombieMover zombie = SpawnMonster(zombiePrefab).GetComponent<ZombieMover>();
			CarHandler car = CarHandler.Instance;
			zombie.SetZombieType(type, mat);
			zombie.SetCarProperties(car.carController, car.carTrans, car.carFrontLeftCorner, car.carFrontRightCorner, car.carBackLeftCorner, car.carBackRightCorner);
			zombie.SetHUDText(CreateHUDText(zombie.hudParent));
			zombie.SetMaxHealth(healthPerLevel * level);
			zombie.SetMinDamage(minDamagePerLevel * level);
			zombie.SetMaxDamage(maxDamagePerLevel * level);
			zombie.SetRewardCoins(rewardCoinsPerLevel * level);
		}
		return count;
	}

	GameObject SpawnMonster(GameObject prefab)
	{
		// With 5 points the sixth monster goes back to point 0; an empty array makes the modulo
		// throw.
		Transform point = spawnPoints[spawnIndex % spawnPoints.Length];
		spawnIndex++;
		return Instantiate(prefab, point.position, point.rotation);
	}

	HUDText CreateHUDText(Transform target)
	{
		// Each HUD text sits under hudRoot and follows the monster's hudParent.
		HUDText hud = Instantiate(hudTextPrefab).GetComponent<HUDText>();
		hud.transform.parent = hudRoot;
		hud.followTargetScript.target = target;
		return hud;
	}

	void Update()
	{
		if (gameState != GameState.Playing)
			return;

		// The time is clamped at 0, so the frame it runs out finishes the wave as TimeIsUp.
		waveTime = Mathf.Max(0f, waveTime - Time.deltaTime);

		if (waveTime <= 0)
			Finish(FinishState.TimeIsUp);
	}

	public void OnMonsterDead(MonsterType type)
	{
		switch (type)
		{
			case MonsterType.FemaleZombie: deadFemaleZombieCount++; break;
			case MonsterType.MaleZombie: deadMaleZombieCount++; break;
			case MonsterType.FatZombie: deadFatZombieCount++; break;
			case MonsterType.Spider: deadSpiderCount++; break;
			case MonsterType.Archer: deadArcherCount++; break;
			case MonsterType.Warrior: deadWarriorCount++; break;
			case MonsterType.Mage: deadMageCount++; break;
		}

		// For the first of TwoWaves the total is 5, so the fifth death clears the wave; deaths
		// after the wave finishes are still counted, but Finish ignores them.
		int total = totalFemaleZombieCount + totalMaleZombieCount + totalFatZombieCount + totalSpiderCount + totalArcherCount + totalWarriorCount + totalMageCount;
		int dead = deadFemaleZombieCount + deadMaleZombieCount + deadFatZombieCount + deadSpiderCount + deadArcherCount + deadWarriorCount + deadMageCount;

		if (dead >= total)
			Finish(FinishState.Cleared);
	}

	public void DamageCar(int damage)
	{
		if (gameState != GameState.Playing)
			return;

		// At 50 health a hit of 80 clamps to 0 and destroys the car; damage outside Playing is
		// ignored.
		carHealth = Mathf.Max(0f, carHealth - damage);

		if (carHealth <= 0)
			Finish(FinishState.Destroyed);
	}

	public void StartMineExplosion(Vector3 pos)
	{
		// With no subscribers the explosion does nothing.
		if (onExplosionHitEvent != null)
			onExplosionHitEvent(pos, mineRadius, mineDamage);
	}

	public void StartRocketExplosion(Vector3 pos)
	{
		if (onExplosionHitEvent != null)
			onExplosionHitEvent(pos, rocketRadius, rocketDamage);
	}

	/// <summary>
	/// The saw turns round the car from now on.
	/// </summary>
	public void ActivateSaw()
	{
		sawRotator.targetTrans = CarHandler.Instance.carTrans;
		sawRotator.gameObject.SetActive(true);
	}

	public void RepairHalf()
	{
		// Adds half the maximum, capped at the maximum: 700 + 500 gives 1000, not 1200.
		carHealth = Mathf.Min(carMaxHealth, carHealth + carMaxHealth / 2);
	}

	/// <summary>
	/// Used by a continue: full health, and a wave whose time ran out gets its time back.
	/// </summary>
	public void RepairFull()
	{
		carHealth = carMaxHealth;

		if (waveTime <= 0)
			waveTime = waveTimeLimit;
	}

	void Finish(FinishState state)
	{
		// Only the first of time up, cleared or destroyed takes effect; later calls return here.
		if (gameState != GameState.Playing)
			return;

		gameState = GameState.Finished;
		finishState = state;

		// The wave is advanced before saving, so the save already points at the next wave.
		if (state == FinishState.Cleared)
			PlayerStats.currentWave++;

		SaveManager.SavePlayerStats();
		SaveManager.SaveAllGameData();

		IngameMenuManager.Instance.ShowGameOverScreen(finishDelay);
	}
}
