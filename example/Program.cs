/*
 * Plays a scripted session and prints what changes on screen. It starts from a fresh prefs file
 * holding 5 gems and a fixed random seed, then alternates Say, which prints a player action, with
 * Watch, which steps frames until a time runs out or a condition holds. After every frame, Show
 * reads labels, the loading bar, panel slides, each HUD's latest text and new sounds. Changed
 * prints one of these only when its value differs from the last one recorded in shown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Plays one wave as a player would, with the host stand-in running the frames, and prints what the
/// screen shows: labels, HUD texts, panels that slide in or out, sounds, coins and gems.
/// </summary>
public static class Program
{
	/// <summary>
	/// The last printed value for each label, slider, mover or HUD, keyed by the object.
	/// </summary>
	static readonly Dictionary<object, string> shown = new Dictionary<object, string>();
	/// <summary>
	/// The count of Host.sounds entries already printed.
	/// </summary>
	static int soundsShown;

	public static void Main()
	{
		PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "example.playerprefs.json");
		// Deleting the file makes every run start from the same saved data.
		File.Delete(PlayerPrefs.FilePath);
		// A returning player: 5 gems saved from earlier play (a fresh install starts with none).
		SaveHelper.SaveInt(SaveConstants.totalGems, 5);
		SaveManager.SaveAllGameData();
		// A fixed seed makes UnityEngine.Random give the same values on every run.
		UnityEngine.Random.InitState(3);
		GameScenes.Start(GameScenes.TwoWaves());
		Say("start scene: saved data loaded, coins " + PlayerStats.totalCoins + ", gems " + PlayerStats.totalGems);

		Utility.StartGame();
		Watch(2, () => Host.activeScene == "gameScene");
		// Waits up to one second for the menu buttons to be ready and the wave to be in Ready, and
		// for at least half a second to have passed.
		Watch(1, () => MenuGlobals.IsButtonsReady() && GameManager.Instance.gameState == GameState.Ready && Time.time > 0.5f);

		Say("player buys the rocket and the landmine");
		IngameMenuManager menu = IngameMenuManager.Instance;
		menu.OnWaveRocketButtonClicked();
		menu.OnWaveLandmineButtonClicked();
		Say("gems " + PlayerStats.totalGems + ", rocket button " + (menu.btnRocket.isEnabled ? "on" : "off") + ", mine button " + (menu.btnLandmine.isEnabled ? "on" : "off"));

		Say("player presses Escape: the wave starts");
		Host.PressKey(KeyCode.Escape);
		Watch(1.5f);
		Say("player fires the rocket");
		menu.OnRocketButtonClicked();
		Watch(1.5f);

		Say("player presses Escape: pause");
		Host.PressKey(KeyCode.Escape);
		Watch(0.5f);
		Say("time scale " + Time.timeScale + "; player presses Escape again: countdown");
		Host.PressKey(KeyCode.Escape);
		// Stops as soon as the countdown restores the time scale to 1, or after 2.5 s.
		Watch(2.5f, () => Time.timeScale == 1);

		Say("player turns the car and drops the landmine behind it");
		// Turned 90° about y, the car faces +x, so the mine-drop point at local (0, 0, -3) lands
		// at world (-3, 0, 0).
		CarHandler.Instance.carTrans.rotation = Quaternion.Euler(0, 90, 0);
		menu.OnMineButtonClicked();
		Watch(11);

		Say("player drives into the monsters");
		RCCCarControllerV2 car = CarHandler.Instance.carController;
		// Drive runs once per frame for up to 120 s, until the wave leaves Playing.
		Watch(120, () =>
		{
			Drive(car);
			return GameManager.Instance.gameState != GameState.Playing;
		});
		car.speed = 0;
		Say("wave over: " + GameManager.Instance.finishState + ", car health " + GameManager.Instance.carHealth);
		// Waits for the game-over panel to finish sliding in and for the buttons to be ready.
		Watch(4, () => menu.panelGameOverTweener.GetComponent<MenuItemMover>().state == MenuItemMoveState.Inside && MenuGlobals.IsButtonsReady());

		Say("player clicks Next");
		menu.OnGameOverNextClicked();
		Watch(1, () => Host.activeScene == "loadingScene");
		Watch(2, () => Host.activeScene == "gameScene");
		Watch(0.5f);
		Say("the next wave's intro is shown; the example ends");
	}

	/// Heads for the nearest monster still standing at speed 60, turning as a car turns, and drives on
	/// through it rather than stopping on it.
	static void Drive(RCCCarControllerV2 car)
	{
		Transform carTrans = car.transform;
		Transform target = null;
		// Monsters are found by their Animation component; any playing a fall, stand-up or
		// bow-death clip is passed over.
		foreach (Animation anim in UnityEngine.Object.FindObjectsOfType<Animation>())
		{
			string clip = anim.clipPlaying ?? "";
			if (clip == "fallBack" || clip == "standUp" || clip.StartsWith("DS_bow_death"))
				continue;
			if (target == null || Vector3.Distance(carTrans.position, anim.transform.position) < Vector3.Distance(carTrans.position, target.position))
				target = anim.transform;
		}
		// 60 km/h divided by 3.6 gives about 16.7 units per second, about 0.28 per frame at 1/60
		// s.
		car.speed = target == null ? 0 : 60;
		if (target == null)
			return;
		Vector3 dir = target.position - carTrans.position;
		dir.y = 0;
		// Within 4 units the car stops turning and keeps its heading, so it passes through the
		// target rather than circling it; each frame it turns about 4 × 1/60 ≈ 0.07 of the way
		// toward the target.
		if (dir.magnitude > 4)
			carTrans.LookAt(carTrans.position + Vector3.Lerp(carTrans.forward, dir.normalized, 4 * Time.deltaTime));
		carTrans.Translate(Vector3.forward * car.speed / 3.6f * Time.deltaTime);
	}

	/// <summary>
	/// Show runs after every step and once more at the end, so the last frame's changes are printed
	/// too.
	/// </summary>
	static void Watch(float seconds, Func<bool> until = null)
	{
		GameScenes.Run(seconds, () =>
		{
			Show();
			return until != null && until();
		});
		Show();
	}

	static void Say(string text)
	{
		// The time is worked out from the frame count at 60 frames a second, so frame 90 prints as
		// "[  1.50s]".
		Console.WriteLine(string.Format("[{0,6:F2}s] {1}", Time.frameCount / 60f, text));
	}

	/// Prints what changed on screen since the last frame.
	static void Show()
	{
		foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
			Changed(label, label.name, label.text);
		foreach (UISlider slider in UnityEngine.Object.FindObjectsOfType<UISlider>())
			if (Host.activeScene == "loadingScene")
				Changed(slider, "loading bar", slider.value.ToString("0.0"));
		// A panel is shown when a slide ends, not where it starts.
		foreach (MenuItemMover mover in UnityEngine.Object.FindObjectsOfType<MenuItemMover>())
			if (mover.state == MenuItemMoveState.Moving || shown.ContainsKey(mover))
				Changed(mover, mover.name, mover.state == MenuItemMoveState.Moving ? "" : mover.state.ToString());
		foreach (HUDText hud in UnityEngine.Object.FindObjectsOfType<HUDText>())
			if (hud.entries.Count > 0)
				Changed(hud, "HUD text over " + hud.followTargetScript.target.parent.name, hud.entries[hud.entries.Count - 1].text);
		// Each new entry in Host.sounds is printed once, in order.
		for (; soundsShown < Host.sounds.Count; soundsShown++)
			Say("sound: " + Host.sounds[soundsShown]);
	}

	static void Changed(object key, string what, string now)
	{
		// A key seen for the first time is recorded even when its value is empty, but only a
		// non-empty value is printed.
		if (shown.TryGetValue(key, out string before) && before == now)
			return;
		shown[key] = now;
		if (!string.IsNullOrEmpty(now))
			Say(what + ": " + now);
	}
}
