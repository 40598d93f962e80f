/*
 * Clears the first TrailRenderer found on this object or its children whenever the object is
 * disabled.
 */
using UnityEngine;

public class TrailReseter : MonoBehaviour {
    
    TrailRenderer _trail;
    
    void Awake()
    {
        _trail = GetComponentInChildren<TrailRenderer>();       
    }

    void OnDisable()
    {
        if (_trail)
        {
            _trail.Clear();
        }
    }
}
