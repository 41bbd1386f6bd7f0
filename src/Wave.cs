/// <summary>
/// One wave: how many monsters of each kind it spawns and at which level.
/// </summary>
[System.Serializable]
public class Wave
{
	public string waveDescription;

	public int femaleZombieCount;
	public int femaleZombieLevel = 1;
	public int maleZombieCount;
	public int maleZombieLevel = 1;
	public int fatZombieCount;
	public int fatZombieLevel = 1;
	public int spiderCount;
	public int spiderLevel = 1;
	public int archerCount;
	public int archerLevel = 1;
	public int warriorCount;
	public int warriorLevel = 1;
	public int mageCount;
	public int mageLevel = 1;
}
