using UnityEngine;

/// <summary>
/// Rozsirujici metody pro bezne typy. In the global namespace, so every file sees them without a
/// using.
/// </summary>
public static class ExtensionForCommon
{
    /// <summary>
    /// Unity null check as a method: a destroyed object also counts as null.
    /// </summary>
    public static bool IsNull(this Object pObject)
    {
        return pObject == null;
    }

    /// <summary>
    /// Unity null check as a method: a destroyed object also counts as null.
    /// </summary>
    public static bool IsNotNull(this Object pObject)
    {
        return pObject != null;
    }

    /// <summary>
    /// Vrati kopii vektoru se zadanymi slozkami nahrazenymi, e.g. Set(v, y: 0) drops v to the ground
    /// plane.
    /// </summary>
    public static Vector3 Set(this Vector3 pVector, float? x = null, float? y = null, float? z = null)
    {
        if (x.HasValue)
            pVector.x = x.Value;
        if (y.HasValue)
            pVector.y = y.Value;
        if (z.HasValue)
            pVector.z = z.Value;
        return pVector;
    }
}
