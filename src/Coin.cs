using UnityEngine;

/// <summary>
/// A coin object of the reward effects, pooled by GameManager (GetCoin/ReturnCoin).
/// </summary>
public class Coin : MonoBehaviour
{
}
