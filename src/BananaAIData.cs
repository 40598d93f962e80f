/*
 * Holds an asset of tunable AI settings for reaction timing, accuracy thresholds and how often
 * each action is taken. Read-only properties expose the values, so other code can read them but
 * has no setter to assign them. The Range attributes clamp only what the inspector accepts; they
 * do not limit the field values in code.
 */
using UnityEngine;

public class BananaAIData : ScriptableObject
{

	/// <summary>
	/// The reaction-time values have no Range attribute, so the inspector accepts any float,
	/// including zero or a negative value.
	/// </summary>
	[Header("Reaction Time")]
	[SerializeField]
	[Tooltip("How often take a new decision (Think speed)")]
	private float _decisionFrequency = 0.02f;
	[SerializeField]
	[Tooltip("For how long keep pressing/release the Horizontal Axis")]
	private float _horizontalInputLatency = 1f;
	[SerializeField]
	[Tooltip("Time between jump pauses (usefull for better timed double jump)")]
	private float _verticalInputLatency = 0.7f;

	/// <summary>
	/// The first two accuracy values are unbounded speed and distance factors, and the last two are
	/// awareness values limited to 0..1.
	/// </summary>
	[Space]
	[Header("Accuracy")]
	[SerializeField]
	[Tooltip("Measure projectile danger by speed, more speed means react sooner")]
	private float _projectilesSpeedEvadeFactor = 0.2f;
	[SerializeField]
	[Tooltip("Ideal enemy vertical distance to attack for attacks and projectiles (Avoid the AI casting projectiles in the Air for no reason, jump to reach the enemy on air")]
	private float _verticalAccuracy = 4f;
	[SerializeField]
	[Range(0,1)]
	[Tooltip("Stop attacking the enemy is blocking or down (Avoid wasting skills and being vulnerable after casting one)")]
	private float _blockAwareness = 1f;
	[SerializeField]
	[Range(0,1)]
	[Tooltip("How good is calculating the range of attacks (Not approaching the enemy if not necessary, cast projectiles)")]
	private float _attackRangeAwareness = 1f;

	/// <summary>
	/// BlockDuration is the only behaviour value without a Range limit; the inspector keeps every
	/// frequency after it within 0..1.
	/// </summary>
	[Space]
	[Header("Behaviour")]
	[SerializeField]
	private float _blockDuration = 2f;
	[SerializeField]
	[Range(0,1)]
	private float _blockFrequency = 1f;
	[SerializeField]
	[Range(0,1)]
	private float _attackFrequency = 1f;
	[SerializeField]
	[Range(0,1)]    
	private float _counterFrequency = 1f;
	[SerializeField]
	[Range(0,1)]    
	private float _jumpFrequency = 1f;
	[SerializeField]
	[Range(0,1)]    
	private float _teleportFrequency = 1f;
	[SerializeField]
	[Range(0,1)]    
	private float _walkFrequency = 1f;

	/// <summary>
	/// Each property returns its backing field unchanged, and no setters exist, so other code can
	/// only read these values.
	/// </summary>
	public float DecisionFrequency{
		get{
			return _decisionFrequency;
		}
	}

	public float HorizontalInputLatency{
		get{
			return _horizontalInputLatency;
		}
	}

	public float VerticalInputLatency{
		get{
			return _verticalInputLatency;
		}
	}

	public float ProjectilesSpeedEvadeFactor{
		get{
			return _projectilesSpeedEvadeFactor;
		}
	}

	public float VerticalAccuracy{
		get{
			return _verticalAccuracy;
		}
	}

	public float BlockFrequency{
		get{
			return _blockFrequency;
		}
	}

	public float AttackFrequency{
		get{
			return _attackFrequency;
		}
	}

	public float CounterFrequency{
		get{
			return _counterFrequency;
		}
	}

	public float JumpFrequency{
		get{
			return _jumpFrequency;
		}
	}

	public float BlockDuration{
		get{
			return _blockDuration;
		}
	}

	public float BlockAwareness{
		get{
			return _blockAwareness;
		}
	}

	public float TeleportFrequency{
		get{
			return _teleportFrequency;
		}
	}

	public float WalkFrequency{
		get{
			return _walkFrequency;
		}
	}

	public float AttackRangeAwareness{
		get{
			return _attackRangeAwareness;
		}
	}
}
