/*
 * Holds menu-wide settings and flags as static fields, so every menu script reads and writes one
 * shared copy for the whole session without passing an instance around. Timing values feed the
 * menu fades. The panel and tutorial flags record which overlays are open. A private ready flag
 * gates button input while animations run: callers block input with BlockButtons before an
 * animation, release it with UnblockButtons, and IsButtonsReady reports the current state.
 */
using UnityEngine;

public class MenuGlobals
{
    /// <summary>
    /// Seconds each menu fade lasts; MenuItemAlpha uses it for Show and Hide, and BlockButtons
    /// copies it into animationTimer.
    /// </summary>
    public static float animationDuration    = 0.3f;
    public static float animationDelay       = 0.1f;
    public static float garageUiBarSize      = 346f;
    
    public static MenuMode menuMode = MenuMode.Career;
    
    public static bool isDifficultyModeAvailable    = false;
    public static bool isTimeOfDayAvailable         = false;
    
    public static bool willOpenCareerMenu   = false;
    public static bool willOpenGarageMenu   = false;
    
    public static int bikeIdToBeShown       = 1;
    
    public static bool isModalBackgroundLevel0Active    = false;
    public static bool isModalBackgroundLevel1Active    = false;
    public static bool isModalBackgroundLevel2Active    = false;
    
    /// <summary>
    /// Starts true so buttons work before any animation has run; only BlockButtons and
    /// UnblockButtons change it.
    /// </summary>
    private static bool isButtonsReady      = true;
    
    public static float animationTimer = 0;
    public static bool hasClickedStarterKitButton = false;
    public static bool hasShownMissionsFinishedMessage = false;
    public static bool hasShownStartScreen = false;
    
    // panels are closeable
    public static bool isShareScreenActive      = false;
    public static bool isSettingsActive         = false;
    public static bool isSocialActive           = false;
    public static bool isAdvancedActive         = false;
    public static bool isStoreActive            = false;
    public static bool isControlsActive         = false;
    public static bool isCalibrationActive      = false;
    public static bool isTrafficDensityActive   = false;
    public static bool isStartingKitPanelActive = false;
    public static bool isProfileActive          = false;
    public static bool isCareerHelpActive       = false;
    public static bool isDailyBonusActive       = false;
    public static bool isCloudActive            = false;
    public static bool isCloudInfoActive        = false;
    public static bool isRateMeActive           = false;

    public static bool isExitPanelActive        = false;
    public static bool startMenuWithGarage      = false;
    
    // tutorial panels
    public static bool isTutorialPowerUpgradeOnMissionActive    = false;
    public static bool isTutorialImpossibleMissionActive        = false;
    public static bool isTutorialCareerActive                   = false;
    public static bool isTutorialStarterKitActive               = false;
    public static bool isTutorialProfileActive                  = false;
    public static bool isTutorialCloudActive                    = false;
    public static bool isTutorialRateMeActive                   = false;
    
    public static void BlockButtons()
    {
        // Sets the timer to the full fade length, for example 0.3 s, on each block. A second block
        // therefore resets the value rather than adding to it.
        isButtonsReady  = false;
        animationTimer  = animationDuration;
    }

    public static void UnblockButtons()
    {
        // Leaves animationTimer as it is; only the flag changes.
        isButtonsReady  = true;
    }
    
    public static bool IsButtonsReady()
    {
        return isButtonsReady;
    }
}
