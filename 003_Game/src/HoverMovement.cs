/*
 * Bobs the object along _direction around its starting local position, following a sine of game
 * time scaled by _speed, with amplitude _power.
 */
using UnityEngine;

public class HoverMovement : MonoBehaviour
{
	[SerializeField]
	private float _speed = 1f;
	[SerializeField]
	private float _power = 0.3f;
	[SerializeField]
	private Vector3 _direction;

	Vector3 _basePos;
    
	void Start () 
	{
		_basePos = transform.localPosition;
	}

	void Update () 
	{
		transform.localPosition = _basePos + (_direction * Mathf.Sin(Time.time * _speed)) * _power;
	}

}
