public enum MonsterType
{
	FemaleZombie,
	MaleZombie,
	FatZombie,
	Spider,
	Archer,
	Warrior,
	Mage
}
