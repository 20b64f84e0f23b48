// Stand-in for the audio-events sample's RangedFloat: a serializable min/max pair.
using System;

[Serializable]
public struct RangedFloat
{
    public float minValue;
    public float maxValue;
}
