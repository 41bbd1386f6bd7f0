using UnityEngine;

/// <summary>
/// Measures the speed of the car's mace, which sets the damage of a mace hit.
/// </summary>
public class TopuzManager : SingleMonoBehaviour<TopuzManager>
{
	public Transform topuzTrans;

	/// <summary>
	/// Units per second moved in the last frame.
	/// </summary>
	[HideInInspector]
	public float speed;

	private Vector3 lastPos;

	void Start()
	{
		lastPos = topuzTrans.position;
	}

	void Update()
	{
		Vector3 pos = topuzTrans.position;
		speed = (Time.deltaTime > 0) ? Vector3.Distance(pos, lastPos) / Time.deltaTime : 0;
		lastPos = pos;
	}
}
