using UnityEngine;

public static class Utility
{
	/// <summary>
	/// Squared distance from point to the segment a–b.
	/// </summary>
	public static float PointDistanceSquareToLine(Vector3 point, Vector3 a, Vector3 b)
	{
		Vector3 ab = b - a;
		Vector3 ap = point - a;
		float lenSq = ab.sqrMagnitude;
		// Projection onto the line, clamped to the segment's ends.
		float t = (lenSq > 0) ? Mathf.Clamp(Vector3.Dot(ap, ab) / lenSq, 0f, 1f) : 0f;
		return (ap - ab * t).sqrMagnitude;
	}

	public static void PauseGame(bool pause)
	{
		Time.timeScale = pause ? 0f : 1f;
	}

	public static void ResumeGame()
	{
		Time.timeScale = 1f;
	}

	public static bool IsGamePaused()
	{
		return Time.timeScale == 0;
	}

	public static string IntToStr(int value)
	{
		return value.ToString();
	}

	/// <summary>
	/// Opens the loading scene, whose SceneLoader then loads the named scene.
	/// </summary>
	public static void LoadScene(string name)
	{
		Globals.sceneToBeLoaded = name;
		UnityEngine.SceneManagement.SceneManager.LoadScene("loadingScene");
	}

	public static void StartGame()
	{
		LoadScene("gameScene");
	}
}
