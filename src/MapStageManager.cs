/*
 * Builds the level map at start. For each stage it places a node at every configured offset from
 * the stage container, giving level ids in order across all stages and pairing them with the
 * database levels. Each node gets rewards counted from its place among normal or boss levels, an
 * optional automatic title, a mirrored scale and a lock state from saved progress. After the frame
 * ends, every stage container but the first is hidden and the lock states are read again; Refresh
 * can be called whenever progress changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapStageManager : MonoBehaviour
{
	#region Variables

	private static MapStageManager _instance;							//Instance
	[SerializeField] private Stage[] _stages = new Stage[0];			//Stages
	#endregion

	#region Properties

	/// <summary>
	/// Instance of our MapStageManager
	/// </summary>
	public static MapStageManager Instance
	{
		get
		{
			return _instance;
		}
	}

	/// <summary>
	/// Stages
	/// </summary>
	public Stage[] Stages
	{
		get
		{
			return _stages;
		}
	}

	#endregion

	#region Methods and Function

	/// <summary>
	/// During Awake
	/// </summary>
	private void Awake()
	{
		// Set with no check, so the last instance to wake replaces it, and it is null before any
		// Awake.
		_instance = this;
	}

	/// <summary>
	/// During Start
	/// </summary>
	void Start()
	{
		int normalLevels = 0;
		int bosses = 0;
		// Starts at -1 so the first position gets id 0. Ids keep counting across stages, so the
		// second stage's first node follows the first stage's last.
		int levelId = -1;

		GameSetup setup = GameManager.Instance.GameSetup;
		//Creates each stage
		for (int i = 0; i < _stages.Length; i++)
		{
			Stage stage = _stages[i];
			Vector3[] positions = stage.LevelPositions;
			Vector3 origin = stage.Container.transform.position;
			//Creates the Levels
			for (int j = 0; j < positions.Length; j++)
			{
				levelId++;
				bool unlock = true;
				// Once the ids pass the database level count, this stage's remaining positions are
				// skipped; each later stage also stops at its first position.
				if(levelId + 1 > GameManager.Instance.GameSetup.Database.Levels.Length)
				{
					break;
				}
				MapPointLevel level = GameManager.Instance.GameSetup.Database.Levels[levelId];
				if (!level)
				{
					// An empty database entry uses up its id but creates no node.
					continue;
				}

				///Should unlock the next level
				if(levelId > SaveManager.Instance.GameData.MapLevel)
				{
					// A level is open when its id is at most the saved map level; with map level
					// 3, ids 0 to 3 are open.
					unlock = false;
				}

				Vector3 point = positions[j] + origin;
				// Passing true keeps the world position; the next line then sets it to the
				// container position plus the offset.
				MapPoint point2D = Instantiate(GameManager.Instance.GameSetup.MapPointPrefab, stage.Container.transform, true);
				point2D.transform.position = point;
				stage.MapPoints.Add(point2D);

				///Rewards for level
				int gold = 0;
				int xp = 0;
				int gems = 0;
				if (level.Info.LevelType == MapPoint.MapPointInfo.levelType.Normal)
				{
					normalLevels++;
					gold = setup.BaseGoldByLevel;
					gems = setup.BaseGemsByLevel;
					// Normal levels count apart from bosses. With ExperienceByLevel 10 the third
					// normal level gives 30 xp; in Multiply mode its gold is base + 2 ×
					// GoldByLevel, while Constant mode gives the same flat bonus to every level.
					xp = normalLevels * setup.ExperienceByLevel;
					if (setup.GoldByLevelMode == GameSetup.rewardByMode.Constant)
					{
						gold += setup.GoldByLevel;
					}
					else if (setup.GoldByLevelMode == GameSetup.rewardByMode.Multiply)
					{
						gold += (normalLevels - 1) * setup.GoldByLevel;
					}

					if (setup.GemsByLevelMode == GameSetup.rewardByMode.Constant)
					{
						gems += setup.GemsByLevel;
					}
					else if (setup.GemsByLevelMode == GameSetup.rewardByMode.Multiply)
					{
						gems += (normalLevels - 1) * setup.GemsByLevel;
					}
				}
				else if (level.Info.LevelType == MapPoint.MapPointInfo.levelType.Boss)
				{
					bosses++;
					gold = setup.BaseGoldByBoss;
					gems = setup.BaseGemsByBoss;
					// Bosses are counted separately from normal levels. With ExperienceByBoss 100
					// the second boss gives 200 xp, and in Multiply mode its gold is
					// BaseGoldByBoss plus one GoldByBoss.
					xp = bosses * setup.ExperienceByBoss;
					if (setup.GoldByBossMode == GameSetup.rewardByMode.Constant)
					{
						gold += setup.GoldByBoss;
					}
					else if (setup.GoldByBossMode == GameSetup.rewardByMode.Multiply)
					{
						gold += (bosses - 1) * setup.GoldByBoss;
					}

					if (setup.GemsByBossMode == GameSetup.rewardByMode.Constant)
					{
						gems += setup.GemsByBoss;
					}
					else if (setup.GemsByBossMode == GameSetup.rewardByMode.Multiply)
					{
						gems += (bosses - 1) * setup.GemsByBoss;
					}
				}

				// Rewards are stored on the level asset's info before Setup copies them into the
				// node; level types other than Normal and Boss store zeros.
				level.Info.SetRewards(gold, xp, gems);

				point2D.Setup(levelId, level , stage);
				if(point2D.Info.AutomaticTitle)
				{
					// Runs after Setup because Setup copies the asset's name into the node. Ids
					// start at zero, so id 0 is titled "Level 1".
					point2D.Info.SetName("Level " + (levelId + 1));
				}
				//Characters will face right and not left
				point2D.transform.localScale = new Vector3(-point2D.transform.localScale.x, point2D.transform.localScale.y, point2D.transform.localScale.z);
				point2D.Unlock(unlock);
			}
		}

		///Hiding Stages
		StartCoroutine(hideStages());
	}

	IEnumerator hideStages()
	{
		// Only the first stage stays visible. The others are hidden once the frame ends, and then
		// every node's lock state is read again.
		yield return new WaitForEndOfFrame();
		///Hiding Stages
		for (int i = 0; i < _stages.Length; i++)
		{
			if(i ==0)
			{
				continue;
			}
			_stages[i].Container.SetActive(false);
		}

		Refresh();
	}

	/// <summary>
	/// Refreshes the map point
	/// </summary>
	public void Refresh()
	{
		///Refresh stages
		for (int i = 0; i < _stages.Length; i++)
		{
			Stage stage = _stages[i];
			for (int j = 0; j < stage.MapPoints.Count; j++)
			{
				MapPoint point = stage.MapPoints[j];
				bool unlock = true;
				// Same rule as in Start: a node is unlocked when its id is at most the saved map
				// level.
				if (point.Info.LevelId > SaveManager.Instance.GameData.MapLevel)
				{
					unlock = false;
				}
				point.Unlock(unlock);
			}
		}
	}

	#endregion

	//Draws some gizmos to display the map
	private void OnDrawGizmosSelected()
	{
		for (int i = 0; i < _stages.Length; i++)
		{
			Stage stage = _stages[i];
			Vector3 origin = stage.Container.transform.position;
			Color color = Color.white;
			if(stage.LevelPositions!=null)
			{
				for (int j = 0; j < stage.LevelPositions.Length; j++)
				{
					Vector3 position = stage.LevelPositions[j];
					Vector3 point = origin + position;
					color = Color.yellow;
					Gizmos.color = color;
					Gizmos.DrawWireSphere(point, 2);
					color.a = 0.5f;
					Gizmos.color = color;
					Gizmos.DrawSphere(point, 2);
					Gizmos.DrawLine(origin, point);
				}
			}

			///Draws Boundaries
			color = Color.black;
			Gizmos.color = color;
			// Each limit is drawn as a dark box 10000 units wide. One covers everything from
			// origin + LeftLimit toward +x, the other everything from origin − RightLimit toward
			// −x, and the span between them stays clear.
			Vector3 left = origin + new Vector3(stage.LeftLimit, 0, 0);
			Vector3 right = origin + new Vector3(-stage.RightLimit, 0, 0);
			float distance = 10000;
			Vector3 roof = new Vector3(distance, 10000, 10000);
			color.a = 0.8f;
			Gizmos.color = color;
			Gizmos.DrawCube(left + Vector3.right * distance * 0.5f, roof);
			Gizmos.DrawCube(right + Vector3.left * distance * 0.5f, roof);

		}
	}

	[Serializable]
	public class Stage
	{
		[SerializeField] private string _name;									//Stage's name
		[SerializeField] private GameObject _container;						//Stage's container
		[SerializeField] private float _leftLimit;
		[SerializeField] private float _rightLimit;

		[Space]
		[Header("Stages Link")]
		[SerializeField] private MapManager.transitionType _previousTransition;
		[SerializeField] private MapManager.transitionType _nextTransition;

		[Space]
		[Header("Levels")]
		[SerializeField] private Vector3[] _levelPositions = new Vector3[0];	//Positions for the levels
		/// <summary>
		/// Not serialized and filled only by Start, so it is empty until Start has run.
		/// </summary>
		private List<MapPoint> _mapPoints = new List<MapPoint>();				//MapPoints in the stage

		#region Properties

		/// <summary>
		/// Stage´s name
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
		}

		/// <summary>
		/// Map Points
		/// </summary>
		public List<MapPoint> MapPoints
		{
			get
			{
				return _mapPoints;
			}
		}

		/// <summary>
		/// Left limit
		/// </summary>
		public float LeftLimit
		{
			get
			{
				return _leftLimit;
			}
		}

		/// <summary>
		/// Right limit
		/// </summary>
		public float RightLimit
		{
			get
			{
				return _rightLimit;
			}
		}

		/// <summary>
		/// Level positions
		/// </summary>
		public Vector3[] LevelPositions
		{
			get
			{
				return _levelPositions;
			}
		}

		/// <summary>
		/// Container of this stage
		/// </summary>
		public GameObject Container
		{
			get
			{
				return _container;
			}
		}

		public MapManager.transitionType PreviousTransition
		{
			get
			{
				return _previousTransition;
			}
		}

		public MapManager.transitionType NextTransition
		{
			get
			{
				return _nextTransition;
			}
		}

		#endregion
	}
}
