/*
 * References to one leaderboard row's name label, score label and transform.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LeaderboardEntry : MonoBehaviour
{
    public Text nameText;
    public Text scoreText;
    public RectTransform rectTransform;
}
