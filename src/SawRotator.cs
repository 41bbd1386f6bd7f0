/*
 * Follows the position of targetTrans each frame while spinning 200 degrees per second about its
 * local Y axis.
 */
using UnityEngine;

public class SawRotator : MonoBehaviour 
{
	[HideInInspector]
	public Transform targetTrans;
	
	private Transform trans;



	
	void Start () 
	{
		trans = transform;
	}

	void Update () 
	{
		trans.position = targetTrans.position;
		trans.Rotate(0, 200.0f * Time.deltaTime, 0);
	}

}
