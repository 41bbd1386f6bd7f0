/*
 * Checks the in-game menus as IngameMenuManager runs them: wave intro, power-up purchases, pause
 * and countdown, the continue and game-over panels, purchase messages and the Escape key. Play
 * writes a fresh save with 100 coins and the given gems and wave, goes through the loading scene
 * into the game scene and usually waits until the intro can be clicked. Until runs frames and
 * fails the test if its condition never holds, At and Ready read a panel's mover state, and F
 * reads IngameMenuManager's public fields by name so theories can reach a kind's label or button
 * from a string. Reload reads the save back to prove what was kept, and the last two tests build
 * their own objects after Host.Reset.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using MS = MenuItemMoveState;

/// The in-game menus as IngameMenuManager drives them in the game scene, frames run by the host.
public class MenuTests
{
	/// <summary>
	/// Expression-bodied, so each access reads the singleton of the scene that is currently loaded.
	/// </summary>
	static IngameMenuManager menu => IngameMenuManager.Instance;
	static GameManager gm => GameManager.Instance;
	static MenuMessageManager msg => MenuMessageManager.Instance;

	/// Fresh saved data holding 100 coins and the given gems, then the loading scene into the game
	/// scene at the given wave, until the wave intro can be clicked.
	static void Play(int gems = 0, int wave = 0, bool intro = true)
	{
		PlayerPrefs.FilePath = Path.GetTempFileName();
		MenuGlobals.UnblockButtons();
		MenuGlobals.startMenuWithGarage = false;
		// Both ad flags start false; the continue theory sets them itself.
		TPVideoManager.adAvailable = TPVideoManager.watchedCompletely = false;
		TPIAPManager.requestState = IAPRequestState.RequestFailed;
		// Start loads the two waves and reads saved data from the new file; the stats are then
		// overwritten and saved, so the game scene starts with exactly these values.
		GameScenes.Start(GameScenes.TwoWaves());
		(PlayerStats.totalCoins, PlayerStats.totalGems, PlayerStats.currentWave) = (100, gems, wave);
		SaveManager.SavePlayerStats();
		SaveManager.SaveAllGameData();
		Utility.StartGame();
		Until(() => Host.activeScene == "gameScene");
		// The intro is clickable once buttons are unblocked and more than half a second of game
		// time has passed.
		if (intro)
			Until(() => MenuGlobals.IsButtonsReady() && Time.time > 0.5f);
	}

	/// Reads the saved data back from the file, as a new start of the app does.
	static void Reload() => GameScenes.Start(GameScenes.TwoWaves());

	/// <summary>
	/// Run stops early once done holds; the assert after it makes a timeout fail here and not later
	/// in a confusing state. The default wait is four seconds.
	/// </summary>
	static void Until(Func<bool> done, float seconds = 4)
	{
		GameScenes.Run(seconds, done);
		Assert.True(done());
	}

	static MS At(MenuItemTweener t) => t.GetComponent<MenuItemMover>().state;
	/// <summary>
	/// A panel counts as ready only when it is fully inside and the buttons are unblocked; clicks
	/// made before that can be ignored, as the pause test shows.
	/// </summary>
	static bool Ready(MenuItemTweener t) => At(t) == MS.Inside && MenuGlobals.IsButtonsReady();
	/// <summary>
	/// GetField finds only public fields; a wrong name returns null and GetValue then throws
	/// NullReferenceException.
	/// </summary>
	static object F(string field) => typeof(IngameMenuManager).GetField(field).GetValue(menu);

	static void StartWave()
	{
		menu.OnWaveStartButtonClicked();
		// Waits for the in-play button panel, so the next click in a test is not dropped while it
		// slides in.
		Until(() => Ready(menu.panelButtonsTweener));
	}

	static void Esc()
	{
		// The key press is followed by one frame so the scene reacts to Escape before the test
		// checks anything.
		Host.PressKey(KeyCode.Escape);
		GameScenes.Step();
	}

	/// <summary>
	/// Each icons entry is kind, x, count and level; for example "MaleZombie 130 2 1" means the
	/// male zombie image at x 130 with count "2" and level "LVL  1". Kinds in the wave are packed
	/// at x 0, 130 and 260; other kinds are hidden. Wave 2 has no description and its title sits at
	/// y 210 and not 245.
	/// </summary>
	[Theory]
	[InlineData(0, "WAVE   1", "\"They    come    from    the    north\"", 245, "FemaleZombie 0 2 1,MaleZombie 130 2 1,Archer 260 1 1")]
	[InlineData(1, "WAVE   2", null, 210, "MaleZombie 0 2 1,FatZombie 130 1 2,Archer 260 1 1")]
	public void WaveIntroShowsTitleDescriptionAndPackedMonsterIcons(int wave, string title, string desc, float y, string icons)
	{
		Play(0, wave);
		Assert.Equal((title, y), (menu.lblWave.text, menu.lblWave.transform.localPosition.y));
		Assert.Equal(desc != null, menu.lblWaveDesc.gameObject.activeSelf);
		if (desc != null)
			Assert.Equal(desc, menu.lblWaveDesc.text);
		Assert.True(menu.lblWaveShower.gameObject.activeSelf);
		Assert.Contains("swoosh1", Host.sounds);
		// Keys the split entries by kind name so each image below can be looked up.
		var shown = icons.Split(',').Select(s => s.Split(' ')).ToDictionary(p => p[0]);
		foreach (string kind in new[] { "FemaleZombie", "MaleZombie", "FatZombie", "Spider", "Archer", "Warrior", "Mage" })
		{
			GameObject img = (GameObject)F("img" + kind);
			Assert.Equal(shown.ContainsKey(kind), img.activeSelf);
			if (shown.TryGetValue(kind, out string[] p))
				Assert.Equal((float.Parse(p[1]), p[2], "LVL  " + p[3]),
					(img.transform.localPosition.x, ((UILabel)F("lbl" + kind + "Count")).text, ((UILabel)F("lbl" + kind + "Level")).text));
		}
	}

	/// <summary>
	/// Each tool is bought with 5 gems at its price and must take effect, turn its wave button off,
	/// show its OK mark, hide its bottom panel, play "buy" and keep the reduced gems after Reload.
	/// </summary>
	[Theory]
	[InlineData("Landmine", 1)]
	[InlineData("Rocket", 2)]
	[InlineData("Saw", 1)]
	[InlineData("Spike", 2)]
	[InlineData("Repair", 1)]
	public void WavePowerUpBoughtWithGemsIsSavedAndEnabled(string tool, int price)
	{
		Play(5);
		CarHandler car = CarHandler.Instance;
		// on checks the effect each tool has in play; the last case covers Repair.
		Func<bool> on = () => tool switch
		{
			"Landmine" => gm.hasMine && menu.btnLandmine.isEnabled && menu.imgLandmine.color.Equals(Color.white),
			"Rocket" => gm.hasRocket && menu.btnRocket.isEnabled && car.cannonObj.activeSelf,
			"Saw" => gm.sawRotator.gameObject.activeSelf,
			"Spike" => car.spikeObj.activeSelf,
			_ => gm.hasRepairKit && menu.btnRepair.isEnabled && menu.imgRepair.color.Equals(Color.white),
		};
		Assert.False(on());
		// The purchase handler is found by name, so each row calls its own OnWave...ButtonClicked.
		typeof(IngameMenuManager).GetMethod("OnWave" + tool + "ButtonClicked").Invoke(menu, null);
		GameScenes.Run(0.2f);
		Assert.True(on());
		Assert.Equal(5 - price, PlayerStats.totalGems);
		Assert.False(((UIButton)F("btnWave" + tool)).isEnabled);
		Assert.True(((GameObject)F("imgWave" + tool + "Ok")).activeSelf);
		Assert.False(((GameObject)F("panelWave" + tool + "Bottom")).activeSelf);
		Assert.Contains("buy", Host.sounds);
		Reload();
		Assert.Equal(5 - price, PlayerStats.totalGems);
	}

	/// <summary>
	/// The rocket costs 2 gems, so with 1 gem a message asks for more and nothing is bought.
	/// Closing the message does not retry; a later gem purchase retries the rocket within one frame
	/// and enables it.
	/// </summary>
	[Fact]
	public void GemPopupRetriesThePurchaseOnceGemsAreBought()
	{
		Play(1);
		menu.OnWaveRocketButtonClicked();
		GameScenes.Run(0.5f);
		Assert.Equal((true, "You need 2 gems for this item."), (msg.IsActive(), msg.lblMessage.text));
		Assert.Equal((1, false), (PlayerStats.totalGems, CarHandler.Instance.cannonObj.activeSelf));
		msg.OnCloseButtonClicked();
		GameScenes.Run(0.2f);
		Assert.False(msg.IsActive()); // no retry while the gems are still too few
		TPIAPManager.iapPurchaseConsumableSuccessEvent(TPIAPManager.gem1xStr);
		GameScenes.Step();
		Assert.Equal((19, true, true), (PlayerStats.totalGems, CarHandler.Instance.cannonObj.activeSelf, menu.btnRocket.isEnabled));
	}

	/// <summary>
	/// The wave starts from the Ready state by either the start button or Escape; within a second
	/// the monster, info and button panels are inside, the intro is hidden and "swoosh2" has
	/// played.
	/// </summary>
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void WaveStartsByButtonOrEscapeAndTheHudSlidesIn(bool escape)
	{
		Play();
		Assert.Equal((GameState.Ready, MS.Outside), (gm.gameState, At(menu.panelInfoTweener)));
		if (escape)
			Host.PressKey(KeyCode.Escape);
		else
			menu.OnWaveStartButtonClicked();
		GameScenes.Run(1);
		Assert.Equal(GameState.Playing, gm.gameState);
		foreach (MenuItemTweener t in new[] { menu.panelMonsterTweener, menu.panelInfoTweener, menu.panelButtonsTweener })
			Assert.Equal(MS.Inside, At(t));
		Assert.False(menu.lblWaveShower.gameObject.activeSelf);
		Assert.Contains("swoosh2", Host.sounds);
	}

	/// <summary>
	/// Escape pressed one frame into the intro, before the buttons are ready, is ignored; once they
	/// are ready it starts the wave.
	/// </summary>
	[Fact]
	public void EscapeIsIgnoredWhileTheWaveIntroAppears()
	{
		Play(0, 0, false);
		GameScenes.Step();
		Esc();
		Assert.Equal(GameState.Ready, gm.gameState);
		Until(() => MenuGlobals.IsButtonsReady());
		Esc();
		GameScenes.Run(1);
		Assert.Equal((GameState.Playing, false), (gm.gameState, menu.lblWaveShower.gameObject.activeSelf));
	}

	/// <summary>
	/// Wave 1 holds 2 female zombies, 2 male zombies and 1 archer. After one male and one archer
	/// die, the labels keep their old text until a frame runs, then read 2, 1 and 0 along with the
	/// new coin and gem totals.
	/// </summary>
	[Fact]
	public void HudCountersShowCoinsGemsAndMonstersLeftAfterFixedUpdate()
	{
		Play();
		StartWave();
		(PlayerStats.totalCoins, PlayerStats.totalGems) = (1234, 56);
		gm.OnMonsterDead(MonsterType.MaleZombie);
		gm.OnMonsterDead(MonsterType.Archer);
		Assert.Equal(("100", "2"), (menu.lblCoin.text, menu.lblMaleZombieCount.text));
		GameScenes.Step();
		Assert.Equal(("1234", "56", "2", "1", "0"), (menu.lblCoin.text, menu.lblGem.text,
			menu.lblFemaleZombieCount.text, menu.lblMaleZombieCount.text, menu.lblArcherCount.text));
	}

	/// <summary>
	/// Pausing stops game time. Continue is ignored while the panel slides in; once it is ready, a
	/// countdown of 3, 2, 1, GO! runs on real time while game time stands still, then play resumes
	/// with the buttons unblocked.
	/// </summary>
	[Fact]
	public void PauseThenCountdownOnRealTimeResumesPlay()
	{
		Play();
		StartWave();
		menu.OnPauseClicked();
		Assert.Equal((0f, GameState.Paused, false), (Time.timeScale, gm.gameState, MenuGlobals.IsButtonsReady()));
		menu.OnPauseContinueClicked(); // blocked while the panel slides in
		GameScenes.Step();
		Assert.Equal(MS.Moving, At(menu.panelPauseTweener));
		Until(() => Ready(menu.panelPauseTweener));
		float gameTime = Time.time;
		menu.OnPauseContinueClicked();
		var seen = new List<(string text, int frame, float time, bool ready)>();
		// The callback never stops the run; it only records each new countdown text with its
		// frame, game time and button state.
		GameScenes.Run(2.5f, () =>
		{
			if (seen.Count == 0 || seen[^1].text != menu.lblCountdown.text)
				seen.Add((menu.lblCountdown.text, Time.frameCount, Time.time, MenuGlobals.IsButtonsReady()));
			return false;
		});
		Assert.Equal(new[] { "3", "2", "1", "GO!" }, seen.Select(s => s.text));
		for (int i = 1; i < 4; i++)
			Assert.InRange(seen[i].frame - seen[i - 1].frame, 29, 31); // 0.5 s each at 60 frames a second
		Assert.All(seen, s => Assert.Equal(gameTime, s.time)); // game time stood still until GO!
		Assert.False(seen[3].ready); // GO! grows with buttons blocked
		Assert.Equal((1f, GameState.Playing, true, MS.Outside), (Time.timeScale, gm.gameState, MenuGlobals.IsButtonsReady(), At(menu.panelPauseTweener)));
	}

	/// <summary>
	/// Each Escape closes the topmost layer first: a closable message, then the intro, then pause.
	/// A message shown while paused is closed without resuming play, then the next Escape resumes.
	/// After the car is destroyed Escape goes from the continue panel to game over, then home
	/// through the loading scene.
	/// </summary>
	[Fact]
	public void EscapeClosesTheTopmostLayerFirst()
	{
		Play();
		TPVideoManager.adAvailable = true;
		// A failed purchase raises the message used here as the top layer.
		TPIAPManager.iapPurchaseConsumableFailEvent();
		msg.SetCanBeClosed(false);
		Esc(); // a message that can't be closed swallows Escape
		Assert.Equal((true, GameState.Ready), (msg.IsActive(), gm.gameState));
		msg.SetCanBeClosed(true);
		Esc();
		Assert.Equal((false, GameState.Ready), (msg.IsActive(), gm.gameState));
		Esc();
		Assert.Equal(GameState.Playing, gm.gameState);
		Until(() => Ready(menu.panelButtonsTweener));
		Esc();
		Until(() => Ready(menu.panelPauseTweener));
		TPIAPManager.iapPurchaseConsumableFailEvent();
		Esc();
		Assert.Equal((false, GameState.Paused), (msg.IsActive(), gm.gameState));
		Esc();
		Until(() => gm.gameState == GameState.Playing && MenuGlobals.IsButtonsReady());
		gm.DamageCar(5000);
		Until(() => Ready(menu.panelContinueTweener));
		Esc();
		Until(() => Ready(menu.panelGameOverTweener));
		Assert.Equal(MS.Outside, At(menu.panelContinueTweener));
		Esc();
		Assert.Equal("loadingScene", Host.activeScene);
		Until(() => Host.activeScene == "menuScene");
	}

	/// <summary>
	/// Leaving the app while playing pauses the game and slides the pause panel in; during the
	/// intro it changes nothing.
	/// </summary>
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void LeavingTheAppPausesOnlyDuringPlay(bool playing)
	{
		Play();
		if (playing)
			StartWave();
		Host.ApplicationPause(true);
		GameScenes.Run(1);
		Assert.Equal(playing ? (0f, GameState.Paused, MS.Inside) : (1f, GameState.Ready, MS.Outside),
			(Time.timeScale, gm.gameState, At(menu.panelPauseTweener)));
	}

	/// <summary>
	/// Restart and Home show the please-wait label on a black level-2 background, keep time scale
	/// 1, block buttons and load the target through the loading scene.
	/// </summary>
	[Theory]
	[InlineData(false, "gameScene")]
	[InlineData(true, "menuScene")]
	public void PauseRestartOrHomeShowsPleaseWaitAndLoadsThroughTheLoadingScene(bool home, string scene)
	{
		Play();
		StartWave();
		menu.OnPauseClicked();
		Until(() => Ready(menu.panelPauseTweener));
		IngameMenuManager old = menu;
		if (home)
			old.OnPauseHomeClicked();
		else
			old.OnPauseRestartClicked();
		Assert.Equal((true, Color.black, 1f, false), (old.lblPleaseWaitObj.activeSelf, old.modalBackgroundLevel2Script.color, Time.timeScale, MenuGlobals.IsButtonsReady()));
		Until(() => Host.activeScene == "loadingScene", 1);
		Until(() => Host.activeScene == scene, 2);
		// Unity's overloaded == reports the old menu as null once its scene has been unloaded.
		Assert.True(old == null);
	}

	/// <summary>
	/// Rows are choice, gems, ad available and ad watched completely. Yes is enabled with at least
	/// 2 gems and costs 2; Free needs an ad. Yes, or a fully watched ad, restores full health and
	/// starts a countdown at time scale 0.
	/// </summary>
	[Theory]
	[InlineData("Yes", 2, false, false)]
	[InlineData("Free", 0, true, true)]
	[InlineData("Free", 2, true, false)]
	[InlineData("No", 0, true, false)]
	public void ContinuePanelAfterTheCarIsDestroyed(string choice, int gems, bool ad, bool watched)
	{
		Play(gems);
		(TPVideoManager.adAvailable, TPVideoManager.watchedCompletely) = (ad, watched);
		StartWave();
		gm.DamageCar(5000);
		Until(() => Ready(menu.panelContinueTweener));
		Assert.Equal((GameState.Finished, gems >= 2, ad, true), (gm.gameState, menu.btnContinueYes.isEnabled, menu.btnContinueFree.isEnabled, menu.btnContinueNo.isEnabled));
		typeof(IngameMenuManager).GetMethod("OnContinue" + choice + "Clicked").Invoke(menu, null);
		if (choice == "Yes" || watched)
		{
			Assert.Equal((gems - (choice == "Yes" ? 2 : 0), gm.carMaxHealth, "3", 0f), (PlayerStats.totalGems, gm.carHealth, menu.lblCountdown.text, Time.timeScale));
			Until(() => Time.timeScale == 1);
			Assert.Equal((GameState.Playing, false, "GO!", MS.Outside), (gm.gameState, gm.hasContinue, menu.lblCountdown.text, At(menu.panelContinueTweener)));
		}
		else if (choice == "Free")
		{
			Assert.Equal((true, false, true, 1f), (menu.btnContinueYes.isEnabled, menu.btnContinueFree.isEnabled, menu.btnContinueNo.isEnabled, Time.timeScale));
			GameScenes.Run(1);
			Assert.Equal((GameState.Finished, MS.Inside, MS.Outside), (gm.gameState, At(menu.panelContinueTweener), At(menu.panelGameOverTweener)));
		}
		else
		{
			// No goes on to the game-over panel with the Totaled label.
			Until(() => Ready(menu.panelGameOverTweener));
			Assert.Equal((true, MS.Outside), (menu.lblTotaled.gameObject.activeSelf, At(menu.panelContinueTweener)));
		}
	}

	/// <summary>
	/// Rows are finish, starting wave, button and expected scene; wave 1 is the last of the two
	/// waves, so Next stays in the game scene.
	/// </summary>
	[Theory]
	[InlineData(FinishState.Cleared, 0, "Next", "gameScene")]
	[InlineData(FinishState.Cleared, 1, "Next", null)] // after the last wave Next does nothing
	[InlineData(FinishState.Destroyed, 0, "Restart", "gameScene")]
	[InlineData(FinishState.TimeIsUp, 0, "Garage", "menuScene")]
	[InlineData(FinishState.Destroyed, 1, "Home", "menuScene")]
	public void GameOverScreenAndItsButtons(FinishState finish, int wave, string button, string scene)
	{
		Play(0, wave);
		StartWave();
		bool cleared = finish == FinishState.Cleared;
		// Male zombie deaths are reported until the wave leaves Playing, so the count clears the
		// wave whatever its size.
		if (cleared)
			while (gm.gameState == GameState.Playing)
				gm.OnMonsterDead(MonsterType.MaleZombie);
		else if (finish == FinishState.Destroyed)
			gm.DamageCar(5000);
		else
			gm.waveTime = 0.01f;
		Until(() => Ready(menu.panelGameOverTweener));
		Assert.Equal(finish, gm.finishState);
		Assert.Equal((cleared, finish == FinishState.Destroyed, finish == FinishState.TimeIsUp),
			(menu.lblCleared.gameObject.activeSelf, menu.lblTotaled.gameObject.activeSelf, menu.lblTimeIsUp.gameObject.activeSelf));
		Assert.Equal((cleared, !cleared, !cleared), (menu.btnNext.activeSelf, menu.btnRestart.activeSelf, menu.panelGameOverGarageObj.activeSelf));
		if (cleared)
			Assert.Equal("WAVE   " + (wave + 1) + "   CLEARED!", menu.lblCleared.text);
		Assert.Contains(cleared ? "win" : "lose", Host.sounds);
		Assert.DoesNotContain(cleared ? "lose" : "win", Host.sounds);
		typeof(IngameMenuManager).GetMethod("OnGameOver" + button + "Clicked").Invoke(menu, null);
		GameScenes.Step();
		Assert.Equal(scene == null ? "gameScene" : "loadingScene", Host.activeScene);
		if (scene != null)
			Until(() => Host.activeScene == scene);
		// Only the Garage button asks the menu scene to open on the garage.
		Assert.Equal(button == "Garage", MenuGlobals.startMenuWithGarage);
		Reload();
		// After Reload the play count is 1 and the saved wave has moved on only after a clear.
		Assert.Equal((1, wave + (cleared ? 1 : 0)), (PlayerStats.lifetimePlayCount, PlayerStats.currentWave));
	}

	/// <summary>
	/// Each purchase result shows its message with an OK button; Escape closes it without starting
	/// the wave, and the added amount survives Reload.
	/// </summary>
	[Theory]
	[InlineData("coin2x", 60000, 0, "You got 60000 coins!")]
	[InlineData("gem3x", 0, 250, "You got 250 gems!")]
	[InlineData(null, 0, 0, "Purchase failed. Please try again.")]
	public void PurchaseMessageAddsAndSavesTheAmountAndEscapeClosesIt(string product, int coins, int gems, string text)
	{
		Play(3);
		if (product == null)
			TPIAPManager.iapPurchaseConsumableFailEvent();
		else
			TPIAPManager.iapPurchaseConsumableSuccessEvent(product);
		Assert.Equal((true, text, true), (msg.IsActive(), msg.lblMessage.text, msg.btnOKObj.activeSelf));
		Esc();
		Assert.Equal((false, GameState.Ready), (msg.IsActive(), gm.gameState));
		Reload();
		Assert.Equal((100 + coins, 3 + gems), (PlayerStats.totalCoins, PlayerStats.totalGems));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void MenuItemAlphaFadeOutDeactivatesUnlessAShowInterruptsIt(bool interrupt)
	{
		// This test and the next build their own objects on a reset host and do not load any
		// scene.
		Host.Reset();
		GameObject item = new GameObject("item");
		UISprite sprite = item.AddComponent<UISprite>();
		MenuItemAlpha alpha = item.AddComponent<MenuItemAlpha>();
		Host.Frame();
		// Halfway through the fade the item is still active and only partly transparent; without a
		// Show it ends fully transparent and inactive, and a Show makes it opaque and keeps it
		// active.
		alpha.Hide(0);
		Host.Run(0.1f);
		Assert.True(item.activeSelf);
		Assert.InRange(sprite.alpha, 0.01f, 0.99f);
		if (interrupt)
			alpha.Show(0, false);
		Host.Run(0.5f);
		Assert.Equal(interrupt, item.activeSelf);
		Assert.Equal(interrupt ? 1 : 0, sprite.alpha, 3);
	}

	/// <summary>
	/// The item sits at (30,40) under a root scaled 0.002; the expected outside position is the
	/// inside one moved by the row's offset, -500 in x for Left or 200 in y for Top.
	/// </summary>
	[Theory]
	[InlineData(false, ScreenOrientation.Left, -500, 0)]
	[InlineData(true, ScreenOrientation.Top, 0, 200)]
	public void MenuItemMoverSlidesInAndOutAndReversesMidSlide(bool optimized, ScreenOrientation side, float dx, float dy)
	{
		Host.Reset();
		GameObject root = new GameObject("UIRoot");
		root.transform.localScale = Vector3.one * 0.002f;
		GameObject item = new GameObject("panel");
		item.transform.parent = root.transform;
		item.transform.localPosition = new Vector3(30, 40, 0);
		// dynamic lets one variable hold either mover type, since the test uses the same members
		// on both.
		dynamic mover = optimized ? new GameObject("mover").AddComponent<MenuItemMoverOptimized>() : item.AddComponent<MenuItemMover>();
		if (optimized)
			mover.targetObj = item;
		(mover.startOutside, mover.isInside, mover.screenOrientation, mover.moveSpeed) = (true, false, side, 1f);
		Vector3 inside = item.transform.localPosition, outside = inside + new Vector3(dx, dy, 0);
		// The optimized mover deactivates its target while outside, but the plain mover keeps the
		// item active in every state.
		Func<MS, Vector3, bool> at = (state, pos) => mover.state == state && item.transform.localPosition == pos && item.activeSelf == (!optimized || state != MS.Outside);
		Host.Frame();
		Assert.True(at(MS.Outside, outside));
		mover.isInside = true;
		Host.Run(0.2f);
		Vector3 mid = item.transform.localPosition;
		Assert.True(mover.state == MS.Moving && item.activeSelf);
		// Reversing mid-slide must start the item back towards the outside position at once,
		// before it has finished sliding in.
		mover.isInside = false; // reversed mid-slide
		Host.Frame();
		Assert.True(mover.state == MS.Moving && Vector3.Distance(item.transform.localPosition, outside) < Vector3.Distance(mid, outside));
		Host.Run(2);
		Assert.True(at(MS.Outside, outside));
		mover.isInside = true;
		Host.Run(2);
		Assert.True(at(MS.Inside, inside));
	}
}
