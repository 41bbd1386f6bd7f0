using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Kept across scenes. Holds the waves and loads the saved data at start.
/// </summary>
public class MainManager : SingleMonoBehaviour<MainManager>
{
	public List<Wave> waves = new List<Wave>();

	/// <summary>
	/// Real-time step of the frame; keeps running while Time.timeScale is 0.
	/// </summary>
	public static float SmartRealTime
	{
		get { return Time.unscaledDeltaTime; }
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		SaveManager.LoadPlayerStats();
		SaveManager.LoadPlayerActions();
		SaveManager.LoadSettings();
		SaveManager.LoadCarStats();
		SaveManager.LoadSelectedCarIndex();
	}
}
