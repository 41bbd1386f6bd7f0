/*
 * Static player values shared across scenes; SaveManager loads eight of these nine fields from
 * storage and writes the same eight back.
 */
using UnityEngine;

public class PlayerStats 
{
	public static int currentWave = 0;	
	public static int totalCoins = 0;
	public static int totalGems = 0;	
	public static bool hasPermanentRemoveAds = false;
	public static bool hasPermanentDoubleCoins = false;

	public static int gamesPlayedAfterLastAd = 0;
	public static int lifetimePlayCount = 0;
    public static bool hasReceivedStarterKitRewards = false;

    public static bool tryToConnectGPGSAtStart = true;
}
