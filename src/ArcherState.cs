/// <summary>
/// Named states for an archer, from Idle through to Dead.
/// </summary>
public enum ArcherState
{
	Idle,
	Walking,
	Hitting,
	Falling,
	StandingUp,
	Dead
}
