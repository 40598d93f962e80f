/*
 * Parameterless marker attribute with no data; it only tags a field for the inspector.
 */
using UnityEngine;

public class GameSoundAttribute : PropertyAttribute
{
	public GameSoundAttribute()
	{}
}
