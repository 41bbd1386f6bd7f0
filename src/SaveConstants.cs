/*
 * Central table of opaque PlayerPrefs key names, grouped by what they store. SaveHelper never
 * writes these strings as given; it passes each one through its encryptors. SaveManager appends
 * car ids to some of them. Saved data is found only through these exact strings, so changing any
 * value orphans what players already saved under it, and the next load returns the default. Two
 * constants with equal text would read and write the same slot.
 */
using UnityEngine;

//here you SAVE ALL YOUR GLOBAL CONST GAME DATAS
public class SaveConstants 
{
	//SETTINGS
        
    public static readonly string musicMute = "asd336ghh3";
    /// <summary>
    /// Along with musicMute above, sfxMute and showWeatherEffects are the settings keys SaveManager
    /// loads, with defaults of false, false and true.
    /// </summary>
    public static readonly string sfxMute = "ggtynm13s2";
    public static readonly string showWeatherEffects = "weatshw225";
    public static readonly string musicVolume = "g6d4h784fb";
    public static readonly string sfxVolume = "uo95fghnm3";
    public static readonly string graphics = "mouewq567g";
    public static readonly string language = "h5tr7ew6qg";
    public static readonly string driveOnLeft = "1234dsaqwe";
    public static readonly string replays = "hur5awcfvv";
    public static readonly string showBloodEffects = "yyhgnb77yg";
    public static readonly string trafficDensityForRelaxMode = "unmm1qaazz";
    public static readonly string steeringType = "bu88oom012";
    public static readonly string throttleType = "ccxxzza142";
    public static readonly string detachBrakes = "yghb66rwqb";
    public static readonly string invertControls = "7yu7640vbh";
    public static readonly string sensitivity = "bnvczqq123";
    public static readonly string calibrationOffset = "nmko09875b";

	//PLAYER STATS
	public static readonly string totalCoins = "111nnmk99o";
    /// <summary>
    /// Together with totalCoins above, these are read by SaveManager.LoadPlayerStats as ints with
    /// default 0, so any edit to one of these strings sets that counter back to 0 on the next load.
    /// </summary>
    public static readonly string totalGems = "gem38ng71s";
    public static readonly string currentWave = "v52299kaa1";
    public static readonly string experience = "ufhgyt331f";
    public static readonly string level = "ttybc66aq1";

	//PLAY COUNTERS
	public static readonly string localMaxScoreEndlessOneWay  = "sjut006bnm";
    public static readonly string localMaxScoreEndlessTwoWay = "nnjuuu8811";    
	public static readonly string localMaxScoreTimeTrialOneWay = "5f6g7g3d2s";	
    public static readonly string localMaxScoreTimeTrialTwoWay = "v55zzaq100";

	public static readonly string lifetimeCoins = "bbbbm8111a";
    /// <summary>
    /// lifetimePlayCount is saved and loaded as an int with default 0, in the same batch as the
    /// coin and gem totals.
    /// </summary>
    public static readonly string lifetimePlayCount = "ouo9omn622";
    public static readonly string lifetimePlayTime = "fr9kmza771";
    public static readonly string lifetimeContinued = "j7h5f31a33";
    public static readonly string lifetimeDistanceTraveled = "456234122a";
    public static readonly string lifetimeOpposingLaneTimer = "88uu77uu88";
    public static readonly string lifetimeWheelieTimer = "t6t6t66t66";   
    public static readonly string lifetimeMaxSpeed = "zxzxsaas22";
    public static readonly string lifetimeCrashes = "7v7v7v7111";
    public static readonly string lifetimeOvertakes = "777555111c";

	//CARS, GLOVES AND THEIR VALUES
	public static readonly string lastSelectedCarId = "hjunnmppla";
	
    /// <summary>
    /// These four are prefixes. SaveManager appends a car id, so the ownership of car id 3 lives
    /// under carIsOwned + "3", and each car gets its own four entries. Together with
    /// lastSelectedCarId above, they hold a car id rather than a list position.
    /// </summary>
    public static readonly string carIsOwned = "hhbneewq40";
    public static readonly string healthUpgradeCur = "hgnfjrt113";
    public static readonly string carDamageUpgradeCur = "hnbvjt684d";
    public static readonly string armorUpgradeCur = "armr7761vv";
    public static readonly string carSelectedColorThumbPosition = "qqrrbb09xx";

	/// <summary>
	/// Any key here that goes through SaveColor or SaveVec3 gains a one-character suffix ("r", "g",
	/// "b" or "0", "1", "2") before it is encrypted.
	/// </summary>
	public static readonly string gloveIsOwned = "ywun731v51";
    public static readonly string selectedGloveId = "8u7y6t5r4x";

	//PLAYER ACTIONS
    public static readonly string hasPermanentDoubleCoins = "yyudde776n";
    /// <summary>
    /// Together with hasPermanentDoubleCoins above and the starter kit flag below, this is loaded
    /// as a bool defaulting to false, so a missing or mismatched saved pair leaves the player
    /// without it.
    /// </summary>
    public static readonly string hasPermanentRemoveAds = "hgut013211";
    public static readonly string hasReceivedStarterKitRewards = "hasres0182";

	public static readonly string everConnectedToFacebook = "bgftr9025d";
    public static readonly string everLikedFacebook = "jjkmllo06s";
    public static readonly string everFollowedTwitter = "uyjhmn9854";
    public static readonly string everSubscribedYoutube = "yynnmm8899";

    public static readonly string everRatedMe = "cxrfcfdre4";
    public static readonly string everClickedRateMeButton = "evrclkrm22";
    /// <summary>
    /// This is the only flag in SaveManager.LoadPlayerActions whose default is true, so with
    /// nothing saved it reads as true.
    /// </summary>
    public static readonly string tryToConnectGPGSAtStart = "bbhhuu6666";    
    public static readonly string everOpenedProfileMenu = "6q81u2u2nv";
	public static readonly string everOpenedCareerHelpMenu = "mustgoe333";
    public static readonly string everSavedToCloud = "clofn36gnf";
    
	/// <summary>
	/// SaveHelper stores only strings, ints, floats, bools, Colors and Vector3s, so time values
	/// saved under these keys have to be converted to one of those types first.
	/// </summary>
	public static readonly string lastTakenDailyBonusDay = "7y7hyhgfak";
    public static readonly string nextDailyBonusTime = "blgsyr6666";
    public static readonly string starterKitTime = "strthhhgg1";

    public static readonly string lifetimeWatchedVideoCount = "qazxcvde77";
    public static readonly string isDailyVideoAwardActive = "eewwqqwwe4";
    public static readonly string timeForNextDailyVideoAward = "y7t6y7u8bv";

    public static readonly string firstTimeTheGameOpened = "0987mnbv1q";  
    public static readonly string gamesPlayedAfterLastAd = "hhyynnbbtt";
    public static readonly string lastPlayCountWhenMoreAppsClicked = "bghty89264";

    //MISSIONS
    public static readonly string mission = "b7890okm11";
    /// <summary>
    /// Mission keys work like the rest: they hold whatever typed value is saved through SaveHelper,
    /// and they read back as the caller's default until saved.
    /// </summary>
    public static readonly string missionScore = "zzammk1qa1";
    public static readonly string missionsEverSaved = "8j876gg442";

    //LAST OPTIONS SELECTED
    public static readonly string lastSelectedGameMode = "mmn889443a";        
    /// <summary>
    /// Last-selection keys keep the most recent menu choices between sessions; the stored form
    /// depends on which SaveHelper method writes them.
    /// </summary>
    public static readonly string lastSelectedDifficultyMode = "kkkkkkkkkh";
    public static readonly string lastSelectedLocation = "bgt5431000";       
    public static readonly string lastSelectedTimeOfDay = "z368008311";

    //MODE AND LEVEL UNLOCKS
    public static readonly string endlessOneWayLevelOwned = "bvbvnhg777";
    /// <summary>
    /// Unlock flags for modes and locations; a flag with no valid saved pair falls back to the
    /// default its caller passes in.
    /// </summary>
    public static readonly string endlessTwoWayLevelOwned = "ghhghgt774";
    public static readonly string timeTrialOneWayLevelOwned = "uyuy767yu4";
    public static readonly string timeTrialTwoWayLevelOwned = "gyyht75g54";
    public static readonly string relaxOneWayLevelOwned = "hhh5h55555";
    public static readonly string relaxTwoWayLevelOwned = "h6h66h6555";

    /// <summary>
    /// Each location and time-of-day combination has its own key, so unlocking one does not affect
    /// any other.
    /// </summary>
    public static readonly string highwayEveningOwned = "zersdw3122";
    public static readonly string highwayNightOwned = "12de4sg451";
    public static readonly string desertNoonOwned = "de25gd4wfs";
    public static readonly string desertEveningOwned = "cc2c22c22c";
    public static readonly string desertNightOwned = "c23q11ff11";
    public static readonly string cityNoonOwned = "f1f111fff1";
    public static readonly string cityEveningOwned = "g1g11g11gg";
    public static readonly string cityNightOwned = "h11h1h11h1";
    public static readonly string winterNoonOwned = "vvv11v11vv";
    public static readonly string winterEveningOwned = "v1v133g31f";
    public static readonly string winterNightOwned = "v1rfffffq1";

    //SHOWN TUTORIALS AND STUFF LIKE THAT
    public static readonly string everShownTutorialProfile = "4321234bnh";
    /// <summary>
    /// SaveManager.ResetGameData deletes every PlayerPrefs entry, so after it each tutorial flag
    /// reads back as its load default.
    /// </summary>
    public static readonly string everShownTutorialCloud = "clou66g661";
    public static readonly string everShownTutorialStarterKit = "gfrtfgvbh1";
    public static readonly string everShownTutorialPowerUpgradeOnMission = "7b4c1zaq12";
    public static readonly string everShownTutorialCareer = "ninjattyy2";
    public static readonly string everShownTutorialThrottle = "bvnvbvb737";
    public static readonly string everShownTutorialBrake = "99oo99001d";
    public static readonly string everShownTutorialTimeLeft = "7yhbhcf311";
    public static readonly string everShownTutorialHighSpeed = "jhjhuyuykl";
    public static readonly string everShownTutorialWheelie = "whli66t511";
    public static readonly string everShownTutorialRateMe = "rmtrtrl811";

    //NOTIFICATION IDs
    public static readonly string notificationDailyBonusId = "not1hg73hf";
    /// <summary>
    /// Notification IDs are kept here with the other keys so that they stay stable between runs.
    /// </summary>
    public static readonly string notificationGettingRustyId = "rustnny711";
    public static readonly string notificationMissedYouId = "not2nbb632";
}
