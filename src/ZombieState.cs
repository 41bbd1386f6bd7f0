public enum ZombieState
{
	Idle,
	Walking,
	Hitting,
	Falling,
	StandingUp,
	Dead
}
