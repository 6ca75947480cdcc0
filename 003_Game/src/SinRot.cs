/*
 * Swings the object about its local X axis between ±maxAngle degrees, following a sine of time.
 */
using UnityEngine;

public class SinRot : MonoBehaviour
{
	public float Speed = 10f;
	public float maxAngle = 30f;
	
	void Update () 
	{
		transform.localEulerAngles = Vector3.right * (Mathf.Sin(Time.time * Speed) * maxAngle);
	}
}
