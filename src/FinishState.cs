/// <summary>
/// How a wave ended; GameManager.Finish stores it, and only Cleared advances the wave.
/// </summary>
public enum FinishState
{
	Cleared,
	TimeIsUp,
	Destroyed
}
