/// <summary>
/// Ownership and upgrade levels of one car; SaveManager stores them under the car's id.
/// </summary>
[System.Serializable]
public class CarProperties
{
	public int id;
	public bool isOwned;
	public int healthUpgradeCur;
	public int carDamageUpgradeCur;
	public int armorUpgradeCur;
}
