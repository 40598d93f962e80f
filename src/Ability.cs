/*
 * Adds nothing to SpecialSkill; the ability classes here derive from it.
 */
using UnityEngine;

public class Ability : SpecialSkill
{

}
