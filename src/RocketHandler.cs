/*
 * Plays a rocket sound on spawn and flies straight; on touching a "Monster"-layer collider it
 * fires the big explosion effect, game explosion and sound at its position, then destroys itself.
 */
using UnityEngine;

public class RocketHandler : MonoBehaviour 
{	
	private float speed = 20f;	
	private Transform trans;




	void Start()
	{ 
		trans = transform;
		SingleMonoBehaviour<AudioManager>.Instance.PlayRocket();
	}

	void Update()
	{
		// Scaled by frame time, so at speed 20 and a deltaTime of 0.05 it moves 1 unit along its
		// world forward.
		trans.Translate(trans.forward * speed * Time.deltaTime, Space.World);
	}

	void OnTriggerEnter(Collider col)
	{
		if(LayerMask.LayerToName(col.gameObject.layer) == "Monster")
		{
			Vector3 trgPos = trans.position;			
			SingleMonoBehaviour<EffectManager>.Instance.StartExplosionBigEffect(trgPos);			
			SingleMonoBehaviour<GameManager>.Instance.StartRocketExplosion(trgPos);			
			SingleMonoBehaviour<AudioManager>.Instance.PlayExplosionSmall();			
			Destroy(gameObject);
		}
	}

}
