/*
 * Serializable prefab-and-count pair that Unity can show and edit in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class ObjectCountPair 
{
	public GameObject ObjectPrefab;
	public int ObjectCount;
}
