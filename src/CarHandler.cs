using UnityEngine;

/// <summary>
/// The player's car: its controller, outline corners and the weapons bought for a wave.
/// </summary>
public class CarHandler : SingleMonoBehaviour<CarHandler>
{
	public RCCCarControllerV2 carController;
	public Transform carTrans;
	public Transform carFrontLeftCorner;
	public Transform carFrontRightCorner;
	public Transform carBackLeftCorner;
	public Transform carBackRightCorner;

	// Inactive until bought.
	public GameObject cannonObj;
	public GameObject spikeObj;

	public GameObject rocketPrefab;
	public Transform rocketStartTrans;
	public GameObject minePrefab;
	public Transform mineDropTrans;

	public void ActivateCannon()
	{
		cannonObj.SetActive(true);
	}

	public void ActivateSpike()
	{
		spikeObj.SetActive(true);
	}

	/// <summary>
	/// The rocket's RocketHandler flies it forward from the cannon.
	/// </summary>
	public void FireRocket()
	{
		Instantiate(rocketPrefab, rocketStartTrans.position, rocketStartTrans.rotation);
	}

	public void DropMine()
	{
		Instantiate(minePrefab, mineDropTrans.position, Quaternion.identity);
	}
}
