using UnityEngine;

/// <summary>
/// Sits on a skill of the skill tree and names the skill asset given to the player's fighter when
/// the skill is active.
/// </summary>
public class SkillActivationData : MonoBehaviour
{
    [SerializeField] private SpecialSkill _ability;

    public SpecialSkill Ability
    {
        get { return _ability; }
    }
}
