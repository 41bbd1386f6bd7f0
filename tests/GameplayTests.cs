/*
 * Drives the game scene frame by frame and checks how monsters, weapons, repairs and wave finishes
 * play out. Each test first calls Play, which points saved data at a new temp file, seeds Unity's
 * random generator and loads the given waves until the game scene is active. The tests then start
 * the wave through the menu, move or hit monsters with Hit and GameScenes.Touch, and check car
 * health, HUD entries, death counts, sounds and finish state. The helpers Game, Menu, All, Monster
 * and Hud reach the scene's singletons and objects, so they only work after Play has loaded the
 * scene.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// The game joined as it plays: monsters, weapons, repairs and the finishes, frames run by the host.
public class GameplayTests
{
	/// <summary>
	/// These are expression-bodied properties, so each access reads the current singleton and a
	/// test always sees the instance of the scene its own Play loaded.
	/// </summary>
	static GameManager Game => GameManager.Instance;
	static IngameMenuManager Menu => IngameMenuManager.Instance;

	/// A game scene with the given waves, its objects started, the wave intro on screen.
	static void Play(params Wave[] waves)
	{
		// A new temp file for each test keeps coins, gems and wave saved by one test out of the
		// next; the finish theory later copies this file to check what was saved.
		PlayerPrefs.FilePath = Path.GetTempFileName();
		// A fixed seed makes values drawn from Unity's random generator repeat from run to run, so
		// the ranges asserted on damage hold steadily.
		UnityEngine.Random.InitState(7);
		// With no ad and failed purchase requests, every test starts from the same ad and store
		// conditions.
		TPVideoManager.adAvailable = false;
		TPIAPManager.requestState = IAPRequestState.RequestFailed;
		GameScenes.Start(waves.ToList());
		Utility.StartGame();
		// Runs up to two seconds of frames and stops as soon as the host reports the game scene as
		// active.
		GameScenes.Run(2, () => Host.activeScene == "gameScene");
		// One more frame lets the new scene's objects run their start-up before the tests touch
		// them.
		GameScenes.Step();
		// The tests call menu handlers directly, so buttons are unblocked before any of those
		// calls.
		MenuGlobals.UnblockButtons();
		PlayerStats.totalGems = 10; // a fresh install starts with none; the wave tools cost gems
	}

	/// <summary>
	/// Builds a wave from counts alone; for example W(male: 2) gives two male zombies, no archers
	/// and no fat zombies, with the fat level left at 1.
	/// </summary>
	static Wave W(int male = 0, int archers = 0, int fat = 0, int fatLevel = 1) =>
		new Wave { maleZombieCount = male, archerCount = archers, fatZombieCount = fat, fatZombieLevel = fatLevel };

	/// <summary>
	/// Monster takes the first archer or zombie found, so it picks a definite monster only in waves
	/// with one of that kind.
	/// </summary>
	static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();
	static Component Monster(bool archer) => archer ? All<ArcherMover>()[0] : All<ZombieMover>()[0];
	/// <summary>
	/// Finds the HUD whose follow target's parent is the monster's transform; First throws
	/// InvalidOperationException when no HUD follows it.
	/// </summary>
	static HUDText Hud(Component m) => Object.FindObjectsOfType<HUDText>().First(h => h.followTargetScript.target.parent == m.transform);
	/// <summary>
	/// Picks the death counter that matches the monster kind used with Monster.
	/// </summary>
	static int Dead(bool archer) => archer ? Game.deadArcherCount : Game.deadMaleZombieCount;

	/// The car collider on that layer touches the monster, the car (and mace) at the given speed.
	static void Hit(Component m, string layer, float speed)
	{
		// Both speeds are set because a hit on the mace collider takes its damage from
		// TopuzManager's speed rather than the car's, as MaceHitDamageComesFromMaceSpeed shows.
		CarHandler.Instance.carController.speed = speed;
		TopuzManager.Instance.speed = speed;
		// The scene's own car part is used when one exists on that layer; otherwise a trigger
		// sphere is made on that layer and placed at y 100, away from the monsters at ground
		// level.
		if (!GameScenes.carParts.TryGetValue(layer, out GameObject part))
		{
			part = new GameObject(layer) { layer = LayerMask.NameToLayer(layer) };
			part.transform.position = new Vector3(0, 100, 0);
			part.AddComponent<SphereCollider>().isTrigger = true;
		}
		// Reports a contact between the monster and the car part, so the game's hit handling runs
		// at once without moving anything.
		GameScenes.Touch(m.gameObject, part);
	}

	/// <summary>
	/// Single throws unless the HUD has exactly one coin or gem entry, so this also catches a
	/// missing or doubled reward.
	/// </summary>
	static void AssertOneReward(int coins, int gems, HUDText hud)
	{
		HUDText.Entry reward = hud.entries.Single(e => e.isCoin || e.isGem);
		// A gem reward adds 1 gem and shows "1", and a coin reward adds 20 coins and shows "20";
		// in each case the other total must stay as it was.
		if (reward.isGem)
			Assert.Equal((coins, gems + 1, "1"), (PlayerStats.totalCoins, PlayerStats.totalGems, reward.text));
		else
			Assert.Equal((coins + 20, gems, "20"), (PlayerStats.totalCoins, PlayerStats.totalGems, reward.text));
	}

	/// <summary>
	/// A zombie walks into the car, deals 40 to 79 damage at z 2 to 3, is killed by a front hit at
	/// speed 200 that shows "200", gets one reward, falls back, sinks and is destroyed.
	/// </summary>
	[Fact]
	public void ZombieWalksToCarHitsItIsKilledRewardedAndSinks()
	{
		Play(W(male: 2));
		ZombieMover z = All<ZombieMover>()[0];
		// The second zombie is kept far away so only z reaches the car, and so the wave is not
		// cleared when z dies and the state is still Playing at the end.
		All<ZombieMover>()[1].transform.position = new Vector3(0, 0, -100);
		Menu.OnWaveStartButtonClicked();
		GameScenes.Run(30, () => Game.carHealth < Game.carMaxHealth);
		Assert.InRange(Game.carMaxHealth - Game.carHealth, 40, 79);
		Assert.InRange(z.transform.position.z, 2, 3);
		Assert.Contains("hit", Host.sounds);

		int coins = PlayerStats.totalCoins, gems = PlayerStats.totalGems;
		Hit(z, "CarColliderFront", 200);
		Assert.Equal(1, Game.deadMaleZombieCount);
		Assert.Equal("200", Hud(z).entries.Last().text);
		// The reward comes after a delay, so frames run until either total changes, up to three
		// seconds.
		GameScenes.Run(3, () => PlayerStats.totalCoins != coins || PlayerStats.totalGems != gems);
		AssertOneReward(coins, gems, Hud(z));
		Assert.Equal("fallBack", z.GetComponent<Animation>().clipPlaying);
		Assert.Equal(0, z.transform.position.y);

		// Eight seconds later the body has sunk between -0.8 and -0.05 with collisions off; seven
		// more and Unity's bool conversion reports it destroyed.
		GameScenes.Run(8);
		Assert.InRange(z.transform.position.y, -0.8f, -0.05f);
		Assert.False(z.GetComponent<Rigidbody>().detectCollisions);
		GameScenes.Run(7);
		Assert.False(z);
		Assert.Equal(GameState.Playing, Game.gameState);
	}

	/// <summary>
	/// Only the "arrow" and "hit" sounds are compared, and in that order, so one arrow must be shot
	/// before the car is hit once; no arrow object may remain afterwards.
	/// </summary>
	[Fact]
	public void ArcherShootsArrowThatDamagesCar()
	{
		Play(W(archers: 1));
		Menu.OnWaveStartButtonClicked();
		GameScenes.Run(10, () => Game.carHealth < Game.carMaxHealth);
		Assert.InRange(Game.carMaxHealth - Game.carHealth, 40, 79);
		Assert.Equal(new[] { "arrow", "hit" }, Host.sounds.Where(s => s == "arrow" || s == "hit"));
		Assert.Empty(All<ArrowHandler>());
		Assert.Contains(All<Transform>(), t => t.name == "HitEffect(Clone)");
	}

	/// <summary>
	/// An empty wave leaves only the meteor. With the mage damage set to 30..33, one frame deals
	/// damage in that range, and a second touch on the car must not add damage or a second hit
	/// sound.
	/// </summary>
	[Fact]
	public void MeteorDamagesCarOnce()
	{
		Play(new Wave());
		Menu.OnWaveStartButtonClicked();
		Game.mageMinDamage = 30;
		Game.mageMaxDamage = 33;
		GameObject meteor = new GameObject("Meteor");
		meteor.AddComponent<MeteorHandler>();
		meteor.AddComponent<SphereCollider>();
		GameScenes.Step();
		float lost = Game.carMaxHealth - Game.carHealth;
		Assert.InRange(lost, 30, 33);
		GameScenes.Touch(meteor, CarHandler.Instance.gameObject);
		Assert.Equal(lost, Game.carMaxHealth - Game.carHealth);
		Assert.Single(Host.sounds, "hit");
	}

	/// <summary>
	/// The mine is bought before the wave and laid at z -3 once the wave starts. The car moves back
	/// to z -12, the near zombie walks in and sets it off, and is killed with 100 shown; the far
	/// zombie at z -40 stays outside the blast and gets no HUD entry.
	/// </summary>
	[Fact]
	public void LandmineSetOffByMonsterHurtsMonstersInRadius()
	{
		Play(W(male: 2));
		Menu.OnWaveLandmineButtonClicked();
		Assert.True(Menu.btnLandmine.isEnabled);
		ZombieMover near = All<ZombieMover>()[0], far = All<ZombieMover>()[1];
		far.transform.position = new Vector3(0, 0, -40);
		Menu.OnWaveStartButtonClicked();
		Menu.OnMineButtonClicked();
		// Laying the mine uses it up, so the button turns off and the game no longer holds a mine.
		Assert.False(Menu.btnLandmine.isEnabled || Game.hasMine);
		MineHandler mine = All<MineHandler>().Single();
		Assert.Equal(new Vector3(0, 0, -3), mine.transform.position);
		CarHandler.Instance.carTrans.position = new Vector3(0, 0, -12);
		GameScenes.Run(40, () => !mine);
		Assert.False(mine);
		Assert.Equal(1, Game.deadMaleZombieCount);
		Assert.Equal("100", Hud(near).entries.Last().text);
		Assert.Empty(Hud(far).entries);
		Assert.Contains(All<Transform>(), t => t.name == "MineExplosion(Clone)");
		Assert.Equal(new[] { "mine", "explosionSmall" }, Host.sounds.Where(s => s.StartsWith("mine") || s.StartsWith("explosion")));
	}

	/// <summary>
	/// A rocket into a wave of one male zombie and one level-3 fat zombie kills the male and leaves
	/// the fat zombie at a third of its health.
	/// </summary>
	[Fact]
	public void RocketFiredIntoMonsterExplodes()
	{
		Play(W(male: 1, fat: 1, fatLevel: 3));
		Menu.OnWaveRocketButtonClicked();
		Assert.True(CarHandler.Instance.cannonObj.activeSelf && Menu.btnRocket.isEnabled);
		Menu.OnWaveStartButtonClicked();
		Menu.OnRocketButtonClicked();
		Assert.False(Menu.btnRocket.isEnabled || Game.hasRocket);
		GameScenes.Run(2, () => All<RocketHandler>().Length == 0);
		Assert.Empty(All<RocketHandler>());
		Assert.Equal((1, 0), (Game.deadMaleZombieCount, Game.deadFatZombieCount));
		ZombieMover survivor = All<ZombieMover>()[1];
		Assert.Equal(1 / 3f, Hud(survivor).healthBarSlider.value, 3);
		Assert.Contains(All<Transform>(), t => t.name == "BigExplosion(Clone)");
		Assert.Equal(new[] { "rocket", "explosionSmall" }, Host.sounds.Where(s => s.StartsWith("rocket") || s.StartsWith("explosion")));
	}

	/// <summary>
	/// The saw costs one gem. With the car at (4,0,0) facing 90 degrees, the saw must stay on the
	/// car's position and turn 100 degrees in half a second.
	/// </summary>
	[Fact]
	public void SawFollowsAndTurnsRoundCarAndCutsMonster()
	{
		Play(W(male: 1));
		int gems = PlayerStats.totalGems;
		Menu.OnWaveSawButtonClicked();
		Assert.Equal(gems - 1, PlayerStats.totalGems);
		Transform saw = GameScenes.carParts["CarColliderSaw"].transform;
		Assert.True(saw.gameObject.activeSelf);
		Menu.OnWaveStartButtonClicked();
		CarHandler.Instance.carTrans.position = new Vector3(4, 0, 0);
		CarHandler.Instance.carTrans.rotation = Quaternion.Euler(0, 90, 0);
		GameScenes.Step();
		// The angle after one step is the baseline; Mathf.Repeat wraps the difference into 0..360,
		// so a turn past 360 still compares as 100.
		float turn = saw.eulerAngles.y;
		GameScenes.Run(0.5f);
		Assert.Equal(new Vector3(4, 0, 0), saw.position);
		Assert.Equal(100, Mathf.Repeat(saw.eulerAngles.y - turn, 360), 0);

		// With carDamage 50 the saw's cut shows "25" and the bar reads 0.75, the 25 taken from a
		// bar where 100 damage would empty it.
		Game.carDamage = 50;
		ZombieMover z = All<ZombieMover>()[0];
		GameScenes.Run(30, () => Hud(z).entries.Count > 0);
		Assert.Equal("25", Hud(z).entries.Single().text);
		Assert.Equal(0.75f, Hud(z).healthBarSlider.value, 3);
	}

	/// <summary>
	/// Mace damage follows how fast the mace moves, not the car's speed setting of 80.
	/// </summary>
	[Fact]
	public void MaceHitDamageComesFromMaceSpeed()
	{
		Play(W(male: 1));
		Menu.OnWaveStartButtonClicked();
		GameScenes.Step();
		// Moving the car 0.05 units between two frames at 60 frames a second gives the mace speed
		// 3 asserted below.
		CarHandler.Instance.carTrans.position += new Vector3(0.05f, 0, 0);
		GameScenes.Step();
		Assert.Equal(3, TopuzManager.Instance.speed, 2);
		// At mace speed 3 with carDamage 50 the hit shows "12" and leaves the bar at 0.88.
		Game.carDamage = 50;
		CarHandler.Instance.carController.speed = 80;
		ZombieMover z = All<ZombieMover>()[0];
		GameScenes.Touch(z.gameObject, GameScenes.carParts["CarColliderTopuz"]);
		Assert.Equal("12", Hud(z).entries.Single().text);
		Assert.Equal(0.88f, Hud(z).healthBarSlider.value, 3);
	}

	/// <summary>
	/// Play sets 10 gems, but it is set again here so the gem count at the end is derived from 10.
	/// </summary>
	[Fact]
	public void RepairKitRepairsHalfAndContinueRepairsFully()
	{
		Play(W(male: 1));
		PlayerStats.totalGems = 10;
		Menu.OnWaveRepairButtonClicked();
		Assert.True(Menu.btnRepair.isEnabled && Game.hasRepairKit);
		Menu.OnWaveStartButtonClicked();
		// After 700 damage the repair kit sets health to 800 and is used up, which turns its
		// button off.
		Game.DamageCar(700);
		Menu.OnRepairButtonClicked();
		Assert.Equal(800, Game.carHealth);
		Assert.False(Menu.btnRepair.isEnabled || Game.hasRepairKit);

		// The next 800 damage destroys the car; Continue Yes then restores full health and resumes
		// play at time scale 1.
		Game.DamageCar(800);
		Assert.Equal((GameState.Finished, FinishState.Destroyed), (Game.gameState, Game.finishState));
		GameScenes.Run(3, () => Menu.btnContinueYes.isEnabled && MenuGlobals.IsButtonsReady());
		Menu.OnContinueYesClicked();
		Assert.Equal(Game.carMaxHealth, Game.carHealth);
		GameScenes.Run(3, () => Game.gameState == GameState.Playing);
		// Gems end at 7: 10, less 1 for the repair kit and 2 for Continue Yes, the prices checked
		// in MenuTests; a continue cannot be used a second time.
		Assert.Equal((GameState.Playing, 1f, 7), (Game.gameState, Time.timeScale, PlayerStats.totalGems));
		Assert.False(Game.hasContinue);
	}

	/// <summary>
	/// Each finish leaves Playing, slides the game-over panel in, shows only its own label and the
	/// Next or Restart button, plays "win" or "lose", and saves the wave only when the wave is
	/// cleared.
	/// </summary>
	[Theory]
	[InlineData(FinishState.Cleared)]
	[InlineData(FinishState.Destroyed)]
	[InlineData(FinishState.TimeIsUp)]
	public void WaveFinishLeavesPlayingAndShowsGameOver(FinishState how)
	{
		Wave[] waves = { W(male: 1), W(male: 1) };
		Play(waves);
		PlayerStats.totalGems = 0;
		Menu.OnWaveStartButtonClicked();
		// The wave has a single male zombie, so killing it clears the wave; a wave time of 0.5
		// runs out within the frames below.
		if (how == FinishState.Cleared)
			Hit(All<ZombieMover>()[0], "CarColliderFront", 150);
		else if (how == FinishState.Destroyed)
			Game.DamageCar((int)Game.carMaxHealth);
		else
			Game.waveTime = 0.5f;
		// One frame lets the finish take effect before the saved file is copied.
		GameScenes.Step();
		string saved = Path.GetTempFileName();
		File.Copy(PlayerPrefs.FilePath, saved, true);
		MenuItemMover panel = Menu.panelGameOverTweener.GetComponent<MenuItemMover>();
		GameScenes.Run(4, () => panel.state == MenuItemMoveState.Inside);
		Assert.Equal((GameState.Finished, how, MenuItemMoveState.Inside), (Game.gameState, Game.finishState, panel.state));
		UILabel shown = how == FinishState.Cleared ? Menu.lblCleared : how == FinishState.Destroyed ? Menu.lblTotaled : Menu.lblTimeIsUp;
		Assert.Equal(new[] { shown }, new[] { Menu.lblCleared, Menu.lblTotaled, Menu.lblTimeIsUp }.Where(l => l.gameObject.activeSelf));
		Assert.Equal((how == FinishState.Cleared, how != FinishState.Cleared), (Menu.btnNext.activeSelf, Menu.btnRestart.activeSelf));
		Assert.Contains(how == FinishState.Cleared ? "win" : "lose", Host.sounds);
		int wave = how == FinishState.Cleared ? 1 : 0;
		if (wave == 1)
			Assert.Equal("WAVE   1   CLEARED!", Menu.lblCleared.text);
		// The wave in memory is set to 5 and the copied file is loaded back, so the assert reads
		// the wave saved at the finish: 1 after a clear, 0 otherwise.
		PlayerStats.currentWave = 5;
		PlayerPrefs.FilePath = saved;
		GameScenes.Start(waves.ToList());
		Assert.Equal(wave, PlayerStats.currentWave);
	}

	/// <summary>
	/// Each row is collider layer, speed, carDamage, expected damage and monster kind. The HUD
	/// shows the whole-number damage and the bar drops by damage over 100; for example a front hit
	/// at 40 with carDamage 100 on the archer shows "40" and leaves 0.6.
	/// </summary>
	[Theory]
	[InlineData("CarColliderLeft", 30, 100, 60, false)]
	[InlineData("CarColliderRight", 30, 50, 30, true)]
	[InlineData("CarColliderFront", 40, 50, 20, false)]
	[InlineData("CarColliderFront", 40, 100, 40, true)]
	[InlineData("CarColliderBack", 40, 100, 20, false)]
	[InlineData("CarColliderBack", 40, 50, 10, true)]
	[InlineData("CarColliderSilindir", 25, 50, 10, false)]
	[InlineData("CarColliderSilindir", 6, 50, 6, true)]
	public void CarHitDamageByLayerAndCarDamage(string layer, float speed, int carDamage, float damage, bool archer)
	{
		Play(W(male: 1, archers: 1));
		Menu.OnWaveStartButtonClicked();
		Game.carDamage = carDamage;
		Component m = Monster(archer);
		Hit(m, layer, speed);
		Assert.Equal(((int)damage).ToString(), Hud(m).entries.Single().text);
		Assert.Equal(1 - damage / 100, Hud(m).healthBarSlider.value, 3);
	}

	/// <summary>
	/// The explosion is put mineRadius plus or minus 0.1 to the side of the monster: 0.1 inside
	/// kills it with one HUD entry, 0.1 outside leaves no death and no entry.
	/// </summary>
	[Theory]
	[InlineData(false, -0.1f, true)]
	[InlineData(false, 0.1f, false)]
	[InlineData(true, -0.1f, true)]
	[InlineData(true, 0.1f, false)]
	public void ExplosionHurtsOnlyWithinRadius(bool archer, float beyondRadius, bool hurt)
	{
		Play(W(male: 1, archers: 1));
		Menu.OnWaveStartButtonClicked();
		Component m = Monster(archer);
		Game.StartMineExplosion(m.transform.position + new Vector3(Game.mineRadius + beyondRadius, 0, 0));
		Assert.Equal(hurt ? 1 : 0, Dead(archer));
		Assert.Equal(hurt ? 1 : 0, Hud(m).entries.Count);
	}

	/// <summary>
	/// A front hit at 30 knocks the monster down with its fall clip and leaves the bar at 0.7.
	/// While it is down a side hit and a rocket blast change nothing; after four seconds another
	/// front hit brings it to 0.4.
	/// </summary>
	[Theory]
	[InlineData(false, "fallBack")]
	[InlineData(true, "DS_bow_death_A")]
	public void NoDamageWhileDown(bool archer, string fallClip)
	{
		Play(W(male: 1, archers: 1));
		Menu.OnWaveStartButtonClicked();
		Component m = Monster(archer);
		Hit(m, "CarColliderFront", 30);
		GameScenes.Step();
		Assert.Equal(fallClip, m.GetComponent<Animation>().clipPlaying);
		Hit(m, "CarColliderLeft", 30);
		Game.StartRocketExplosion(m.transform.position);
		Assert.Equal(0.7f, Hud(m).healthBarSlider.value, 3);
		GameScenes.Run(4);
		Hit(m, "CarColliderFront", 30);
		Assert.Equal(0.4f, Hud(m).healthBarSlider.value, 3);
	}

	/// <summary>
	/// Several lethal hits and a mine on one monster must count a single death and give a single
	/// reward; the other monster is moved to z -60 so the wave stays in Playing.
	/// </summary>
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void OneDeathAndOneRewardPerMonster(bool archer)
	{
		Play(W(male: 1, archers: 1));
		Menu.OnWaveStartButtonClicked();
		int coins = PlayerStats.totalCoins, gems = PlayerStats.totalGems;
		Component m = Monster(archer);
		Monster(!archer).transform.position = new Vector3(0, 0, -60);
		Hit(m, "CarColliderFront", 150);
		Hit(m, "CarColliderLeft", 150);
		Game.StartMineExplosion(m.transform.position);
		GameScenes.Step();
		// The back hit comes one frame after the mine, so a hit on a monster that is already dying
		// is checked too.
		Hit(m, "CarColliderBack", 300);
		GameScenes.Run(2.5f);
		Assert.Equal(1, Dead(archer));
		Assert.Equal(0, Dead(!archer));
		Assert.Equal(GameState.Playing, Game.gameState);
		AssertOneReward(coins, gems, Hud(m));
	}
}
