using UnityEngine;

/// <summary>
/// A chest object of the reward effects, pooled by GameManager (GetChest/ReturnChest).
/// </summary>
public class ChestItem : MonoBehaviour
{
}
