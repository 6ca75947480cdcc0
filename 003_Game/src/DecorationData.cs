/*
 * Serializable record tying a named decoration sprite to a level and a premium flag.
 */
using UnityEngine;

[System.Serializable]
public class DecorationData
{
	public string Name;
	public Sprite Sprite;
	public string AssignedToLevel;
	public bool isPremium;
}
