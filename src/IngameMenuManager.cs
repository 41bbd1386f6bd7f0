/*
 * Drives the in-game UI for one wave: the intro panel where tools are bought with gems, the live
 * monster tally, the tool buttons, pause, the continue offer and the game-over screen. Start lays
 * out the monster icons, resets the tool buttons, runs the wave intro and subscribes to purchase
 * events. FixedUpdate refreshes the currency and remaining-monster labels, while Update fades the
 * two modal backgrounds and routes the Escape key to whichever panel is open. The panel flags and
 * the two modal-background flags are the shared state: handlers set them, and Update reads them
 * every frame. A finished wave goes through ShowGameOverScreen, and both a continue and a resume
 * from pause pass through the countdown that sets the state back to Playing.
 */
using UnityEngine;
using System.Collections;
using System;

public class IngameMenuManager : SingleMonoBehaviour<IngameMenuManager>
{
    public MenuItemTweener panelGameOverTweener;
    public GameObject panelGameOverGarageObj;
    public UILabel lblTotaled;
    public UILabel lblTimeIsUp;
    public UILabel lblCleared;
    public GameObject btnNext;
    public GameObject btnRestart;

    public GameObject modalBackgroundLevel1;
    public UISprite modalBackgroundLevel1Script;
    public GameObject modalBackgroundLevel2;
    public UISprite modalBackgroundLevel2Script;

    public GameObject lblPleaseWaitObj;
    public UILabel lblWave;
    public UILabel lblWaveDesc;
    public MenuItemShower lblWaveShower;

    public Transform monstersParent;
    public MenuItemTweener panelMonsterTweener;
    public MenuItemTweener panelInfoTweener;
    public MenuItemTweener panelButtonsTweener;

    public UILabel lblCoin;
    public UILabel lblGem;

    public MenuItemTweener panelPauseTweener;

    public MenuItemTweener panelContinueTweener;
    public UIButton btnContinueYes;
    public UIButton btnContinueNo;
    public UIButton btnContinueFree;

    public Transform lblCountdownTrans;
    public UILabel lblCountdown;
    public MenuItemScaler lblCountdownScaler;

    public GameObject imgFemaleZombie;
    public Transform imgFemaleZombieTrans;
    public UILabel lblFemaleZombieCount;
    public UILabel lblFemaleZombieLevel;
    /// <summary>
    /// Set in Start only when this monster type appears in the wave, so FixedUpdate refreshes only
    /// labels whose icons are shown; the other six flags follow the same rule.
    /// </summary>
    bool hasFemaleZombieLabel;

    public GameObject imgMaleZombie;
    public Transform imgMaleZombieTrans;
    public UILabel lblMaleZombieCount;
    public UILabel lblMaleZombieLevel;
    bool hasMaleZombieLabel;

    public GameObject imgFatZombie;
    public Transform imgFatZombieTrans;
    public UILabel lblFatZombieCount;
    public UILabel lblFatZombieLevel;
    bool hasFatZombieLabel;

    public GameObject imgSpider;
    public Transform imgSpiderTrans;
    public UILabel lblSpiderCount;
    public UILabel lblSpiderLevel;
    bool hasSpiderLabel;

    public GameObject imgArcher;
    public Transform imgArcherTrans;
    public UILabel lblArcherCount;
    public UILabel lblArcherLevel;
    bool hasArcherLabel;

    public GameObject imgWarrior;
    public Transform imgWarriorTrans;
    public UILabel lblWarriorCount;
    public UILabel lblWarriorLevel;
    bool hasWarriorLabel;

    public GameObject imgMage;
    public Transform imgMageTrans;
    public UILabel lblMageCount;
    public UILabel lblMageLevel;
    bool hasMageLabel;
	
	/// <summary>
	/// Public but hidden from the inspector; HandleModalBackgrounds reads these two flags every
	/// frame to fade each backdrop in or out, so setting one is all a panel needs to do to show or
	/// hide its dim layer.
	/// </summary>
	[HideInInspector] public bool isModalBackgroundLevel1Active;
	[HideInInspector] public bool isModalBackgroundLevel2Active;
	
	/// <summary>
	/// Horizontal step between visible monster icons, in local units: the n-th shown icon, counting
	/// from 0, sits at x = n * 130.
	/// </summary>
	float monsterImgPadding = 130.0f;
	
	public UIButton btnLandmine;
	public UIButton btnRocket;
	public UIButton btnRepair;
	
	public UISprite imgLandmine;
	public UISprite imgRocket;
	public UISprite imgRepair;
	
	public UIButton btnWaveLandmine;
	public UIButton btnWaveRocket;
	public UIButton btnWaveSaw;
	public UIButton btnWaveSpike;
	public UIButton btnWaveRepair;
	
	public GameObject imgWaveLandmineOk;
	public GameObject imgWaveRocketOk;
	public GameObject imgWaveSawOk;
	public GameObject imgWaveSpikeOk;
	public GameObject imgWaveRepairOk;
	
	public GameObject panelWaveLandmineBottom;
	public GameObject panelWaveRocketBottom;
	public GameObject panelWaveSawBottom;
	public GameObject panelWaveSpikeBottom;
	public GameObject panelWaveRepairBottom;

	/// <summary>
	/// Marks that OnVideoCompleted has been added to TPVideoManager.videoCompleted, so OnDestroy
	/// removes it only after OnContinueFreeClicked has subscribed.
	/// </summary>
	bool videoCompleteEventRegistered;
	
	/// <summary>
	/// Cleared after the first fully watched resurrection video, so a later completion callback
	/// cannot grant a second free continue.
	/// </summary>
	bool isVideoAwardPermitted = true;
	
	/// <summary>
	/// The four panel flags decide, in Update, which panel the Escape key acts on.
	/// </summary>
	bool isPanelWaveActive;
	bool isPanelPauseActive;
	bool isPanelContinueActive;
	bool isPanelGameOverActive;

    void Start()
    {
        lblPleaseWaitObj.SetActive(false);
		StartCoroutine(ShowWaveLabel());
	
		// Counts only the monster types present, so icons pack left with no gaps. Example: no
		// female zombies, males present, no fat zombies, spiders present puts males at x = 0 and
		// spiders at x = 130.
		int order = 0;
		
		if (GameManager.Instance.totalFemaleZombieCount > 0)
		{
			imgFemaleZombieTrans.localPosition = new Vector3(order*monsterImgPadding, 0.0f, 0.0f);
			lblFemaleZombieCount.text = GameManager.Instance.totalFemaleZombieCount.ToString(); // Init count
			lblFemaleZombieLevel.text = "LVL  " + GameManager.Instance.femaleZombieLevel.ToString();	
			hasFemaleZombieLabel = true;
			order++;
		}
		else {
			imgFemaleZombie.SetActive(false);
		}
		
		if (GameManager.Instance.totalMaleZombieCount > 0)
		{
			imgMaleZombieTrans.localPosition = new Vector3(order*monsterImgPadding, 0.0f, 0.0f);
			lblMaleZombieCount.text = GameManager.Instance.totalMaleZombieCount.ToString(); // Init count
			lblMaleZombieLevel.text = "LVL  " + GameManager.Instance.maleZombieLevel.ToString();	
			hasMaleZombieLabel = true;
			order++;
		}
		else {
			imgMaleZombie.SetActive(false);
		}
		
		if (GameManager.Instance.totalFatZombieCount > 0)
		{
			imgFatZombieTrans.localPosition = new Vector3(order*monsterImgPadding, 0.0f, 0.0f);
			lblFatZombieCount.text = GameManager.Instance.totalFatZombieCount.ToString(); // Init count
			lblFatZombieLevel.text = "LVL  " + GameManager.Instance.fatZombieLevel.ToString();	
			hasFatZombieLabel = true;
			order++;
		}
		else {
			imgFatZombie.SetActive(false);
		}
		
		if (GameManager.Instance.totalSpiderCount > 0)
		{
			imgSpiderTrans.localPosition = new Vector3(order*monsterImgPadding, 0.0f, 0.0f);
			lblSpiderCount.text = GameManager.Instance.totalSpiderCount.ToString(); // Init count
			lblSpiderLevel.text = "LVL  " + GameManager.Instance.spiderLevel.ToString();	
			hasSpiderLabel = true;
			order++;
		}
		else {
			imgSpider.SetActive(false);
		}
		
		if (GameManager.Instance.totalArcherCount > 0)
		{
			imgArcherTrans.localPosition = new Vector3(order*monsterImgPadding, 0.0f, 0.0f);
			lblArcherCount.text = GameManager.Instance.totalArcherCount.ToString(); // Init count
			lblArcherLevel.text = "LVL  " + GameManager.Instance.archerLevel.ToString();	
			hasArcherLabel = true;
			order++;
		}
		else {
			imgArcher.SetActive(false);
		}
		
		if (GameManager.Instance.totalWarriorCount > 0)
		{
			imgWarriorTrans.localPosition = new Vector3(order*monsterImgPadding, 0.0f, 0.0f);
			lblWarriorCount.text = GameManager.Instance.totalWarriorCount.ToString(); // Init count
			lblWarriorLevel.text = "LVL  " + GameManager.Instance.warriorLevel.ToString();	
			hasWarriorLabel = true;
			order++;
		}
		else {
			imgWarrior.SetActive(false);
		}
		
		if (GameManager.Instance.totalMageCount > 0)
		{
			imgMageTrans.localPosition = new Vector3(order*monsterImgPadding, 0.0f, 0.0f);
			lblMageCount.text = GameManager.Instance.totalMageCount.ToString(); // Init count
			lblMageLevel.text = "LVL  " + GameManager.Instance.mageLevel.ToString();	
			hasMageLabel = true;
			order++;
		}
		else {
			imgMage.SetActive(false);
		}
	
		// Tools
		SetLandmineButtonEnabled(false);
		SetRocketButtonEnabled(false);
		SetRepairButtonEnabled(false);
		
		imgWaveLandmineOk.SetActive(false);
		imgWaveRocketOk.SetActive(false);
		imgWaveSawOk.SetActive(false);
		imgWaveSpikeOk.SetActive(false);
		imgWaveRepairOk.SetActive(false);
		
		// The banner is hidden now and again three seconds later through HideBannerLater.
		TPAdmobManager.HideBanner();
		StartCoroutine(HideBannerLater());
		
		// Clears every subscriber on TPIAPManager, including handlers registered by other objects,
		// before adding this scene's two; OnDestroy removes them again.
		TPIAPManager.ClearAllEvents();
		TPIAPManager.iapPurchaseConsumableSuccessEvent += OnPurchaseConsumableSuccess;
		TPIAPManager.iapPurchaseConsumableFailEvent += OnPurchaseConsumableFail;
    }

	void OnDestroy()
	{
		TPIAPManager.iapPurchaseConsumableSuccessEvent -= OnPurchaseConsumableSuccess;
		TPIAPManager.iapPurchaseConsumableFailEvent -= OnPurchaseConsumableFail;
	
		// Unsubscribing only when the flag is set matches the single place that subscribes,
		// OnContinueFreeClicked.
		if (videoCompleteEventRegistered)
		{
			TPVideoManager.videoCompleted -= OnVideoCompleted;
		}
	}
	
	/// <summary>
	/// Fills and shows the wave intro. It sets the wave and backdrop flags first, so the backdrop
	/// starts fading in on the next Update, and it blocks buttons before the 0.1-second wait, so
	/// the start button stays inert until MenuGlobals reports buttons ready again.
	/// </summary>
	IEnumerator ShowWaveLabel()
	{
		isPanelWaveActive = true;
		isModalBackgroundLevel1Active = true;
		
		// PlayerStats.currentWave also indexes MainManager.Instance.waves on the next line, so it
		// must be within that list's range here.
		lblWave.text = "WAVE" + "   "  + (PlayerStats.currentWave+1); // Wave is 1 based
		string desc = MainManager.Instance.waves[PlayerStats.currentWave].waveDescription;
		if (string.IsNullOrEmpty(desc)) // Is Empty
		{
			lblWaveDesc.cachedGameObject.SetActive(false);
			// With no description the wave title sits lower, at y = 210; with one, it moves up to
			// y = 245 to make room.
			lblWave.cachedTransform.localPosition = new Vector3(0.0f, 210f, 0.0f);
		}
		else {
			// Each single space becomes four spaces, and the text is wrapped in literal double
			// quotes.
			desc = desc.Replace(" ", "    ");
			desc = "\"" + desc + "\"";
			lblWaveDesc.text = desc;
			lblWave.cachedTransform.localPosition = new Vector3(0.0f, 245f, 0.0f);
		}
		
		MenuGlobals.BlockButtons();
		yield return new WaitForSeconds(0.1f);
		lblWaveShower.Show(0.0f, true, true);
		AudioManager.Instance.PlaySwoosh1();
	}
	
	/// <summary>
	/// Each wave-tool handler charges its gem price only when the balance covers it, then locks
	/// that tool's wave button, shows its check mark, hides its price panel and saves. With too few
	/// gems, it hands the price, this object and its own handler name to PopupIAPManager and
	/// changes nothing else. Landmine costs 1 gem.
	/// </summary>
	public void OnWaveLandmineButtonClicked()
	{
		int gemPrice = 1;
		if (PlayerStats.totalGems >= gemPrice)
		{
			PlayerStats.totalGems -= gemPrice;
			GameManager.Instance.hasMine = true; // Activate for new wave
			SetLandmineButtonEnabled(true); // Activate button
			btnWaveLandmine.isEnabled = false;
			imgWaveLandmineOk.SetActive(true);
			panelWaveLandmineBottom.SetActive(false);
			SaveManager.SavePlayerStats();
			SaveManager.SaveAllGameData(); // To save available landmines to file
			AudioManager.Instance.PlayBuy();
		}
		else
		{
			PopupIAPManager.Instance.HandleGemPopup(gemPrice, gameObject, "IngameMenuManager", "OnWaveLandmineButtonClicked");
		}
	}
	
	/// <summary>
	/// Costs 2 gems. Unlike the landmine, it also arms the car's cannon right away through
	/// CarHandler before enabling the in-game rocket button.
	/// </summary>
	public void OnWaveRocketButtonClicked()
	{
		int gemPrice = 2;
		if (PlayerStats.totalGems >= gemPrice)
		{
			PlayerStats.totalGems -= gemPrice;
			CarHandler.Instance.ActivateCannon();
			GameManager.Instance.hasRocket = true; // Activate for new wave
			SetRocketButtonEnabled(true); // Activate button
			panelWaveRocketBottom.SetActive(false);
			btnWaveRocket.isEnabled = false;
			imgWaveRocketOk.SetActive(true);
			SaveManager.SavePlayerStats();
			SaveManager.SaveAllGameData();
			AudioManager.Instance.PlayBuy();
		}
		else
		{
			PopupIAPManager.Instance.HandleGemPopup(gemPrice, gameObject, "IngameMenuManager", "OnWaveRocketButtonClicked");
		}
	}
	
	/// <summary>
	/// Costs 1 gem. The saw is activated immediately on GameManager and gets no in-game button, so
	/// nothing later has to consume it.
	/// </summary>
	public void OnWaveSawButtonClicked()
	{
		int gemPrice = 1;
		if (PlayerStats.totalGems >= gemPrice)
		{
			PlayerStats.totalGems -= gemPrice;
			GameManager.Instance.ActivateSaw();
			// Don't activate with button
			btnWaveSaw.isEnabled = false;
			imgWaveSawOk.SetActive(true);
			panelWaveSawBottom.SetActive(false);
			SaveManager.SavePlayerStats();
			SaveManager.SaveAllGameData();
			AudioManager.Instance.PlayBuy();
		}
		else
		{
			PopupIAPManager.Instance.HandleGemPopup(gemPrice, gameObject, "IngameMenuManager", "OnWaveSawButtonClicked");
		}
	}

	/// <summary>
	/// Costs 2 gems and, like the saw, takes effect immediately through CarHandler with no in-game
	/// button.
	/// </summary>
	public void OnWaveSpikeButtonClicked()
	{
		int gemPrice = 2;
		if (PlayerStats.totalGems >= gemPrice)
		{
			PlayerStats.totalGems -= gemPrice;
			CarHandler.Instance.ActivateSpike();
			// Don't activate with button
			btnWaveSpike.isEnabled = false;
			imgWaveSpikeOk.SetActive(true);
			panelWaveSpikeBottom.SetActive(false);
			SaveManager.SavePlayerStats();
			SaveManager.SaveAllGameData();
			AudioManager.Instance.PlayBuy();
		}
		else
		{
			PopupIAPManager.Instance.HandleGemPopup(gemPrice, gameObject, "IngameMenuManager", "OnWaveSpikeButtonClicked");
		}
	}
	
	/// <summary>
	/// Costs 1 gem; it enables the in-game repair button, whose click later spends the kit.
	/// </summary>
	public void OnWaveRepairButtonClicked()
	{
		int gemPrice = 1;
		if (PlayerStats.totalGems >= gemPrice)
		{
			PlayerStats.totalGems -= gemPrice;
			GameManager.Instance.hasRepairKit = true; // Activate for new wave
			SetRepairButtonEnabled(true);
			panelWaveRepairBottom.SetActive(false);
			btnWaveRepair.isEnabled = false;
			imgWaveRepairOk.SetActive(true);
			SaveManager.SavePlayerStats();
			SaveManager.SaveAllGameData();
			AudioManager.Instance.PlayBuy();
		}
		else
		{
			PopupIAPManager.Instance.HandleGemPopup(gemPrice, gameObject, "IngameMenuManager", "OnWaveRepairButtonClicked");
		}
	}
	
	public void OnWaveStartButtonClicked()
	{
		// Blocked while the intro is still appearing, as the other buttons are while blocked.
		if (!MenuGlobals.IsButtonsReady())
		{
			return;
		}
		
		// Closes the intro, slides in the monster, info and button panels, and only then switches
		// the game to Playing and lets the backdrop fade out.
		lblWaveShower.Close(0.0f, true);
		panelMonsterTweener.MoveIn(0.0f, false, false);
		panelInfoTweener.MoveIn(0.0f, false, false);
		panelButtonsTweener.MoveIn(0.0f, false, false);
		GameManager.Instance.gameState = GameState.Playing;
		isModalBackgroundLevel1Active = false;
		isPanelWaveActive = false;
		AudioManager.Instance.PlaySwoosh2();
	}
	
	void Update() 
	{
		// The fade runs every frame, even while a panel is up, so the backdrops keep animating
		// while the game is paused.
		HandleModalBackgrounds(MainManager.SmartRealTime);
		
		// Escape is handled by the first match in this order: an open message box, which is closed
		// only if it allows that, then pause, wave intro, continue offer and game over; otherwise
		// it pauses a running, unpaused game.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (MenuMessageManager.Instance.IsActive())
			{
				if (MenuMessageManager.Instance.CanBeClosed())
				{
					MenuMessageManager.Instance.OnCloseButtonClicked();
				}
			}
			else if (isPanelPauseActive)
			{
				OnPauseContinueClicked();
			}
			else if (isPanelWaveActive)
			{
				OnWaveStartButtonClicked();
			}
			else if (isPanelContinueActive)
			{
				OnContinueNoClicked();
			}
			else if (isPanelGameOverActive)
			{
				OnGameOverHomeClicked();
			}
			else if (GameManager.Instance.gameState == GameState.Playing && !Utility.IsGamePaused())
			{
				OnPauseClicked();
			}
		}
	}
	
	/// <summary>
	/// Losing focus, when paused is true, pauses a running wave through the normal pause path;
	/// returning to the app does nothing here, so the player resumes from the pause panel.
	/// </summary>
	void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			if (GameManager.Instance.gameState == GameState.Playing)
			{
				OnPauseClicked();
			}
		}
	}

    void FixedUpdate()
    {
        // Every physics step recomputes the remaining count of each shown monster type as total
        // minus dead, for example 12 total and 5 dead shows 7.
        lblCoin.text = Utility.IntToStr(PlayerStats.totalCoins);
		lblGem.text = Utility.IntToStr(PlayerStats.totalGems);

		if (hasFemaleZombieLabel) {
			lblFemaleZombieCount.text = (GameManager.Instance.totalFemaleZombieCount - GameManager.Instance.deadFemaleZombieCount).ToString();
		}
		
		if (hasMaleZombieLabel) {
			lblMaleZombieCount.text = (GameManager.Instance.totalMaleZombieCount - GameManager.Instance.deadMaleZombieCount).ToString();
		}
		
		if (hasFatZombieLabel) {
			lblFatZombieCount.text = (GameManager.Instance.totalFatZombieCount - GameManager.Instance.deadFatZombieCount).ToString();
		}
		
		if (hasSpiderLabel) {
			lblSpiderCount.text = (GameManager.Instance.totalSpiderCount - GameManager.Instance.deadSpiderCount).ToString();
		}
		
		if (hasArcherLabel) {
			lblArcherCount.text = (GameManager.Instance.totalArcherCount - GameManager.Instance.deadArcherCount).ToString();
		}
		
		if (hasWarriorLabel) {
			lblWarriorCount.text = (GameManager.Instance.totalWarriorCount - GameManager.Instance.deadWarriorCount).ToString();
		}
		
		if (hasMageLabel) {
			lblMageCount.text = (GameManager.Instance.totalMageCount - GameManager.Instance.deadMageCount).ToString();
		}
    }

	/// <summary>
	/// Fades each backdrop's alpha by 2 per unit of dt, rising to a ceiling of 0.95 or falling to
	/// 0. From 0, a full fade-in takes 0.95 / 2 = 0.475 units. At or below 0.001 the backdrop
	/// object is deactivated and its final color is written once; above that, it is reactivated if
	/// needed and the color is written every frame.
	/// </summary>
	void HandleModalBackgrounds(float dt)
	{
		Color color;
	
		// Foreground modal level 1
		color = modalBackgroundLevel1Script.color;
		if (isModalBackgroundLevel1Active)
		{
			color.a = Mathf.Min(0.95f, color.a + (2.0f * dt));
		}
		else 
		{
			color.a = Mathf.Max(0.0f, color.a - (2.0f * dt));
		}
		
		if (color.a <= 0.001f)
		{
			if (modalBackgroundLevel1.activeSelf)
			{
				modalBackgroundLevel1.SetActive(false);
				modalBackgroundLevel1Script.color = color;
			}
		}
		else
		{
			if (!modalBackgroundLevel1.activeSelf)
			{
				modalBackgroundLevel1.SetActive(true);
			}
			modalBackgroundLevel1Script.color = color;
		}
		
		// Foreground modal level 2
		color = modalBackgroundLevel2Script.color;
		if (isModalBackgroundLevel2Active)
		{
			color.a = Mathf.Min(0.95f, color.a + (2.0f * dt));
		}
		else 
		{
			color.a = Mathf.Max(0.0f, color.a - (2.0f * dt));
		}
		
		if (color.a <= 0.001f)
		{
			if (modalBackgroundLevel2.activeSelf)
			{
				modalBackgroundLevel2.SetActive(false);
				modalBackgroundLevel2Script.color = color;
			}
		}
		else
		{
			if (!modalBackgroundLevel2.activeSelf)
			{
				modalBackgroundLevel2.SetActive(true);
			}
			modalBackgroundLevel2Script.color = color;
		}
	}
	
	/// <summary>
	/// Decides between the continue offer and the result panel. A cleared wave, or a failure after
	/// the continue was already used, goes straight to the result panel. Otherwise the offer shows
	/// when either paid or free continue is possible. The paid button needs at least 2 gems or a
	/// successful IAP product request, and the free button needs an available video ad. When
	/// neither is possible, the result panel shows instead.
	/// </summary>
	public void ShowGameOverScreen(float delay)
	{
		bool shouldShowContinuePanel = true;

		// When continue removed, always show panel
		if (GameManager.Instance.finishState == FinishState.Cleared)
		{
			StartCoroutine(ShowGameOverScreenInner(delay));
		}
		else if (!GameManager.Instance.hasContinue)
		{
			StartCoroutine(ShowGameOverScreenInner(delay));
		}
		else
		{
			bool isYesButtonAvailable = (PlayerStats.totalGems >= 2) || (TPIAPManager.requestState == IAPRequestState.RequestSuccess);
			bool isFreeButtonAvailable = TPVideoManager.IsAdAvailable(shouldShowContinuePanel);
		
			if (isYesButtonAvailable || isFreeButtonAvailable)
			{
				StartCoroutine(ShowContinuePanel(delay, isYesButtonAvailable, isFreeButtonAvailable));
			}
			else
			{
				StartCoroutine(ShowGameOverScreenInner(delay));
			}
		}
	}
	
	/// <summary>
	/// After the delay, posts scores and achievements, schedules a popup ad one second later, and
	/// raises the backdrop and result panel. It then shows one of three labels by finish state:
	/// Cleared shows Next and hides the garage link, while TimeIsUp and any other state show
	/// Restart. Every call adds one to the lifetime play count and saves.
	/// </summary>
	IEnumerator ShowGameOverScreenInner(float delay)
	{
		yield return new WaitForSeconds(delay);
		isPanelGameOverActive = true;
		TPGameServicesManager.PostScores();
		TPGameServicesManager.PostInGameAchievements();
		StartCoroutine(ShowPopupAdLater());
		isModalBackgroundLevel1Active = true;
		panelGameOverTweener.MoveIn(0.0f, true, true);

		if (GameManager.Instance.finishState == FinishState.Cleared)
		{
			lblCleared.cachedGameObject.SetActive(true);
			lblTotaled.cachedGameObject.SetActive(false);
			lblTimeIsUp.cachedGameObject.SetActive(false);
			lblCleared.text = "WAVE" + "   " + PlayerStats.currentWave + "   " + "CLEARED!";
			btnNext.SetActive(true);
			btnRestart.SetActive(false);
			panelGameOverGarageObj.SetActive(false);
			AudioManager.Instance.PlayWin();
		}
		else if (GameManager.Instance.finishState == FinishState.TimeIsUp)
		{
			lblCleared.cachedGameObject.SetActive(false);
			lblTotaled.cachedGameObject.SetActive(false);
			lblTimeIsUp.cachedGameObject.SetActive(true);
			btnNext.SetActive(false);
			btnRestart.SetActive(true);
			AudioManager.Instance.PlayLose();
		}
		else  // Destroyed
		{
			lblCleared.cachedGameObject.SetActive(false);
			lblTotaled.cachedGameObject.SetActive(true);
			lblTimeIsUp.cachedGameObject.SetActive(false);
			btnNext.SetActive(false);
			btnRestart.SetActive(true);
			AudioManager.Instance.PlayLose();
		}
		
		PlayerStats.lifetimePlayCount++;
		SaveManager.SavePlayerStats();
		SaveManager.SaveAllGameData();
		
		TPAdmobManager.ShowTopBanner(false);
	}

	/// <summary>
	/// Stops audio and opens the continue panel with Yes and Free enabled as computed in
	/// ShowGameOverScreen; No is always enabled.
	/// </summary>
	IEnumerator ShowContinuePanel(float delay, bool isYesButtonAvailable, bool isFreeButtonAvailable)
	{
		yield return new WaitForSeconds(delay);
		AudioManager.Instance.StopAll(true, false);
		isPanelContinueActive = true;
		panelContinueTweener.MoveIn(0.0f, true, true);
		btnContinueYes.isEnabled = isYesButtonAvailable;
		btnContinueFree.isEnabled = isFreeButtonAvailable;
		btnContinueNo.isEnabled = true;
	}
	
	IEnumerator ShowPopupAdLater()
	{
		yield return new WaitForSeconds(1.0f);
		PopupAddManager.ShowPopupAd(PopupAddType.InGameAd);
	}
	
	IEnumerator HideBannerLater()
	{
		yield return new WaitForSeconds(3.0f);
		TPAdmobManager.HideBanner();
	}

	public void OnGameOverHomeClicked()
	{
		Utility.LoadScene("menuScene");
	}

    public void OnGameOverGarageClicked()
    {
		MenuGlobals.startMenuWithGarage = true;
		Utility.LoadScene("menuScene");
    }

    public void OnGameOverRestartClicked()
    {
		Utility.StartGame();
    }

    /// <summary>
    /// Starts the next wave only while currentWave is below the wave count; at or past the end, the
    /// click does nothing.
    /// </summary>
    public void OnGameOverNextClicked()
    {
		if (PlayerStats.currentWave < MainManager.Instance.waves.Count)
		{
			Utility.StartGame();
        }
    }
	
	// IN GAME
	
	public void OnRocketButtonClicked()
	{
		CarHandler.Instance.FireRocket();
		GameManager.Instance.hasRocket = false;
		SetRocketButtonEnabled(false);
	}

    public void OnMineButtonClicked()
    {
		CarHandler.Instance.DropMine();
		GameManager.Instance.hasMine = false;
        SetLandmineButtonEnabled(false);
    }
	
	public void OnRepairButtonClicked()
	{
		GameManager.Instance.RepairHalf();
		GameManager.Instance.hasRepairKit = false;
		SetRepairButtonEnabled(false);
	}
	
	/// <summary>
	/// A disabled tool icon takes the button's disabledColor, and an enabled one returns to white;
	/// the rocket and repair helpers below do the same.
	/// </summary>
	void SetLandmineButtonEnabled(bool enabled)
	{
		btnLandmine.isEnabled = enabled;
        imgLandmine.color = (enabled) ? Color.white : btnLandmine.disabledColor;
	}
	
	void SetRocketButtonEnabled(bool enabled)
	{
		btnRocket.isEnabled = enabled;
        imgRocket.color = (enabled) ? Color.white : btnRocket.disabledColor;
	}
	
	void SetRepairButtonEnabled(bool enabled)
	{
		btnRepair.isEnabled = enabled;
        imgRepair.color = (enabled) ? Color.white : btnRepair.disabledColor;
	}
	
	// PAUSE PANEL
	
	public void OnPauseClicked()
	{
		// This and the following button handlers do nothing while MenuGlobals reports buttons
		// blocked, for example during the wave intro or a scene change.
		if (!MenuGlobals.IsButtonsReady())
		{
			return;
		}
		
		AudioManager.Instance.PlayButtonClick();
		
		// The pause only applies when running and not already paused, so a second press or Escape
		// cannot stack pauses; the state becomes Paused until the countdown sets Playing again.
		if (GameManager.Instance.gameState == GameState.Playing && !Utility.IsGamePaused())
		{
			Utility.PauseGame(true);
			isModalBackgroundLevel1Active = true;
			panelPauseTweener.MoveIn(0.0f, true, true);
			isPanelPauseActive = true;
			GameManager.Instance.gameState = GameState.Paused;
			TPAdmobManager.ShowTopBanner(false);
		}
	}
	
	public void OnPauseHomeClicked()
	{
		if (!MenuGlobals.IsButtonsReady())
		{
			return;
		}
		
		AudioManager.Instance.StopAll(true, true);
		AudioManager.Instance.PlayButtonClick();
		// Stops all audio first, then waits in PrepareToChangeScene before loading the menu; the
		// restart handler below shares the same path with false.
		StartCoroutine(PrepareToChangeScene(true));
	}

    public void OnPauseRestartClicked()
    {
		if (!MenuGlobals.IsButtonsReady())
		{
			return;
		}
		
		AudioManager.Instance.PlayButtonClick();
		StartCoroutine(PrepareToChangeScene(false));
    }
	
	public void OnPauseContinueClicked()
	{
		if (!MenuGlobals.IsButtonsReady())
		{
			return;
		}
	
		AudioManager.Instance.PlayButtonClick();
		// Gameplay does not resume here: StartCountdownAndRun resumes it after the countdown.
		isModalBackgroundLevel1Active = false;
		panelPauseTweener.MoveOut(0.0f, false);
		isPanelPauseActive = false;
		
		StartCoroutine(StartCountdownAndRun());
		
		TPAdmobManager.HideBanner();
		StartCoroutine(HideBannerLater());
	}
	
	// Continue
	
	public void OnContinueFreeClicked()
	{
		if (!MenuGlobals.IsButtonsReady())
		{
			return;
		}
	
		AudioManager.Instance.PlayButtonClick();
		
		// All three buttons are disabled while the video plays, so the offer cannot be taken
		// twice; OnVideoCompleted re-enables Yes and No if the video was skipped.
		btnContinueYes.isEnabled = false;
		btnContinueNo.isEnabled = false;
		btnContinueFree.isEnabled = false;
	
		Utility.PauseGame(true);
		
		TPVideoManager.videoCompleted += OnVideoCompleted;
		videoCompleteEventRegistered = true;
		// The location tag lets OnVideoCompleted ignore completions from videos shown elsewhere,
		// which only resume the game.
		Globals.videoAdLocation = VideoAdLocation.Resurrection;
		TPVideoManager.DisplayAd();
	}
	
	/// <summary>
	/// A full watch grants one free continue at price 0. A partial watch disables Free, re-enables
	/// Yes and No and resumes. Once the award has been given, any further callback only resumes.
	/// </summary>
	void OnVideoCompleted()
	{
		if (Globals.videoAdLocation == VideoAdLocation.Resurrection)
		{
			if (TPVideoManager.HasWatchedCompletely() && isVideoAwardPermitted)
			{
				isVideoAwardPermitted = false;
				ContinueGame(0);
			}
			else if (isVideoAwardPermitted)
			{
				btnContinueFree.isEnabled = false;
				btnContinueYes.isEnabled = true;
				btnContinueNo.isEnabled = true;
				Utility.ResumeGame();
			}
			else
			{
				Utility.ResumeGame();
			}
		}
		else
		{
			Utility.ResumeGame();
		}
	}

	
	public void OnContinueYesClicked()
	{
		if (!MenuGlobals.IsButtonsReady())
		{
			return;
		}
	
		AudioManager.Instance.PlayButtonClick();

		// The paid continue costs 2 gems, the same threshold ShowGameOverScreen used to enable
		// this button.
		if (PlayerStats.totalGems >= 2)
		{
			Utility.PauseGame(true);
			ContinueGame(2);
		}
		else
		{
			PopupIAPManager.Instance.HandleGemPopup(2, gameObject, "IngameMenuManager", "OnContinueYesClicked");
		}
	}
	
	public void OnContinueNoClicked()
	{
		if (!MenuGlobals.IsButtonsReady())
		{
			return;
		}
		
		AudioManager.Instance.PlayButtonClick();
		
		// Declining resumes the game and shows the result panel after the standard animation
		// delay, while the continue panel slides out.
		Utility.ResumeGame();
		StartCoroutine(ShowGameOverScreenInner(MenuGlobals.animationDelay));
		panelContinueTweener.MoveOut(0.0f, false);
		isPanelContinueActive = false;
	}
	
	/// <summary>
	/// Deducts the price (0 for video, 2 for gems) and clears hasContinue, so the next failure in
	/// this wave skips the offer. It then closes the panel, fully repairs, and restarts play
	/// through the countdown.
	/// </summary>
	void ContinueGame(int continuePrice)
	{
		PlayerStats.totalGems -= continuePrice;
		GameManager.Instance.hasContinue = false;
		SaveManager.SavePlayerStats();
		isModalBackgroundLevel1Active = false;
		
		panelContinueTweener.MoveOut(0.0f, false);
		isPanelContinueActive = false;
		
		GameManager.Instance.RepairFull();

		StartCoroutine(StartCountdownAndRun());
	}
	
	/// <summary>
	/// Resets the label to opaque, unscaled and centered, then shows 3, 2 and 1, each for 0.5 units
	/// of MainManager.SmartRealTime accumulated per frame, about 1.5 units in all. On GO! it starts
	/// the scale-and-fade tween, sets Playing and resumes the game. Until then the game stays
	/// paused.
	/// </summary>
	IEnumerator StartCountdownAndRun()
	{
		// Init
		Color color = lblCountdown.color;
		lblCountdown.color = new Vector4(color.r, color.g, color.b, 1.0f);
		lblCountdown.text = "3";
		lblCountdownTrans.localScale = Vector3.one;
		lblCountdownTrans.localPosition = Vector3.zero;

		// Wait
		float timer = 0.0f;
		while (timer < 0.5f)
		{
			timer += MainManager.SmartRealTime;
			yield return null;
		}
		
		// Update 
		lblCountdown.text = "2";
				
		// Wait
		timer = 0.0f;
		while (timer < 0.5f)
		{
			timer += MainManager.SmartRealTime;
			yield return null;
		}
			
		// Update 
		lblCountdown.text = "1";
			
		// Wait
		timer = 0.0f;
		while (timer < 0.5f)
		{
			timer += MainManager.SmartRealTime;
			yield return null;
		}
		
		// Update 
		lblCountdown.text = "GO!";
		lblCountdownScaler.ScaleToBig(0.0f, true, true, AlphaTweenType.ToZero);		
		GameManager.Instance.gameState = GameState.Playing;
		
		Utility.ResumeGame();
	}
	
	/// <summary>
	/// Blocks buttons and shows the opaque black second backdrop with the wait label; the next fade
	/// frame clamps its alpha from 1 down to 0.95. The game is resumed before the short wait, which
	/// is 0.01 seconds if still Playing and 0.1 seconds otherwise, and then it loads the menu or
	/// restarts the wave.
	/// </summary>
	IEnumerator PrepareToChangeScene(bool isMenu)
	{
		MenuGlobals.BlockButtons();
		isModalBackgroundLevel2Active = true;
		modalBackgroundLevel2Script.color = Color.black;
		lblPleaseWaitObj.SetActive(true);
		Utility.ResumeGame();
		
		if (GameManager.Instance.gameState == GameState.Playing)
		{
			yield return new WaitForSeconds(0.01f);
		}
		else
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		if (isMenu)
		{
			Utility.LoadScene("menuScene");	
		}
		else
		{
			Utility.StartGame();
		}
	}
	
	/// <summary>
	/// Maps the product id to an amount: the four coin packs add 20000, 60000, 250000 or 700000
	/// coins, and the four gem packs add 20, 60, 250 or 700 gems. The addedCoins variable holds
	/// either. An id matching none leaves isCoinIAP true and the amount 0, so zero coins are added
	/// and reported.
	/// </summary>
	void OnPurchaseConsumableSuccess(string productId)
	{
		bool isCoinIAP = true;
		int addedCoins = 0;
	
		if (productId == TPIAPManager.coin1xStr)
		{
			isCoinIAP = true;
			addedCoins = 20000;
		}
		else if (productId == TPIAPManager.coin2xStr)
		{
			isCoinIAP = true;
			addedCoins = 60000;
		}
		else if (productId == TPIAPManager.coin3xStr)
		{
			isCoinIAP = true;
			addedCoins = 250000;
		}
		else if (productId == TPIAPManager.coin4xStr)
		{
			isCoinIAP = true;
			addedCoins = 700000;
		}
		else if (productId == TPIAPManager.gem1xStr)
		{
			isCoinIAP = false;
			addedCoins = 20;
		}
		else if (productId == TPIAPManager.gem2xStr)
		{
			isCoinIAP = false;
			addedCoins = 60;
		}
		else if (productId == TPIAPManager.gem3xStr)
		{
			isCoinIAP = false;
			addedCoins = 250;
		}
		else if (productId == TPIAPManager.gem4xStr)
		{
			isCoinIAP = false;
			addedCoins = 700;
		}
		
		if (isCoinIAP)
		{
			PlayerStats.totalCoins += addedCoins;
			SaveManager.SavePlayerStats();
			SaveManager.SaveAllGameData();
			MenuMessageManager.Instance.SetMessage(LanguageHelper.GetMessagePurchaseCoinText(addedCoins));
			MenuMessageManager.Instance.SetOKButtonActive(true);
			MenuMessageManager.Instance.SetCanBeClosed(true);
		}
		else
		{
			PlayerStats.totalGems += addedCoins;
			SaveManager.SavePlayerStats();
			SaveManager.SaveAllGameData();
			MenuMessageManager.Instance.SetMessage(LanguageHelper.GetMessagePurchaseGemText(addedCoins));
			MenuMessageManager.Instance.SetOKButtonActive(true);
			MenuMessageManager.Instance.SetCanBeClosed(true);
		}
	}
	
	/// <summary>
	/// A failed purchase changes no balance; it only shows a closable message with an OK button.
	/// </summary>
	void OnPurchaseConsumableFail()
	{
		MenuMessageManager.Instance.SetMessage(LanguageHelper.GetMessagePurchaseFailText());
		MenuMessageManager.Instance.SetOKButtonActive(true);
		MenuMessageManager.Instance.SetCanBeClosed(true);
	}
}
