/*
 * Maps game state to SaveHelper keys. Each Load method reads saved values into PlayerStats,
 * Globals, the car list of CarManager or AudioManager, using the current or fixed defaults when
 * nothing valid is saved. Each Save method writes the same fields back. After ResetGameData, every
 * later load returns its default.
 */
using UnityEngine;
using System.Collections.Generic;

public class SaveManager 
{
	public static void ResetGameData()
	{
		//delete the save keys from the disk
		SaveHelper.DeleteAllKeys();		
	}

	public static void SaveAllGameData()
	{
		//write to disk - this is a must do or nothing will save
		SaveHelper.WriteToDisc();
	}

	//PLAYER SAVES

	public static void LoadPlayerStats()
	{
		PlayerStats.totalCoins = SaveHelper.LoadInt(SaveConstants.totalCoins, 0);
        PlayerStats.totalGems = SaveHelper.LoadInt(SaveConstants.totalGems, 0);   
		PlayerStats.lifetimePlayCount = SaveHelper.LoadInt(SaveConstants.lifetimePlayCount, 0);
        PlayerStats.currentWave = SaveHelper.LoadInt(SaveConstants.currentWave, 0);
	}

	public static void SavePlayerStats()
	{
		SaveHelper.SaveInt(SaveConstants.totalCoins, PlayerStats.totalCoins);
        SaveHelper.SaveInt(SaveConstants.totalGems, PlayerStats.totalGems);
		SaveHelper.SaveInt(SaveConstants.lifetimePlayCount, PlayerStats.lifetimePlayCount);
        SaveHelper.SaveInt(SaveConstants.currentWave, PlayerStats.currentWave);
	}
	
	public static void LoadPlayerActions()
	{
		// This is the only action flag that defaults to true, so on a fresh install it reads as
		// true.
		PlayerStats.tryToConnectGPGSAtStart = SaveHelper.LoadBool(SaveConstants.tryToConnectGPGSAtStart, true);
		PlayerStats.hasPermanentRemoveAds = SaveHelper.LoadBool(SaveConstants.hasPermanentRemoveAds, false);
		PlayerStats.hasPermanentDoubleCoins = SaveHelper.LoadBool(SaveConstants.hasPermanentDoubleCoins, false);
        PlayerStats.hasReceivedStarterKitRewards = SaveHelper.LoadBool(SaveConstants.hasReceivedStarterKitRewards, false);
	}

	public static void SavePlayerActions()
	{
		SaveHelper.SaveBool(SaveConstants.tryToConnectGPGSAtStart, PlayerStats.tryToConnectGPGSAtStart);		
		SaveHelper.SaveBool(SaveConstants.hasPermanentRemoveAds, PlayerStats.hasPermanentRemoveAds);
		SaveHelper.SaveBool(SaveConstants.hasPermanentDoubleCoins, PlayerStats.hasPermanentDoubleCoins);
        SaveHelper.SaveBool(SaveConstants.hasReceivedStarterKitRewards, PlayerStats.hasReceivedStarterKitRewards);
	}

	//this method loads car ownership, car health upgrade values etc..
	public static void LoadCarStats()
	{
		// i is the position in the list, while the saved keys use the car id from CarManager; if
		// position 0 maps to id 1, it reads carIsOwned + "1".
		List<CarProperties> props = SingleMonoBehaviour<CarManager>.Instance.carProperties;
        	
        for(int i = 0; i < props.Count; i++)
        {	
			int carId = CarManager.GetCarIdBySelectionIndex(i);
			
			// The default is the current in-memory value, so a car with nothing saved keeps
			// whatever values it already holds.
			props[i].isOwned = SaveHelper.LoadBool(SaveConstants.carIsOwned + carId.ToString(), props[i].isOwned);
            props[i].healthUpgradeCur = SaveHelper.LoadInt(SaveConstants.healthUpgradeCur + carId.ToString(), props[i].healthUpgradeCur);
			props[i].carDamageUpgradeCur = SaveHelper.LoadInt(SaveConstants.carDamageUpgradeCur + carId.ToString(), props[i].carDamageUpgradeCur);
			props[i].armorUpgradeCur = SaveHelper.LoadInt(SaveConstants.armorUpgradeCur + carId.ToString(), props[i].armorUpgradeCur);
        }
	}

	//this method saves car ownership, car health upgrade values etc..
	public static void SaveCarStats()
	{
		List<CarProperties> props = SingleMonoBehaviour<CarManager>.Instance.carProperties;	
		
		//save only the selected car
		int trgIdx = Globals.selectedCarIndex;
		// Only the selected car is written, so a change to any other car is not persisted by this
		// call.
		int carId = CarManager.GetCarIdBySelectionIndex(trgIdx);		
		
		SaveHelper.SaveBool(SaveConstants.carIsOwned + carId.ToString(), props[trgIdx].isOwned);
        SaveHelper.SaveInt(SaveConstants.healthUpgradeCur + carId.ToString(), props[trgIdx].healthUpgradeCur);
		SaveHelper.SaveInt(SaveConstants.carDamageUpgradeCur + carId.ToString(), props[trgIdx].carDamageUpgradeCur);
		SaveHelper.SaveInt(SaveConstants.armorUpgradeCur + carId.ToString(), props[trgIdx].armorUpgradeCur);
	}
	
	public static void LoadSelectedCarIndex()
	{
		// The car id is stored rather than the list position, and it is converted back here; with
		// nothing saved, car id 1 is used.
		Globals.selectedCarIndex = CarManager.GetSelectionIndexByCarId(SaveHelper.LoadInt(SaveConstants.lastSelectedCarId, 1));
	}
	
	public static void SaveSelectedCarIndex()
	{
		// A car that is not owned is never written, so the last owned selection is the one loaded
		// next time.
		if(SingleMonoBehaviour<CarManager>.Instance.carProperties[Globals.selectedCarIndex].isOwned )
		{
			SaveHelper.SaveInt(SaveConstants.lastSelectedCarId, CarManager.GetCarIdBySelectionIndex(Globals.selectedCarIndex));
		}
	}

    public static void LoadSettings()
    {
       SingleMonoBehaviour<AudioManager>.Instance.MusicMute = SaveHelper.LoadBool(SaveConstants.musicMute, false);
       SingleMonoBehaviour<AudioManager>.Instance.SfxMute = SaveHelper.LoadBool(SaveConstants.sfxMute, false);
       // Weather effects default to on, while both mute flags default to off.
       Globals.showWeatherEffects = SaveHelper.LoadBool(SaveConstants.showWeatherEffects, true);      
    }

    public static void SaveSettings()
    {
       SaveHelper.SaveBool(SaveConstants.musicMute, SingleMonoBehaviour<AudioManager>.Instance.MusicMute);
       SaveHelper.SaveBool(SaveConstants.sfxMute, SingleMonoBehaviour<AudioManager>.Instance.SfxMute);
       SaveHelper.SaveBool(SaveConstants.showWeatherEffects, Globals.showWeatherEffects);       
    }
}
