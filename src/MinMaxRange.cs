using System;
using UnityEngine;

/// <summary>
/// A float range stored as given (nothing checks that Min is below Max). The inspector limits come
/// from MinMaxRangeAttribute, written out in full on the fields because this class is no attribute.
/// </summary>
[Serializable]
public class MinMaxRange
{
    [SerializeField] private float _min;
    [SerializeField] private float _max;

    public MinMaxRange()
    {
    }

    public MinMaxRange(float min, float max)
    {
        _min = min;
        _max = max;
    }

    public float Min
    {
        get { return _min; }
    }

    public float Max
    {
        get { return _max; }
    }
}
