/// <summary>
/// The phase of a wave; GameManager counts time and takes car damage only while Playing.
/// </summary>
public enum GameState
{
	Ready,
	Playing,
	Paused,
	Finished
}
