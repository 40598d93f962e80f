/*
 * Represents one level node on the map. It keeps its own copy of the level's data, shows a lock
 * mark and earned stars, and opens the level info only when unlocked. Setup copies a MapPointLevel
 * into the serialized MapPointInfo, records the stage and the child renderers, then redraws;
 * Unlock and Refresh redraw from the save data. The nested MapPointInfo carries the opponent,
 * equipment, reward and AI settings and sums stat bonuses over the equipped items.
 */
using UnityEngine;
using System;
using UnityEngine.Rendering;

/// <summary>
/// Class that acts as a Node in the 2D Map
/// </summary>
public class MapPoint : MonoBehaviour, IInteractable
{
	#region Variables

	/// <summary>
	/// A separate object from the level asset's info; Setup overwrites its values with the level's.
	/// </summary>
	[SerializeField] private MapPointInfo _info;						//Level's information
	[SerializeField] private GameObject _lockIndicator;					//Lock Indicator gameobject
	[SerializeField] private GameObject[] _stars;						//Stars Indicator
	/// <summary>
	/// Read by Interact and Refresh, and changed through Unlock, which also redraws the node.
	/// </summary>
	[SerializeField] private bool _unlocked;
	private GameObject _characterPreview;									//Character Preview
	private EquipmentBase _equipmentBase;								//Equipment Base
	private MapStageManager.Stage _stage;
	/// <summary>
	/// Filled only in Setup, so Visible cannot be read before Setup has run.
	/// </summary>
	private Renderer[] _renderers;										//Renderers of the node

	#endregion

	#region Properties

	/// <summary>
	/// Information about the opponent
	/// </summary>
	public MapPointInfo Info
	{
		get
		{
			return _info;
		}
	}

	public bool Visible
	{
		get
		{
			// True as soon as any child renderer is seen by a camera, and false when none is,
			// including when the node has no renderers.
			for (int i = 0; i < _renderers.Length; i++)
			{
				if(_renderers[i].isVisible)
				{
					return true;
				}
			}

			return false;
		}
	}

	public MapPoint Next
	{
		get
		{
			// The following level is looked up by the id one higher, so nodes are expected to hold
			// consecutive ids.
			return MapManager.Instance.GetMapPoint(Info.LevelId + 1);
		}
	}

	/// <summary>
	/// Stage this node belongs to
	/// </summary>
	public MapStageManager.Stage Stage
	{
		get
		{
			return _stage;
		}
	}

	#endregion

	#region Methods and Functions

	/// <summary>
	/// Sets up the node point
	/// </summary>
	/// <param name="level">MapPointLevel scriptable</param>
	public void Setup(int levelId, MapPointLevel level, MapStageManager.Stage stage)
	{
		// Name, rewards, equipment and AI index come from the level's info, while skin, equipment
		// colour, weight and stun resistance come from the level asset's own fields. Rewards must
		// already be set on level.Info before this call for the node to carry them.
		_info.Setup(levelId, level.Info, level.Skin, level.EquipmentColor, level.UseWeight, level.StunResistance, level.Info.AiEngine);
		_stage = stage;
		_renderers = GetComponentsInChildren<Renderer>();
		// This first redraw uses the serialized lock state; MapStageManager calls Unlock with the
		// saved progress right after Setup.
		Refresh();
	}

	/// <summary>
	/// Sets up the character preview at atop of the map point
	/// </summary>
	/// <param name="preview">Character preview</param>
	public void SetCharacterPreview(GameObject preview)
	{
		_characterPreview = preview;
		// Refresh tints this EquipmentBase; without this call Refresh only updates the lock mark
		// and the stars.
		_equipmentBase = _characterPreview.GetComponent<EquipmentBase>();
	}

	/// <summary>
	/// Interacts with the world node 
	/// </summary>
	public void Interact()
	{
		// Locked nodes ignore interaction, so no info panel opens for them.
		if(!_unlocked)
		{
			return;
		}
		MapManager.Instance.ShowMapPointInfo(Info);
	}

	public void Unlock(bool unlock)
	{
		_unlocked = unlock;
		Refresh();
	}

	public void Refresh()
	{
		int stars = 0;
		if(_unlocked)
		{
			if(_equipmentBase)
			{
				_equipmentBase.ResetMaterial();
			}
			// Stars come from the save entry at this level's id; locked nodes show zero stars
			// whatever was saved.
			stars = SaveManager.Instance.GameData.LevelsData[_info.LevelId].Stars;
		}
		else
		{
			if(_equipmentBase)
			{
				_equipmentBase.SetMaterial(GameManager.Instance.GameSetup.LockedLevelMaterial, false);
			}
		}

		if(_lockIndicator)
		{
			_lockIndicator.SetActive(!_unlocked);
		}

		// Turns on the first `stars` indicators and turns off the rest. For example, 2 stars with
		// 3 indicators shows the first two; a count above the array length shows all of them.
		for (int i = 0; i < _stars.Length; i++)
		{
			var active = false;
			if(i < stars)
			{
				active = true;
			}
			_stars[i].SetActive(active);
		}
	}

	#endregion

	/// <summary>
	/// Information that should be uploaded to the GameMode information on the match (like bots)
	/// </summary>
	[Serializable]
	public class MapPointInfo
	{
		#region Variables

		/// <summary>
		/// Not serialized; set only by SetLevelId or Setup, so it is 0 until one of them runs.
		/// </summary>
		private int _levelId;
		[SerializeField] bool _automaticTitle;							//Indicates if the name should follow a specific pattern
		[SerializeField] levelType _levelType;							//Level's type
		[SerializeField] string _name;									//Level's name / Opponent's name
		[SerializeField] Sprite _icon;									//Icon
		[TextArea]
		[SerializeField] string _description;							//Level's description
		private int _experience;										//Player's reward in experience points
		[UFEStage]
		[SerializeField] string _stage;									//Level's stage

		[SerializeField] GameSetup.characterClass _opponentClass;		//Opponent's class
		[SerializeField] CharacterInfo _customCharacter;				//Custom character his costum and custom AI.

		private int _gold;												//Player's reward in coins
		private int _gems;												//Player's reward in gems
		private Color _skin;												//Skin's color
		private Color[] _customColors;
		private Color _equipmentColor;									//Equipment's color
		[Space]
		[Header("Opponent Equipment")]
		[SerializeField] [EquipmentData(EquipmentData.type.Helmet)] EquipmentData _helmet;			//Helmet
		[SerializeField] [EquipmentData(EquipmentData.type.Shield)] EquipmentData _leftWeapon;		//Left Weapon
		[SerializeField] [EquipmentData(EquipmentData.type.Weapon)] EquipmentData _rightWeapon;		//Right Weapon
		[SerializeField] [EquipmentData(EquipmentData.type.Armor)] EquipmentData _armor;			//Armor
		[SerializeField] [EquipmentData(EquipmentData.type.Accessory)] EquipmentData _accessory;	//Accessory

		[Space]
		[Header("Opponent Stats")]
		[SerializeField] private StatsUpgrade _stats;					//Stats of the opponent in percentages
		[SerializeField] [UFEAI]
		private int _ai;												//Ai

		[SerializeField] private Hair _hair;
		[SerializeField] private Color _hairColor;

		[Space]
		[Header("Rewards")]
		[Range(0, 1)]
		[SerializeField] private float _crystalRewardChance;			//Chance of getting a reward from this level

		[SerializeField] bool _useWeight;								//Indicates if this character will have physics
		[Range(0, 1)]
		[SerializeField] float _stunResistance;							//Sets a force to push back certain amount

		private int _loseXP;
		[SerializeField] private AIEngine _aiEngine = AIEngine.BananaAI;			//Indicates whatever AI engine to use
		#endregion

		/// <summary>
		/// Sets the opponent, equipment, reward and AI fields. Name, icon, description, automatic
		/// title, crystal chance, weight, stun resistance and level id keep their default values.
		/// </summary>
		public MapPointInfo(levelType levelType, int experience, GameSetup.characterClass opponentClass, CharacterInfo customCharacter, int gold, int gems, Color skin, Color equipmentColor, 
			EquipmentData helmet, EquipmentData leftWeapon, EquipmentData rightWeapon, EquipmentData armor, EquipmentData accessory, StatsUpgrade stats, 
			int ai, Hair hair, Color hairColor, string stage, AIEngine aiengine, Color[] customColors = null, int loseXP = 0)
		{
			_levelType = levelType;
			_experience = experience;
			_opponentClass = opponentClass;
			_customCharacter = customCharacter;
			_gold = gold;
			_gems = gems;
			_skin = skin;
			_equipmentColor = equipmentColor;
			_helmet = helmet;
			_leftWeapon = leftWeapon;
			_rightWeapon = rightWeapon;
			_armor = armor;
			_accessory = accessory;
			_stats = stats;
			_ai = ai;
			_hair = hair;
			_hairColor = hairColor;
			_stage = stage;
			_customColors = customColors;
			_aiEngine = aiengine;
			_loseXP = loseXP;
		}

		public void SetLevelId(int id)
		{
			_levelId = id;
		}

		/// <summary>
		/// Weighted levels get full stun resistance (1), and unweighted ones get none (0).
		/// </summary>
		public void Weighted(bool weight)
		{
			_useWeight = weight;
			if(_useWeight)
			{
				_stunResistance = 1.0f;
			}
			else
			{
				_stunResistance = 0;
			}
		}

		#region Getters/Setters

		public string Name
		{
			get
			{
				return _name;
			}
		}

		public Sprite Icon
		{
			get
			{
				return _icon;
			}
		}

		public string Description
		{
			get
			{
				return _description;
			}
		}

		public int Experience
		{
			get
			{
				return _experience;
			}
		}

		public string Stage
		{
			get
			{
				return _stage;
			}
		}

		public GameSetup.characterClass OpponentClass
		{
			get
			{
				return _opponentClass;
			}
		}

		public GameDatabase.CharacterClassSettings OpponentClassData 
		{
			get
			{
				// Looks up the class settings in the game database each time it is read.
				return GameManager.Instance.GameSetup.Database.GetClassData(OpponentClass);
			}
		}

		public int Gold
		{
			get
			{
				return _gold;
			}
		}

		public EquipmentData Helmet
		{
			get
			{
				return _helmet;
			}
		}

		public EquipmentData LeftWeapon
		{
			get
			{
				return _leftWeapon;
			}
		}

		public EquipmentData RightWeapon
		{
			get
			{
				return _rightWeapon;
			}
			set
			{
				_rightWeapon = value;
			}
		}

		public Color Skin
		{
			get
			{
				return _skin;
			}
		}

		public EquipmentData Armor
		{
			get
			{
				return _armor;
			}
		}

		public EquipmentData Accessory
		{
			get
			{
				return _accessory;
			}
		}

		public Color EquipmentColor
		{
			get
			{
				return _equipmentColor;
			}
		}

		public StatsUpgrade Stats
		{
			get
			{
				return _stats;
			}
		}

		public bool UseWeight
		{
			get
			{
				return _useWeight;
			}
		}

		public float StunResistance
		{
			get
			{
				return _stunResistance;
			}
		}

		public CharacterInfo CustomCharacter
		{
			get
			{
				return _customCharacter;
			}
		}

		public int Ai
		{
			get
			{
				return _ai;
			}
			set
			{
				_ai = value;
			}
		}

		public AIInstructionsSetExtended AiInstructions
		{
			get
			{
				// Ai is used directly as an index into the database AI list, so it must lie within
				// that list.
				return GameManager.Instance.GameSetup.Database.AIs[Ai];
			}
		}

		public bool AutomaticTitle
		{
			get
			{
				return _automaticTitle;
			}
		}

		/// <summary>
		/// Each Overal property adds one upgrade stat over the five equipment slots and skips empty
		/// slots. For example, helmet health 10 and armor health 25 with nothing else equipped
		/// gives 35.
		/// </summary>
		public float OveralHealth
		{
			get
			{
				float health = 0;
				if(Helmet)
				{
					health += Helmet.Upgrade.Health;
				}
				if(RightWeapon)
				{
					health += RightWeapon.Upgrade.Health;
				}
				if(LeftWeapon)
				{
					health += LeftWeapon.Upgrade.Health;
				}
				if(Armor)
				{
					health += Armor.Upgrade.Health;
				}
				if(Accessory)
				{
					health += Accessory.Upgrade.Health;
				}
				return health;
			}
		}

		public float OveralDamage
		{
			get
			{
				float dmg = 0;
				if(Helmet)
				{
					dmg += Helmet.Upgrade.Damage;
				}
				if(RightWeapon)
				{
					dmg += RightWeapon.Upgrade.Damage;
				}
				if(LeftWeapon)
				{
					dmg += LeftWeapon.Upgrade.Damage;
				}
				if(Armor)
				{
					dmg += Armor.Upgrade.Damage;
				}
				if(Accessory)
				{
					dmg += Accessory.Upgrade.Damage;
				}
				return dmg;
			}
		}

		public float OveralArmor
		{
			get
			{
				float armor = 0;
				if(Helmet)
				{
					armor += Helmet.Upgrade.Armor;
				}
				if(RightWeapon)
				{
					armor += RightWeapon.Upgrade.Armor;
				}
				if(LeftWeapon)
				{
					armor += LeftWeapon.Upgrade.Armor;
				}
				if(Armor)
				{
					armor += Armor.Upgrade.Armor;
				}
				if(Accessory)
				{
					armor += Accessory.Upgrade.Armor;
				}
				return armor;
			}
		}

		public float OveralCritical
		{
			get
			{
				float critical = 0;
				if(Helmet)
				{
					critical += Helmet.Upgrade.Critical;
				}
				if(RightWeapon)
				{
					critical += RightWeapon.Upgrade.Critical;
				}
				if(LeftWeapon)
				{
					critical += LeftWeapon.Upgrade.Critical;
				}
				if(Armor)
				{
					critical += Armor.Upgrade.Critical;
				}
				if(Accessory)
				{
					critical += Accessory.Upgrade.Critical;
				}
				return critical;
			}
		}

		public float OveralLifeSteal
		{
			get
			{
				float lifeSteal = 0;
				if(Helmet)
				{
					lifeSteal += Helmet.Upgrade.LifeSteal;
				}
				if(RightWeapon)
				{
					lifeSteal += RightWeapon.Upgrade.LifeSteal;
				}
				if(LeftWeapon)
				{
					lifeSteal += LeftWeapon.Upgrade.LifeSteal;
				}
				if(Armor)
				{
					lifeSteal += Armor.Upgrade.LifeSteal;
				}
				if(Accessory)
				{
					lifeSteal += Accessory.Upgrade.LifeSteal;
				}
				return lifeSteal;
			}
		}

		public float OveralCooldown
		{
			get
			{
				float cooldown = 0;
				if(Helmet)
				{
					cooldown += Helmet.Upgrade.Cooldown;
				}
				if(RightWeapon)
				{
					cooldown += RightWeapon.Upgrade.Cooldown;
				}
				if(LeftWeapon)
				{
					cooldown += LeftWeapon.Upgrade.Cooldown;
				}
				if(Armor)
				{
					cooldown += Armor.Upgrade.Cooldown;
				}
				if(Accessory)
				{
					cooldown += Accessory.Upgrade.Cooldown;
				}
				return cooldown;
			}
		}

		public levelType LevelType
		{
			get
			{
				return _levelType;
			}
			set
			{
				_levelType = value;
			}
		}

		public int Gems
		{
			get
			{
				return _gems;
			}
		}

		public int LevelId
		{
			get
			{
				return _levelId;
			}
		}

		public Hair Hair
		{
			get
			{
				return _hair;
			}
		}

		public Color HairColor
		{
			get
			{
				return _hairColor;
			}
		}

		public Color[] CustomColors
		{
			get
			{
				return _customColors;
			}
		}

		public float CrystalRewardChance
		{
			get
			{
				return _crystalRewardChance;
			}
		}

        public AIEngine AiEngine
        {
            get
            {
                return _aiEngine;
            }
        }

		public int LoseXP
		{
			get
			{
				return _loseXP;
			}
		}
        #endregion

        /// <summary>
        /// Changes the AI engine
        /// </summary>
        /// <param name="aiEngine"></param>
        public void SetAiEngine(AIEngine aiEngine)
        {
            _aiEngine = aiEngine;
        }

		/// <summary>
		/// Copies most values from another info. Custom colours and lose XP are not copied and keep
		/// this object's own values. Skin, equipment colour, weight, stun resistance and AI engine
		/// come from the arguments rather than from info.
		/// </summary>
		public void Setup(int levelId, MapPointInfo info, Color skin, Color equipmentColor, bool useWeight, float stunResistance, AIEngine aiEngine)
		{
			_levelId = levelId;
			_name = info.Name;
			_icon = info.Icon;
			_description = info.Description;
			_experience = info.Experience;
			_stage = info.Stage;
			_opponentClass = info.OpponentClass;
			_gold = info.Gold;
			_gems = info.Gems;
			_helmet = info.Helmet;
			_leftWeapon = info.LeftWeapon;
			_rightWeapon = info.RightWeapon;
			_armor = info.Armor;
			_accessory = info.Accessory;
			_skin = skin;
			_equipmentColor = equipmentColor;
			_stats = info.Stats;
			_useWeight = useWeight;
			_stunResistance = stunResistance;
            _customCharacter = info.CustomCharacter;
			_ai = info.Ai;
			_automaticTitle = info.AutomaticTitle;
			_levelType = info.LevelType;
			_crystalRewardChance = info.CrystalRewardChance;
			_hair = info.Hair;
			_hairColor = info.HairColor;
			_aiEngine = aiEngine;
		}

		/// <summary>
		/// Overwrites all three rewards at once; MapStageManager fills them from the level's count
		/// among normal or boss levels.
		/// </summary>
		public void SetRewards(int gold, int experience, int gems)
		{
			_gold = gold;
			_experience = experience;
			_gems = gems;
		}

		/// <summary>
		/// Changes only this object's name. MapStageManager calls it on a node's info after Setup
		/// so the copied name does not replace the automatic title.
		/// </summary>
		public void SetName(string name)
		{
			_name = name;
		}

		/// <summary>
		/// MapStageManager computes rewards only for Normal and Boss levels; every other type is
		/// given zero gold, experience and gems there.
		/// </summary>
		public enum levelType
		{
			Normal,				//Normal level
			Boss,				//Boss level
			Bonus,				//Bonus level for extra coins and xp
			Challenger,			//Challenger mode where levels change in difficulty to endless a scale
			Tutorial,			//Tutorial levels
			Infinite,			//Level of infinte challenger mode
			Test,				//Test level
			Training,			//Training level
			Multiplayer			//P2P local
		}

	}

}
