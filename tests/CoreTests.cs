/*
 * xUnit tests that drive game code through the stub Host and assert on the state that results.
 * Most tests first point PlayerPrefs at a new temp file and reset the host, then build objects or
 * scenes, step game time with Host.Frame or Host.Run, and read back fields, transforms or the
 * active scene. They cover saved data reloading on the next start, a save entry changed on its own
 * loading as its default, squared distance from a point to a line segment, the shadow and camera
 * followers, timed activation and destruction, and the loading-scene path into the game scene. The
 * timed tests assume Awake runs in the first frame, so a delay d comes due one frame step after d.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityStandardAssets.Utility;
using Xunit;
using Act = UnityStandardAssets.Utility.TimedObjectActivator.Action;

public class CoreTests
{
	/// <summary>
	/// Each test gets its own empty temp file, so saved values never carry over between tests; it
	/// is called before any Host.Reset so that the reset reads this file.
	/// </summary>
	static void Prefs() { PlayerPrefs.FilePath = Path.GetTempFileName(); }

	/// <summary>
	/// Compares by the distance between the vectors, not component by component; the message prints
	/// both vectors to two decimals.
	/// </summary>
	static void Near(Vector3 e, Vector3 a, float tol = 1e-3f) { Assert.True((e - a).magnitude < tol, $"expected {e}, got {a}"); }

	// A new start: the host resets (PlayerPrefs re-reads its file) and a start scene with these cars runs its first frame.
	static void Boot(params int[] carIds)
	{
		Host.Reset();
		Host.AddScene("startScene", () =>
		{
			GameObject go = new GameObject("MainManager");
			go.AddComponent<MainManager>();
			CarManager cars = go.AddComponent<CarManager>();
			// Only car id 1 starts owned, so any other car's isOwned reads true only if it was
			// saved that way.
			foreach (int id in carIds)
				cars.carProperties.Add(new CarProperties { id = id, isOwned = id == 1 });
		});
		Host.LoadScene("startScene");
		Host.Frame();
	}

	[Fact]
	public void SavedDataLoadsBackAtNextStart()
	{
		Prefs();
		Boot(1, 2);
		PlayerStats.totalCoins = 120;
		PlayerStats.totalGems = 7;
		PlayerStats.lifetimePlayCount = 3;
		PlayerStats.currentWave = 4;
		PlayerStats.tryToConnectGPGSAtStart = false;
		PlayerStats.hasPermanentRemoveAds = PlayerStats.hasPermanentDoubleCoins = PlayerStats.hasReceivedStarterKitRewards = true;
		AudioManager audio = AudioManager.Instance;
		audio.MusicMute = audio.SfxMute = true;
		Globals.showWeatherEffects = false;
		// With cars 1 and 2 this index is car id 2, which starts unowned, so reading isOwned as
		// true later shows it came from the save.
		CarProperties car = CarManager.Instance.carProperties[1];
		car.isOwned = true;
		car.healthUpgradeCur = 2;
		car.carDamageUpgradeCur = 3;
		car.armorUpgradeCur = 4;
		Globals.selectedCarIndex = 1;
		SaveManager.SavePlayerStats();
		SaveManager.SavePlayerActions();
		SaveManager.SaveSettings();
		SaveManager.SaveCarStats();
		SaveManager.SaveSelectedCarIndex();
		SaveManager.SaveAllGameData();

		// If the saved stats were matched by list position instead, car id 1 at index 0 would come
		// back with the upgrades.
		Boot(2, 1); // car 2 is now first: values follow the car's id
		Assert.Equal((120, 7, 3, 4), (PlayerStats.totalCoins, PlayerStats.totalGems, PlayerStats.lifetimePlayCount, PlayerStats.currentWave));
		Assert.Equal((false, true, true, true), (PlayerStats.tryToConnectGPGSAtStart, PlayerStats.hasPermanentRemoveAds, PlayerStats.hasPermanentDoubleCoins, PlayerStats.hasReceivedStarterKitRewards));
		Assert.True(AudioManager.Instance.MusicMute && AudioManager.Instance.SfxMute);
		Assert.False(Globals.showWeatherEffects);
		// Index 1 pointed at car id 2 when it was saved; after the reorder that car is at index 0,
		// so 0 shows the selection follows the id.
		Assert.Equal(0, Globals.selectedCarIndex);
		car = CarManager.Instance.carProperties[0];
		Assert.Equal((true, 2, 3, 4), (car.isOwned, car.healthUpgradeCur, car.carDamageUpgradeCur, car.armorUpgradeCur));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void EditedOrHalfWrittenEntryLoadsAsDefault(bool edited)
	{
		Prefs();
		GameScenes.Start(GameScenes.TwoWaves());
		Assert.Equal((0, 0), (PlayerStats.totalCoins, PlayerStats.totalGems)); // a fresh install
		string key = SaveConstants.totalCoins;
		// Gems go through the normal save path as a control: they must still load as 5 while the
		// coins entry is rejected.
		SaveHelper.SaveInt(SaveConstants.totalGems, 5);
		if (edited)
			SaveHelper.SaveInt(key, 300);
		// Edited: the main value changes, its control copy doesn't. Half-written: the main pair alone.
		PlayerPrefs.SetString(StringEncryptor.EncryptStr(key), StringEncryptor.EncryptStr(edited ? "301" : "300"));
		SaveManager.SaveAllGameData();

		GameScenes.Start(GameScenes.TwoWaves());
		// The rejected coins fall back to 0, the value of a fresh install, not to the stored 300
		// or 301.
		Assert.Equal(0, PlayerStats.totalCoins);
		Assert.Equal(5, PlayerStats.totalGems);
	}

	// The game scene's car outline: corners (±1, 0, ±2).
	[Theory]
	[InlineData(-3f, 0.5f, -1f, -2f, -1f, 2f, 4f)] // beside the left edge
	[InlineData(-1f, 5f, -1f, -2f, -1f, 2f, 9f)]   // past the front-left corner, on the edge's line
	[InlineData(-3f, 3f, -1f, 2f, 1f, 2f, 5f)]     // before the front edge's start
	[InlineData(0f, 0f, -1f, 2f, -1f, 2f, 5f)]     // edge of no length
	public void PointDistanceSquareToCarEdge(float px, float pz, float ax, float az, float bx, float bz, float expected)
	{
		// Each expected value is the squared distance to the nearest point of the segment, clamped
		// to its ends: in the third row the nearest point is the start (-1, 2), so 2² + 1² = 5.
		float d = Utility.PointDistanceSquareToLine(new Vector3(px, 0, pz), new Vector3(ax, 0, az), new Vector3(bx, 0, bz));
		Assert.Equal(expected, d, 4);
	}

	[Fact]
	public void ShadowDetachesAndFollowsFlatOnTheGround()
	{
		Prefs();
		Host.Reset();
		Transform car = new GameObject("Car").transform;
		car.position = new Vector3(1, 2, 3);
		GameObject shadow = new GameObject("Shadow");
		shadow.transform.parent = car;
		shadow.AddComponent<ShadowMover>().targetTrans = car;
		// One frame is enough for the shadow to leave the car's hierarchy.
		Host.Frame();
		Assert.True(shadow.transform.parent is null);

		car.position = new Vector3(4, 1.5f, -2);
		car.rotation = Quaternion.Euler(10, 30, 0);
		Host.Frame();
		// The shadow takes the car's x and z but a fixed height of 0.1, and (270, 30, 0) lays it
		// flat while it turns with the car's yaw of 30 and ignores its pitch of 10.
		Near(new Vector3(4, 0.1f, -2), shadow.transform.position);
		Near(new Vector3(270, 30, 0), shadow.transform.eulerAngles, 0.1f);
	}

	[Fact]
	public void SmoothFollowEndsBehindTargetLookingAtIt()
	{
		Prefs();
		Host.Reset();
		Transform car = new GameObject("Car").transform;
		car.position = new Vector3(2, 1, 3);
		car.rotation = Quaternion.Euler(0, 90, 0);
		SmoothFollow cam = new GameObject("Camera").AddComponent<SmoothFollow>();
		cam.transform.position = new Vector3(0, 5, -10);
		// The settings are set by field name through GameScenes.Set, since the test assigns them
		// by name rather than through public members.
		foreach ((string f, object v) in new (string, object)[] { ("target", car), ("rotationDamping", 3f), ("heightDamping", 2f), ("distance", 6f), ("height", 3f) })
			GameScenes.Set(cam, f, v);
		SmoothFollow idle = new GameObject("Idle").AddComponent<SmoothFollow>();
		idle.transform.position = new Vector3(7, 7, 7);

		Host.Run(6);
		// Yaw 90 points the car along +x, so 6 behind (2, 1, 3) gives x = -4 and z = 3, and height
		// 1 + 3 gives y = 4.
		Near(new Vector3(-4, 4, 3), cam.transform.position);
		Near((car.position - cam.transform.position).normalized, cam.transform.forward);
		// A follower with no target must leave its position and its identity rotation alone.
		Near(new Vector3(7, 7, 7), idle.transform.position);
		Near(Vector3.forward, idle.transform.forward);
	}

	static TimedObjectActivator.Entry Entry(GameObject target, Act action, float delay)
	{
		return new TimedObjectActivator.Entry { target = target, action = action, delay = delay };
	}

	[Fact]
	public void ActivatorActsAfterEachDelayAndNotBefore()
	{
		Prefs();
		Host.Reset();
		int builds = 0;
		GameObject a = null, b = null, c = null;
		Host.AddScene("menu", () => { });
		Host.AddScene("level", () =>
		{
			// Building only once keeps the reload from making new objects, so builds reaching 2 is
			// how the test sees the ReloadLevel entry fire.
			if (++builds > 1)
				return;
			a = new GameObject("A");
			a.SetActive(false);
			b = new GameObject("B");
			c = new GameObject("C");
			new GameObject("Timer").AddComponent<TimedObjectActivator>().entries.entries = new[]
			{
				Entry(a, Act.Activate, 1), Entry(b, Act.Deactivate, 2), Entry(c, Act.Destroy, 3), Entry(null, Act.ReloadLevel, 4),
			};
		});
		Host.LoadScene("level");
		System.Func<bool>[] done = { () => a.activeSelf, () => !b.activeSelf, () => c == null, () => builds == 2 };
		// Awake runs in the first frame (t = 0.25), so entry i is due at i + 1.25.
		for (int i = 0; i < done.Length; i++)
		{
			// Steps of 0.25 stop with Time.time at i + 1, one step before entry i is due, and the
			// next step reaches i + 1.25, where it must have fired.
			while (Time.time < i + 1f)
				Host.Frame(0.25f);
			Assert.False(done[i](), "early " + i);
			Host.Frame(0.25f);
			Assert.True(done[i](), "late " + i);
		}
		// The reload loads the level again rather than the menu scene.
		Assert.Equal("level", Host.activeScene);
	}

	[Fact]
	public void DestructorDestroysAfterTimeOutAndCanDetachChildren()
	{
		Prefs();
		Host.Reset();
		GameObject[] roots = new GameObject[2], kids = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			roots[i] = new GameObject("Fx");
			kids[i] = new GameObject("Kid");
			kids[i].transform.parent = roots[i].transform;
			TimedObjectDestructor d = roots[i].AddComponent<TimedObjectDestructor>();
			GameScenes.Set(d, "m_TimeOut", 2f);
			// Only the second root detaches its child before it is destroyed.
			GameScenes.Set(d, "m_DetachChildren", i == 1);
		}
		while (Time.time < 2f)
			Host.Frame(0.25f);
		Assert.True(roots[0] && roots[1] && kids[0]);
		Host.Frame(0.25f); // due at 2.25: Awake ran at 0.25
		// The first child goes with its root, while the detached one stays alive and has no
		// parent.
		Assert.False(roots[0] || roots[1] || kids[0]);
		Assert.True(kids[1] && kids[1].transform.parent is null);
	}

	[Fact]
	public void StartGameLoadsThroughLoadingSceneAndKeepsMainManager()
	{
		Prefs();
		GameScenes.Start(GameScenes.TwoWaves());
		MainManager main = MainManager.Instance;
		Utility.StartGame();
		Host.Frame();
		// After a single frame, StartGame has already switched to the loading scene.
		Assert.Equal("loadingScene", Host.activeScene);
		UISlider slider = Object.FindObjectOfType<SceneLoader>().sldProgress;
		// The slider is forced to 1 so that a first reading of 0 shows the loader sets the value
		// itself.
		slider.value = 1;
		List<float> seen = new List<float>();
		// The 30-frame cap ends the loop even if the loading scene never hands over.
		while (Host.activeScene == "loadingScene" && seen.Count < 30)
		{
			Host.Frame();
			seen.Add(slider.value);
		}
		Assert.Equal(0f, seen[0]);
		for (int i = 1; i < seen.Count; i++)
			Assert.True(seen[i] > seen[i - 1], string.Join(",", seen));
		// Progress must rise over at least three frames and reach 0.9 before the game scene
		// starts.
		Assert.True(seen.Count > 2 && seen[seen.Count - 1] >= 0.9f, string.Join(",", seen));
		Assert.Equal("gameScene", Host.activeScene);
		Assert.NotNull(Object.FindObjectOfType<GameManager>());
		// Exactly one MainManager exists after the loads, and it is the same instance as before,
		// not a copy.
		Assert.Equal(new[] { main }, Object.FindObjectsOfType<MainManager>());
	}
}
