/*
 * Asset wrapper that stores one MotionData so presets can be shared.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "MotionPreset", menuName = "A to B/Create Motion Preset", order = 1)]
public class MotionPresetScriptable : ScriptableObject
{
	public MotionData Data;
}
