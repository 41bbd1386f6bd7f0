/*
 * Puts a new copy of the hit, mine-explosion or big-explosion effect prefab at a world position,
 * with no rotation and no parent.
 */
using UnityEngine;

/// <summary>
/// Places effect objects; the effect prefabs remove themselves (TimedObjectDestructor).
/// </summary>
public class EffectManager : SingleMonoBehaviour<EffectManager>
{
	public GameObject hitEffectPrefab;
	public GameObject explosionMineEffectPrefab;
	public GameObject explosionBigEffectPrefab;

	public void StartHitEffect(Vector3 pos)
	{
		Instantiate(hitEffectPrefab, pos, Quaternion.identity);
	}

	public void StartExplosionMineEffect(Vector3 pos)
	{
		Instantiate(explosionMineEffectPrefab, pos, Quaternion.identity);
	}

	public void StartExplosionBigEffect(Vector3 pos)
	{
		Instantiate(explosionBigEffectPrefab, pos, Quaternion.identity);
	}
}
