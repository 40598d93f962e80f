/*
 * Adds nothing to SpecialSkill; the curse classes here derive from it.
 */
using UnityEngine;

public class Curse : SpecialSkill
{

}
