using UnityEngine;

/// <summary>
/// Marks a character's idle face animation for menus and previews. GameManager removes it from
/// both fighters when a fight begins, so the fighter's FaceSet drives the face instead.
/// </summary>
public class RandomAnimation : MonoBehaviour
{
}
