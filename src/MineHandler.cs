/*
 * Plays a mine sound on spawn; when a collider on the "Monster" layer enters its trigger, it fires
 * the mine effect, game explosion and sound at its position, then destroys itself.
 */
using UnityEngine;

public class MineHandler : MonoBehaviour 
{	
	private Transform trans;



	void Start()
	{
		trans = transform;		
		SingleMonoBehaviour<AudioManager>.Instance.PlayMine();
	}

	void OnTriggerEnter(Collider col)
	{	
		if(LayerMask.LayerToName(col.gameObject.layer) == "Monster")
		{
			Vector3 trgPos = trans.position;			
			SingleMonoBehaviour<EffectManager>.Instance.StartExplosionMineEffect(trgPos);
			SingleMonoBehaviour<GameManager>.Instance.StartMineExplosion(trgPos);							
			SingleMonoBehaviour<AudioManager>.Instance.PlayExplosionSmall();
			Destroy(gameObject);
		}
	}

}
