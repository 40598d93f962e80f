/*
 * Has no behaviour: its Start and Update methods are empty.
 */
using UnityEngine;

public class EnemyAbilityCaster : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
