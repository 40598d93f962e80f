using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The skill tree: its skills are the SkillActivationData objects under it, and a skill is active
/// while its GameObject is active. The last one to wake is the instance.
/// </summary>
public class SkillTreeController : MonoBehaviour
{
    public static SkillTreeController instance;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The GameObjects of the active skills, in hierarchy order. Each holds a SkillActivationData.
    /// Skills are found even while the tree itself is hidden.
    /// </summary>
    public GameObject[] GetActiveSkills()
    {
        List<GameObject> skills = new List<GameObject>();
        SkillActivationData[] all = GetComponentsInChildren<SkillActivationData>(true);
        for (int i = 0; i < all.Length; i++)
        {
            if (all[i].gameObject.activeSelf)
            {
                skills.Add(all[i].gameObject);
            }
        }
        return skills.ToArray();
    }
}
