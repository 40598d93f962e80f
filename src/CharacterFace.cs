/*
 * Drives a character's face mesh. Each frame it sets the face texture that its FaceSet picks for
 * the controlling ControlsScript, and it recolors the face material for skins and temporary tints.
 * The first skin material and tint are stored so that later tints and material swaps can be
 * undone.
 */
using UnityEngine;

public class CharacterFace : MonoBehaviour
{
	[SerializeField]
	private MeshRenderer _faceMesh;
	[SerializeField]
	private FaceSet _faceSet;

	private ControlsScript _control;

	// Reset Color stuff
	private Material _originalMaterial;
	private EquipmentBase.TintData _originalTint;

	private void Awake()
	{
		// Instantiate gives this component its own copy of the FaceSet, so changes to it leave the
		// shared asset untouched.
		if (_faceSet)
		{
			_faceSet = Instantiate(_faceSet);
		}
	}

	public void Setup(ControlsScript control, FaceSet face)
	{
		_control = control;

		if (face)
		{
			_faceSet = Instantiate(face);
		}
	}

	public void SetSkin(Color color)
	{
		if (_faceMesh)
		{
			Material material = null;
			// Outside play mode, a new Material copied from sharedMaterial keeps the edit off the
			// shared asset. In play mode, .material already returns a separate instance for this
			// renderer.
			if (!Application.isPlaying)
			{
				material = new Material(_faceMesh.sharedMaterial);
			}
			else
			{
				material = _faceMesh.material;
			}
			material.SetColor("_NewColor", color);
			_faceMesh.material = material;

			if (_originalMaterial == null)
			{
				_originalMaterial = material;
			}

			if (_originalTint == null)
			{
				_originalTint = new EquipmentBase.TintData(color, material.GetFloat("_Range"));
			}
		}
	}

	public void Tint(Color color, float range)
	{
		if (_faceMesh)
		{
			_faceMesh.material.SetColor("_NewColor", color);
			_faceMesh.material.SetFloat("_Range", range);
		}
	}

	public void ResetTint()
	{
		if (_originalTint != null)
		{
			Tint(_originalTint.OriginalColor, _originalTint.OriginalRange);
		}
	}

	public void SetSkinMaterial(Material material)
	{
		if (_faceMesh)
		{
			_faceMesh.material = material;
		}
	}

	public void ResetSkinMaterial()
	{
		if (_faceMesh)
		{
            _faceMesh.material = _originalMaterial;
		}
	}

	private void Update()
	{
		if(!_control || !_faceSet || !_faceMesh)
		{
			return;
		}

		_faceMesh.material.mainTexture = _faceSet.GetFace(_control);
	}
}
