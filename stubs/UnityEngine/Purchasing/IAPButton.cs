// Stand-in for the Unity engine (UnityEngine.Purchasing, global type): IAPButton, the purchase button component (as GameSetup names it); it holds nothing.
using UnityEngine;

public class IAPButton : MonoBehaviour
{
}
