/*
 * Detached from its parent, the shadow tracks the target's X and Z at height 0.1, copying the
 * target's Y and Z rotation with X fixed at -90.
 */
using UnityEngine;

public class ShadowMover : MonoBehaviour 
{
	public Transform targetTrans;
	
	private Transform trans;
	
	


	void Start () 
	{		
		trans = transform;	
		trans.parent = null;
	}

	void Update () 
	{
		Vector3 targetPos = targetTrans.position;
		targetPos.y = 0.1f;
		
		trans.position = targetPos;	

		Vector3 targetRot = targetTrans.rotation.eulerAngles;
		targetRot.x = -90;
		
		trans.rotation = Quaternion.Euler(targetRot);
	}
}
