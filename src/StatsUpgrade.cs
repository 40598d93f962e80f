/*
 * Holds six stats that combine by adding field to field. The + operator builds a fresh instance
 * from both operands and changes neither of them, while AddUpgrade adds into this instance; both
 * operands must be non-null.
 */
using UnityEngine;

#region Custom Stats

[System.Serializable]
public class StatsUpgrade
{
	[SerializeField]
	private float _health;
	[SerializeField]
	private float _damage;
	[SerializeField]
	private float _armor;
	/// <summary>
	/// The 0 to 1 range is only an inspector attribute; addition does not clamp, so a critical of
	/// 0.6 plus 0.7 gives 1.3.
	/// </summary>
	[SerializeField]
	[MinMaxRange(0, 1)]
	private float _critical;
	[SerializeField]
	[MinMaxRange(0, 1)]
	private float _lifeSteal;
	[SerializeField]
	[MinMaxRange(0, 1)]
	private float _cooldown;

	public StatsUpgrade()
	{

	}

	public StatsUpgrade(float health, float damage, float armor, float critical, float lifesteal, float cooldown)
	{
		_health = health;
		_damage = damage;
		_armor = armor;
		_critical = critical;
		_lifeSteal = lifesteal;
		_cooldown = cooldown;
	}

	public static StatsUpgrade operator +(StatsUpgrade statA, StatsUpgrade statB)
	{
		StatsUpgrade stat = new StatsUpgrade();
		stat.AddUpgrade(statA);
		stat.AddUpgrade(statB);
		return stat;
	}

	public void AddUpgrade(StatsUpgrade upgrade)
	{
		_health += upgrade.Health;
		_damage += upgrade.Damage;
		_armor += upgrade.Armor;
		_critical += upgrade.Critical;
		_lifeSteal += upgrade.LifeSteal;
		_cooldown += upgrade.Cooldown;
	}

	public void AddUpgrade(GameDatabase.stat stat, float upgrade)
	{
		// Adds to the one field that matches the stat; a stat value outside these six changes
		// nothing.
		if (stat == GameDatabase.stat.Health)
		{
			_health += upgrade;
		}
		else if (stat == GameDatabase.stat.Damage)
		{
			_damage += upgrade;
		}
		else if (stat == GameDatabase.stat.Armor)
		{
			_armor += upgrade;
		}
		else if (stat == GameDatabase.stat.Critical)
		{
			_critical += upgrade;
		}
		else if (stat == GameDatabase.stat.LifeSteal)
		{
			_lifeSteal += upgrade;
		}
		else if (stat == GameDatabase.stat.Cooldown)
		{
			_cooldown += upgrade;
		}
	}

	public float Health
	{
		get
		{
			return _health;
		}
	}

	public float Damage
	{
		get
		{
			return _damage;
		}
	}

	public float Armor
	{
		get
		{
			return _armor;
		}
	}

	public float Critical
	{
		get
		{
			return _critical;
		}
	}

	public float LifeSteal
	{
		get
		{
			return _lifeSteal;
		}
	}

	public float Cooldown
	{
		get
		{
			return _cooldown;
		}
	}
}

#endregion
