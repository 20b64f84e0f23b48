// Stand-in for the audio-events sample's MinMaxRangeAttribute: the inspector limits of a RangedFloat field.
using UnityEngine;

public class MinMaxRangeAttribute : PropertyAttribute
{
    public MinMaxRangeAttribute(float min, float max)
    {
        Min = min;
        Max = max;
    }

    public float Min { get; private set; }
    public float Max { get; private set; }
}
