/*
 * Deals one random damage amount to the car and plays a hit sound on the first collision with a
 * layer named with a "Car" prefix; hasHit blocks any repeat.
 */
using UnityEngine;

public class MeteorHandler : MonoBehaviour 
{	
	private bool hasHit = false;	



	void OnCollisionEnter(Collision col)
	{
		if(hasHit)
			return;

		if(LayerMask.LayerToName(col.gameObject.layer).StartsWith("Car"))
		{	
			SingleMonoBehaviour<GameManager>.Instance.DamageCar(Random.Range(SingleMonoBehaviour<GameManager>.Instance.mageMinDamage, SingleMonoBehaviour<GameManager>.Instance.mageMaxDamage));			
			SingleMonoBehaviour<AudioManager>.Instance.PlayHit();
			hasHit = true;
		}
	}

}
