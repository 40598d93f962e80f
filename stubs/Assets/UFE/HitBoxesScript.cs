// Stand-in for UFE (the fighting engine): the body hit boxes of a character model.
using UnityEngine;

public class HitBoxesScript : MonoBehaviour
{
    public HitBox[] hitBoxes;
}
