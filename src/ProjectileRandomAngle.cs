/*
 * Adds a random angle to the projectile at the end of the frame it starts in, and again each time
 * it is re-enabled.
 */
using UnityEngine;
using System.Collections;

public class ProjectileRandomAngle : MonoBehaviour
{
    ProjectileMoveScript _projectile;
    bool _setup;

    [SerializeField] int _randomRotation = 45;

    private void Start()
    {
        InitSetup();
        StartCoroutine(Setup());
    }

    private void OnEnable()
    {
        // The first OnEnable runs before Start, so the turn waits until Start has cached the
        // projectile.
        if (_setup)
        {
            StartCoroutine(Setup());
        }
    }

    void InitSetup ()
    {
        if (_setup)
        {
            return;
        }

        _setup = true;
        _projectile = GetComponent<ProjectileMoveScript>();
    }

    IEnumerator Setup ()
    {
        yield return new WaitForEndOfFrame();

        _projectile.AddAngle(UFE.Random.Next(-_randomRotation, _randomRotation));
    }

}
