/*
 * Gathers a character's five equipment slots, skin renderer, face, hair and extra renderers under
 * one component and passes each request on to them. Slots get this component as their owner in
 * Awake, then receive control, color, material and tint calls, and private helpers sum them into
 * overall stats, counting missing slots or slots without data as zero. Hair is instantiated under
 * a container, and its renderers are kept for color, tint and material swaps. The first SetSkin,
 * SetHairColor and TintRenderers calls and Start record the original colors, ranges and materials,
 * so the Reset methods restore only what those calls recorded.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipmentBase : MonoBehaviour
{
	[SerializeField]
	private GameSetup.characterClass _class;

	[Space]
	[SerializeField]
	private EquipmentSlot _helmet;
	[SerializeField]
	private EquipmentSlot _leftWeapon;
	[SerializeField]
	private EquipmentSlot _rightWeapon;
	[SerializeField]
	private EquipmentSlot _armor;
	[SerializeField]
	private EquipmentSlot _accessory;
	/// <summary>
	/// Current hair style; its instantiated prefab is held in _hairObject and destroyed on the next
	/// SetHair.
	/// </summary>
	private Hair _hair;
	private GameObject _hairObject;

	[Space]
	[SerializeField]
	private Renderer _skin;
	[SerializeField]
	private CharacterFace _face;
	[SerializeField]
	private GameObject _hairContainer;
	[SerializeField]
	private Renderer[] _extraRenderers;
	[SerializeField]
	private Body _body;

	#region Map

	[Space]
	[Header("Map")]
	[SerializeField]
	private float _mapRotationOffset;

	#endregion

	/// <summary>
	/// Starts empty, so the hair color, tint and material methods do nothing until SetHair has
	/// instantiated a style that has renderers.
	/// </summary>
	private Renderer[] _hairRenderers = new Renderer[0];
	/// <summary>
	/// The material shared by all hair renderers after the first SetHairColor; ResetHairMaterial
	/// assigns it back.
	/// </summary>
	private Material _originalHairMaterial;

	/// <summary>
	/// Skin color and range captured by the first SetSkin call; while it is null, ResetTint leaves
	/// the skin as it is.
	/// </summary>
	private TintData _skinTint;
	private TintData _hairTint;
	/// <summary>
	/// Null until the first TintRenderers call, which fills one entry per extra renderer in the
	/// same order.
	/// </summary>
	private TintData[] _extraRenderersTint;

	/// <summary>
	/// Filled in Start from _extraRenderers; it is empty before that, so material swaps on extra
	/// renderers have no effect until Start has run.
	/// </summary>
	private RendererData[] _renderersData = new RendererData[0];

	#region Accessors

	public Vector3 Center
	{
		get
		{
			// Body.Center is read as forward on x, up on y and right on z; for example a center of
			// (1, 2, 3) gives position + forward*1 + right*3 + up*2. The offset follows the
			// transform's rotation, but because these direction vectors have unit length, scale
			// does not affect it.
			var center = transform.forward * _body.Center.x;
			center += transform.right * _body.Center.z;
			center += transform.up * _body.Center.y;
			return transform.position + center;
		}
	}

	public float Size
	{
		get
		{
			return _body.Size;
		}
	}

	public float OveralLife
	{
		get
		{
			// Sums the five slots through GetEquipmentHealth; for example a helmet giving 10 and
			// armor giving 25, with the other slots empty or without data, returns 35. The other
			// Overal totals below follow the same pattern.
			float life = 0;
			life += GetEquipmentHealth(Helmet);
			life += GetEquipmentHealth(LeftWeapon);
			life += GetEquipmentHealth(RightWeapon);
			life += GetEquipmentHealth(Armor);
			life += GetEquipmentHealth(Accessory);

			return life;
		}
	}

	public float OveralDamage
	{
		get
		{
			float damage = 0;
			damage += GetEquipmentDamage(Helmet);
			damage += GetEquipmentDamage(LeftWeapon);
			damage += GetEquipmentDamage(RightWeapon);
			damage += GetEquipmentDamage(Armor);
			damage += GetEquipmentDamage(Accessory);

			return damage;
		}
	}

	public float OveralArmor
	{
		get
		{
			float armor = 0;
			armor += GetEquipmentArmor(Helmet);
			armor += GetEquipmentArmor(LeftWeapon);
			armor += GetEquipmentArmor(RightWeapon);
			armor += GetEquipmentArmor(Armor);
			armor += GetEquipmentArmor(Accessory);

			return armor;
		}
	}

	public float OveralCritical
	{
		get
		{
			float critical = 0;
			critical += GetEquipmentCritical(Helmet);
			critical += GetEquipmentCritical(LeftWeapon);
			critical += GetEquipmentCritical(RightWeapon);
			critical += GetEquipmentCritical(Armor);
			critical += GetEquipmentCritical(Accessory);

			return critical;
		}
	}

	public float OveralLifesteal
	{
		get
		{
			float lifesteal = 0;
			lifesteal += GetEquipmentLifesteal(Helmet);
			lifesteal += GetEquipmentLifesteal(LeftWeapon);
			lifesteal += GetEquipmentLifesteal(RightWeapon);
			lifesteal += GetEquipmentLifesteal(Armor);
			lifesteal += GetEquipmentLifesteal(Accessory);

			return lifesteal;
		}
	}

	public float OveralCooldown
	{
		get
		{
			float cooldown = 0;
			cooldown += GetEquipmentCooldown(Helmet);
			cooldown += GetEquipmentCooldown(LeftWeapon);
			cooldown += GetEquipmentCooldown(RightWeapon);
			cooldown += GetEquipmentCooldown(Armor);
			cooldown += GetEquipmentCooldown(Accessory);

			return cooldown;
		}
	}

	public EquipmentSlot Helmet
	{
		get
		{
			return _helmet;
		}
	}

	public EquipmentSlot LeftWeapon
	{
		get
		{
			return _leftWeapon;
		}
	}

	public EquipmentSlot RightWeapon
	{
		get
		{
			return _rightWeapon;
		}
	}

	public EquipmentSlot Armor
	{
		get
		{
			return _armor;
		}
	}

	public EquipmentSlot Accessory
	{
		get
		{
			return _accessory;
		}
	}

	public GameSetup.characterClass Class
	{
		get
		{
			return _class;
		}
	}

	public CharacterFace Face
	{
		get
		{
			return _face;
		}
	}

	public float MapRotationOffset
	{
		get
		{
			return _mapRotationOffset;
		}
	}

	#endregion

	private void Awake()
	{
		// Unity's bool conversion treats unassigned and destroyed slots as missing, so every slot
		// loop in this class skips them instead of throwing. Running in Awake, this gives each
		// slot its owner before any Start method runs.
		if (Helmet)
		{
			Helmet.Setup(this);
		}
		if (LeftWeapon)
		{
			LeftWeapon.Setup(this);
		}
		if (RightWeapon)
		{
			RightWeapon.Setup(this);
		}
		if (Armor)
		{
			Armor.Setup(this);
		}
		if (Accessory)
		{
			Accessory.Setup(this);
		}
	}

	private void Start()
	{
		// Records each extra renderer's material at Start, so ResetRenderersMaterial can restore
		// it after SetRenderersMaterial.
		List<RendererData> rendererData = new List<RendererData>();
		for (int i = 0; i < _extraRenderers.Length; i++)
		{
			RendererData data = new RendererData(_extraRenderers[i]);
			rendererData.Add(data);
		}
		_renderersData = rendererData.ToArray();
	}

	/// <summary>
	/// Joins the curses of the present slots in the order helmet, left weapon, right weapon, armor,
	/// accessory; duplicates are kept, and an empty array is returned when no slot is present.
	/// </summary>
	public Curse[] GetCurses()
	{
		List<Curse> curses = new List<Curse>();

		if (Helmet)
		{
			curses.AddRange(Helmet.Curses);
		}

		if (LeftWeapon)
		{
			curses.AddRange(LeftWeapon.Curses);
		}

		if (RightWeapon)
		{
			curses.AddRange(RightWeapon.Curses);
		}

		if (Armor)
		{
			curses.AddRange(Armor.Curses);
		}

		if (Accessory)
		{
			curses.AddRange(Accessory.Curses);
		}

		return curses.ToArray();
	}

	#region Overall Stats

	private float GetEquipmentHealth(EquipmentSlot equipment)
	{
		float health = 0;
		// Both the slot and its EquipmentData must exist, otherwise the slot adds zero; the
		// helpers below use the same guard.
		if (equipment && equipment.EquipmentData)
		{
			health += equipment.OverallHealth;
		}
		return health;
	}

	private float GetEquipmentDamage(EquipmentSlot equipment)
	{
		float damage = 0;
		if (equipment && equipment.EquipmentData)
		{
			damage += equipment.OverallDamage;
		}
		return damage;
	}

	private float GetEquipmentArmor(EquipmentSlot equipment)
	{
		float armor = 0;
		if (equipment && equipment.EquipmentData)
		{
			armor += equipment.OverallArmor;
		}
		return armor;
	}

	private float GetEquipmentCritical(EquipmentSlot equipment)
	{
		float critical = 0;
		if (equipment && equipment.EquipmentData)
		{
			critical += equipment.OverallCritical;
		}
		return critical;
	}

	private float GetEquipmentLifesteal(EquipmentSlot equipment)
	{
		float lifesteal = 0;
		if (equipment && equipment.EquipmentData)
		{
			lifesteal += equipment.OverallLifeSteal;
		}
		return lifesteal;
	}

	private float GetEquipmentCooldown(EquipmentSlot equipment)
	{
		float cooldown = 0;
		if (equipment && equipment.EquipmentData)
		{
			cooldown += equipment.OverallCooldown;
		}
		return cooldown;
	}

	#endregion

	/// <summary>
	/// Applies control through the two-argument overload first, then colors every present slot and
	/// sets up the face again, this time with the given face set.
	/// </summary>
	public void SetControl(ControlsScript control, Color color, FaceSet face)
	{
		SetControl(control);

		if (Helmet)
		{
			Helmet.SetColor(color);
		}
		if (LeftWeapon)
		{
			LeftWeapon.SetColor(color);
		}
		if (RightWeapon)
		{
			RightWeapon.SetColor(color);
		}
		if (Armor)
		{
			Armor.SetColor(color);
		}
		if (Accessory)
		{
			Accessory.SetColor(color);
		}

		if (Face)
		{
			Face.Setup(control, face);
		}
	}

	/// <summary>
	/// Hands control to each present slot and to the face; face stays null when only control is
	/// passed.
	/// </summary>
	public void SetControl(ControlsScript control, FaceSet face = null)
	{
		if (Helmet)
		{
			Helmet.SetControl(control);
		}
		if (LeftWeapon)
		{
			LeftWeapon.SetControl(control);
		}
		if (RightWeapon)
		{
			RightWeapon.SetControl(control);
		}
		if (Armor)
		{
			Armor.SetControl(control);
		}
		if (Accessory)
		{
			Accessory.SetControl(control);
		}

		if (Face)
		{
			Face.Setup(control, face);
		}
	}

	public void SetSkin(Color color)
	{
		if (_skin)
		{
			// The skin color and range properties depend on class: male uses _NewColor and _Range,
			// every other class uses _NewColor2 and _Range2. Tint and ResetTint choose the same
			// way.
			string colorSlot = "_NewColor2";
			string colorRange = "_Range2";
			if (_class == GameSetup.characterClass.male)
			{
				colorSlot = "_NewColor";
				colorRange = "_Range";
			}

			Material material = null;
			// Outside play mode a new material is built from the shared one and assigned; at play
			// time Renderer.material returns this renderer's own instance, which is edited in
			// place.
			if (!Application.isPlaying)
			{
				material = new Material(_skin.sharedMaterial);
			}
			else
			{
				material = _skin.material;
			}
			material.SetColor(colorSlot, color);

			_skin.material = material;
			// Only the first call records the original: the color is the one passed in and the
			// range is read from the material, so later SetSkin calls do not change what ResetTint
			// restores.
			if (_skinTint == null)
			{
				_skinTint = new TintData(color, material.GetFloat(colorRange));
			}
		}
		// The face is updated even when there is no skin renderer.
		if (Face)
		{
			Face.SetSkin(color);
		}
	}

	public void SetupSlots()
	{
		if (Helmet)
		{
			Helmet.Setup(this);
		}
		if (LeftWeapon)
		{
			LeftWeapon.Setup(this);
		}
		if (RightWeapon)
		{
			RightWeapon.Setup(this);
		}
		if (Armor)
		{
			Armor.Setup(this);
		}
		if (Accessory)
		{
			Accessory.Setup(this);
		}
	}

	public void SetHair(int hairId)
	{
		// Negative ids, and ids at or beyond the number of hair styles, leave the current hair
		// unchanged; for example with five styles, id 2 loads style 2 and id 7 does nothing.
		if (hairId > -1)
		{
			for (int i = 0; i < GameManager.Instance.GameSetup.Database.HairStyles.Length; i++)
			{
				if (hairId == i)
				{
					Hair hair = GameManager.Instance.GameSetup.Database.HairStyles[i];
					SetHair(hair);
					break;
				}
			}
		}
	}

	public void SetHairColor(Color color)
	{
		if (_hairRenderers.Length > 0)
		{
			Material material = null;
			// One material is built from, or taken from, the first hair renderer and shared by all
			// of them, so every hair renderer ends up with the same color.
			if (!Application.isPlaying)
			{
				material = new Material(_hairRenderers[0].sharedMaterial);
			}
			else
			{
				material = _hairRenderers[0].material;
			}

			material.SetColor("_NewColor", color);

			for (int i = 0; i < _hairRenderers.Length; i++)
			{
				_hairRenderers[i].material = material;
			}

			// The original material and the hair tint are recorded only on the first call that
			// finds renderers, and they are kept through later calls and hair swaps.
			if (_originalHairMaterial == null)
			{
				_originalHairMaterial = material;
			}

			if (_hairTint == null)
			{
				_hairTint = new TintData(color, material.GetFloat("_Range"));
			}
		}
	}

	/// <summary>
	/// This writes "_Range", the property the range saved in _hairTint is read from.
	/// </summary>
	public void TintHair(Color color, float range)
	{
		for (int i = 0; i < _hairRenderers.Length; i++)
		{
			_hairRenderers[i].material.SetColor("_NewColor", color);
			_hairRenderers[i].material.SetFloat("_Range", range);
		}
	}

	public void ResetHairTint()
	{
		// Without an earlier SetHairColor there is no recorded tint, and the hair stays tinted.
		if (_hairTint != null)
		{
			TintHair(_hairTint.OriginalColor, _hairTint.OriginalRange);
		}
	}

	public void SetHairMaterial(Material material)
	{
		for (int i = 0; i < _hairRenderers.Length; i++)
		{
			_hairRenderers[i].material = material;
		}
	}

	public void ResetHairMaterial()
	{
		for (int i = 0; i < _hairRenderers.Length; i++)
		{
			// Restores the material recorded by the first SetHairColor call, not whatever the
			// renderers held before SetHairMaterial.
			_hairRenderers[i].material = _originalHairMaterial;
		}
	}

	/// <summary>
	/// The hair is swapped only when a container exists; a null hair just removes the current one
	/// and leaves no hair renderers.
	/// </summary>
	public void SetHair(Hair hair)
	{
		if (!_hairContainer)
		{
			return;
		}

		if (_hairObject)
		{
			Destroy(_hairObject);
			_hairRenderers = new Renderer[0];
		}

		_hair = hair;

		if (_hair)
		{
			GameObject hairPrefab = _hair.Visual.LoadAsset();
			_hairObject = Instantiate(hairPrefab, _hairContainer.transform);
			// The new instance sits at the container's origin.
			_hairObject.transform.localPosition = Vector3.zero;
			_hairRenderers = _hairObject.GetComponentsInChildren<Renderer>();
		}
	}

	public void DisplayHair(bool display)
	{
		// Hides or shows the whole container rather than only the current hair object.
		if (_hairContainer)
		{
			_hairContainer.SetActive(display);
		}
	}

	#region Renderers

	public void SetRenderersMaterial(Material material)
	{
		for (int i = 0; i < _renderersData.Length; i++)
		{
			_renderersData[i].SetMaterial(material);
		}
	}

	public void ResetRenderersMaterial()
	{
		for (int i = 0; i < _renderersData.Length; i++)
		{
			_renderersData[i].ResetMaterial();
		}
	}

	public void TintRenderers(Color color, float range)
	{
		// The first call records each extra renderer's current _NewColor and _Range, and later
		// calls keep that record, so ResetRenderersTint returns to the state before the first
		// tint.
		if (_extraRenderersTint == null)
		{
			_extraRenderersTint = new TintData[_extraRenderers.Length];

			for (int i = 0; i < _extraRenderersTint.Length; i++)
			{
				_extraRenderersTint[i] = new TintData(_extraRenderers[i].material.GetColor("_NewColor"), _extraRenderers[i].material.GetFloat("_Range"));
			}
		}

		for (int i = 0; i < _extraRenderers.Length; i++)
		{
			_extraRenderers[i].material.SetColor("_NewColor", color);
			_extraRenderers[i].material.SetFloat("_Range", range);
		}
	}

	public void ResetRenderersTint()
	{
		// Does nothing if TintRenderers has never run.
		if (_extraRenderersTint != null)
		{
			for (int i = 0; i < _extraRenderersTint.Length; i++)
			{
				_extraRenderers[i].material.SetColor("_NewColor", _extraRenderersTint[i].OriginalColor);
				_extraRenderers[i].material.SetFloat("_Range", _extraRenderersTint[i].OriginalRange);
			}
		}
	}

	#endregion

	public void EnableTrail(bool enable)
	{
		if (Helmet)
		{
			Helmet.EnableTrail(enable);
		}
		if (LeftWeapon)
		{
			LeftWeapon.EnableTrail(enable);
		}
		if (RightWeapon)
		{
			RightWeapon.EnableTrail(enable);
		}
		if (Armor)
		{
			Armor.EnableTrail(enable);
		}
		if (Accessory)
		{
			Accessory.EnableTrail(enable);
		}
	}

	#region Colors

	public void SetColor(Color color)
	{
		if (Helmet)
		{
			Helmet.SetColor(color);
		}
		if (LeftWeapon)
		{
			LeftWeapon.SetColor(color);
		}
		if (RightWeapon)
		{
			RightWeapon.SetColor(color);
		}
		if (Armor)
		{
			Armor.SetColor(color);
		}
		if (Accessory)
		{
			Accessory.SetColor(color);
		}

		// The face takes the color as its skin while the skin renderer is left alone; the hair
		// gets the same color through SetHairColor.
		if (Face)
		{
			Face.SetSkin(color);
		}

		SetHairColor(color);
	}

	public void SetMaterial(Material material, bool tintSkin = false)
	{
		if (Helmet)
		{
			Helmet.SetMaterial(material);
		}
		if (LeftWeapon)
		{
			LeftWeapon.SetMaterial(material);
		}
		if (RightWeapon)
		{
			RightWeapon.SetMaterial(material);
		}
		if (Armor)
		{
			// With tintSkin the armor keeps its own material and only takes the material's main
			// color.
			if (tintSkin)
			{
				Armor.SetColor(material.color);
			}
			else
			{
				Armor.SetMaterial(material);
			}
		}
		if (Accessory)
		{
			Accessory.SetMaterial(material);
		}

		if (Face)
		{
			Face.SetSkinMaterial(material);
		}

		// Hair and extra renderers get the same material; ResetMaterial undoes every swap made
		// here.
		SetHairMaterial(material);
		SetRenderersMaterial(material);
	}

	public void Tint(Color color, float range)
	{
		// Writes color and range into the class-chosen skin properties and records nothing, so
		// ResetTint can restore the skin only if SetSkin ran earlier.
		if (_skin)
		{
			string colorSlot = "_NewColor2";
			string colorRange = "_Range2";
			if (_class == GameSetup.characterClass.male)
			{
				colorSlot = "_NewColor";
				colorRange = "_Range";
			}
			_skin.material.SetColor(colorSlot, color);
			_skin.material.SetFloat(colorRange, range);
		}

		TintHair(color, range);
		TintRenderers(color, range);

		if (Helmet)
		{
			Helmet.Tint(color, range);
		}
		if (LeftWeapon)
		{
			LeftWeapon.Tint(color, range);
		}
		if (RightWeapon)
		{
			RightWeapon.Tint(color, range);
		}
		if (Armor)
		{
			Armor.Tint(color, range);
		}
		if (Accessory)
		{
			Accessory.Tint(color, range);
		}

		if (Face)
		{
			Face.Tint(color, range);
		}
	}

	public void ResetTint()
	{
		// Restores skin, slots, face, hair and extra renderers in that order; skin, hair and extra
		// renderers are restored only if their originals were recorded.
		if (_skinTint != null && _skin)
		{
			string colorSlot = "_NewColor2";
			string colorRange = "_Range2";
			if (_class == GameSetup.characterClass.male)
			{
				colorSlot = "_NewColor";
				colorRange = "_Range";
			}

			_skin.material.SetColor(colorSlot, _skinTint.OriginalColor);
			_skin.material.SetFloat(colorRange, _skinTint.OriginalRange);
		}

		if (Helmet)
		{
			Helmet.ResetTint();
		}
		if (LeftWeapon)
		{
			LeftWeapon.ResetTint();
		}
		if (RightWeapon)
		{
			RightWeapon.ResetTint();
		}
		if (Armor)
		{
			Armor.ResetTint();
		}
		if (Accessory)
		{
			Accessory.ResetTint();
		}

		if (Face)
		{
			Face.ResetTint();
		}

		ResetHairTint();
		ResetRenderersTint();
	}

	public void ResetMaterial()
	{
		if (Helmet)
		{
			Helmet.ResetMaterial();
		}
		if (LeftWeapon)
		{
			LeftWeapon.ResetMaterial();
		}
		if (RightWeapon)
		{
			RightWeapon.ResetMaterial();
		}
		if (Armor)
		{
			Armor.ResetMaterial();
		}
		if (Accessory)
		{
			Accessory.ResetMaterial();
		}
		if (Face)
		{
			Face.ResetSkinMaterial();
		}

		ResetHairMaterial();
		ResetRenderersMaterial();
	}

	#endregion

	public void Attack()
	{
		if (Helmet)
		{
			Helmet.Attack();
		}
		if (LeftWeapon)
		{
			LeftWeapon.Attack();
		}
		if (RightWeapon)
		{
			RightWeapon.Attack();
		}
		if (Armor)
		{
			Armor.Attack();
		}
		if (Accessory)
		{
			Accessory.Attack();
		}
	}

	public void ClearEquipment()
	{
		if (Helmet)
		{
			Helmet.Unequip();
		}
		if (LeftWeapon)
		{
			LeftWeapon.Unequip();
		}
		if (RightWeapon)
		{
			RightWeapon.Unequip();
		}
		if (Armor)
		{
			Armor.Unequip();
		}
		if (Accessory)
		{
			Accessory.Unequip();
		}
	}

	private void OnDrawGizmos()
	{
		var color = Color.red;
		color.a = 0.4f;
		Gizmos.color = color;

		// Draws a translucent red sphere at Center, using Size as its diameter.
		Gizmos.DrawSphere(Center, _body.Size * 0.5f);
	}

	#region Updates

	/// <summary>
	/// This is not a Unity message, so it runs only when something calls it; it passes the step on
	/// to each present slot through the fields directly.
	/// </summary>
	public void DoFixedUpdate()
	{
		if (_helmet)
		{
			_helmet.DoFixedUpdate();
		}
		if (_leftWeapon)
		{
			_leftWeapon.DoFixedUpdate();
		}
		if (_rightWeapon)
		{
			_rightWeapon.DoFixedUpdate();
		}
		if (_armor)
		{
			_armor.DoFixedUpdate();
		}
		if (_accessory)
		{
			_accessory.DoFixedUpdate();
		}
	}

	#endregion

	#region Types

	/// <summary>
	/// Remembers a renderer's material at construction, so it can be swapped and later put back.
	/// </summary>
	[System.Serializable]
	public class RendererData
	{
		private Renderer _renderer;
		private Material _originalMaterial;

		public RendererData(Renderer renderer)
		{
			_renderer = renderer;
			_originalMaterial = _renderer.material;
		}

		public void SetMaterial(Material material)
		{
			_renderer.material = material;
		}

		public void ResetMaterial()
		{
			_renderer.material = _originalMaterial;
		}
	}

	/// <summary>
	/// An unchangeable pair of color and range, recorded before tinting and read by the reset
	/// methods.
	/// </summary>
	[System.Serializable]
	public class TintData
	{
		private Color _originalColor;
		private float _originalRange;

		public TintData(Color color, float range)
		{
			_originalColor = color;
			_originalRange = range;
		}

		public Color OriginalColor
		{
			get
			{
				return _originalColor;
			}
		}

		public float OriginalRange
		{
			get
			{
				return _originalRange;
			}
		}
	}

	/// <summary>
	/// Body center offset and size set in the inspector; Center on the component reads its axes as
	/// forward, up and right, and the gizmo uses size as a diameter.
	/// </summary>
	[System.Serializable]
	public class Body
	{
		[SerializeField]
		private Vector3 _center;
		[SerializeField]
		private float _size;

		public Vector3 Center
		{
			get
			{
				return _center;
			}
		}

		public float Size
		{
			get
			{
				return _size;
			}
		}
	}

	#endregion
}
