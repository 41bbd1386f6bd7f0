/*
 * Arrow trigger that tells its archer whenever it touches a layer named Car-something.
 */
using UnityEngine;

public class ArrowHandler : MonoBehaviour {

	[HideInInspector]
	public ArcherMover archerMover;

	void OnTriggerEnter(Collider col)
	{
		string layerName=LayerMask.LayerToName(col.gameObject.layer);


		if(layerName.StartsWith("Car"))
		{
			archerMover.ArrowHitTheCar();
		}

	}
	

}
