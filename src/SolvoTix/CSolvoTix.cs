using System;
using UnityEngine;


namespace SolvoTix
{
  /// <summary>
  /// Mnou definované metody pro hru
  /// </summary>
  public static class CSolvoTix
  {
    /// <summary>
    /// Testuje jestli je objekt null a pokud ano tak vypíše pMessageText.
    /// </summary>
    /// <param name="pObject">Objekt který se testuje.</param>
    /// <param name="pMessageText">Zpráva která se vypíše.</param>
    public static bool TestIsNull(UnityEngine.Object pObject, string pMessageText = "!! Object is null")
    {
      // Uses Unity's overloaded null check, so a destroyed object also counts as null and logs the
      // warning.
      if (pObject == null)
      {
        CDebug.LogWarning(pMessageText);
        return true;
      }
      return false;
    }
    /// <summary>
    /// Shows the cursor, restores the default cursor image and unlocks it, so the pointer is free
    /// for menus or other windows.
    /// </summary>
    public static void FreedomForCursor()
    {
      Cursor.visible = true;
      Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
      Cursor.lockState = CursorLockMode.None;
    }


    /// <summary>
    /// Ziska plnou hierachickou cestu hrani objektu.
    /// </summary>
    /// <returns>The full path.</returns>
    /// <param name="pCurrent">Current.</param>
    public static string GetFullPath(this Transform pCurrent)
    {
      // The root has no parent, so recursion stops here; a child two levels deep under "A" gives
      // "/A/B/C".
      if (pCurrent.parent == null)
        return "/" + pCurrent.name;
      return pCurrent.parent.GetFullPath() + "/" + pCurrent.name;
    }


    /// <summary>
    /// Ziska cestu nadrazeneho objektu.
    /// </summary>
    /// <returns>The super parent path.</returns>
    /// <param name="pCurrent">Current.</param>
    public static string GetSuperParentPath(this Transform pCurrent)
    {
      // Walks up to the root and returns its bare name, with no leading slash.
      if (pCurrent.parent == null)
        return pCurrent.name;
      return pCurrent.parent.GetSuperParentPath();
    }


    /// <summary>
    /// Ziska GameObject nadrazeneho objektu
    /// </summary>
    /// <returns>The super parent game object.</returns>
    /// <param name="pCurrent">Current.</param>
    public static GameObject GetSuperParentGameObject(this Transform pCurrent)
    {
      if (pCurrent.parent == null)
        return pCurrent.gameObject;
      return pCurrent.parent.GetSuperParentGameObject();
    }


    private static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);


    /// <summary>
    /// Vrati čas v sekundach od 1. 1. 1970
    /// </summary>
    public static long GetUnixTime()
    {
      // Rounds to the nearest whole second rather than truncating, so 1.6 s past a second boundary
      // becomes the next second.
      return Convert.ToInt64((DateTime.UtcNow - epoch).TotalSeconds);
    }


    /// <summary>
    /// Vrati nahodny prvek vycetniho typu
    /// </summary>
    public static T RandomEnumValue<T>()
    {
      return RandomEnumValue<T>(Enum.GetValues(typeof(T)));
    }


    /// <summary>
    /// Vrati nahodny prvek pole vycetniho typu
    /// </summary>
    public static T RandomEnumValue<T>(Array array)
    {
      // An empty array makes Range(0, 0) return 0 and GetValue then throws.
      int randomIndex = UnityEngine.Random.Range(0, array.Length);
      return (T)array.GetValue(randomIndex);
    }



    /// <summary>
    /// Checks this object first, then GetComponentInParent, which also looks at this object and
    /// then its ancestors.
    /// </summary>
    public static T GetClosestComponent<T>(GameObject pObject) where T : UnityEngine.Component
    {
      T comp = pObject.GetComponent<T>();
      if (comp != null) return comp;
      comp = pObject.GetComponentInParent<T>();
      return comp;
    }

    /// <summary>
    /// Searches only direct children, not grandchildren, and only when this object itself has no T.
    /// </summary>
    public static T GetComponentInAllChildren<T>(GameObject pObject) where T : UnityEngine.Component
    {

      T comp = pObject.GetComponent<T>();
      if (comp == null)
      {
        for (int i = 0; i < pObject.transform.childCount; i++)
        {
          comp = pObject.transform.GetChild(i).GetComponent<T>();
          if (comp != null) return comp;
        }
      }
      return comp;
    }

    /// <summary>
    /// Returns if the target is in front of the object.
    /// </summary>
    /// <param name="pRootObject"></param>
    /// <param name="pOther"></param>
    public static bool IsInFront(Transform pRootObject, Transform pOther)
    {
      // Strictly greater than zero, so a target exactly beside the object or at the same position
      // counts as not in front.
      return Vector3.Dot((pOther.position - pRootObject.position).normalized, pRootObject.forward) > 0;
    }

    /// <summary>
    /// Zkontroluje zda je pozice v kuzelu vychazejicim z objektu se zadanou radou kuzele.
    /// </summary>
    public static bool IsInForwardCone(Transform pRoot, Transform pPoint, float pRadius)
    {
      Vector3 diff = pPoint.position - pRoot.position;
      Vector3 forward = pRoot.forward;
      // Flattening both vectors ignores height, so a target far above or below still counts as
      // inside the cone.
      diff.y = forward.y = 0; // represented on a XZ plane. 
      float angle = Vector3.Angle(diff, forward);

      // pRadius is the full cone angle in degrees; with 90 the target must lie within 45 degrees
      // of forward.
      if (angle <= (pRadius / 2))
        return true;
      return false;
    }

    /// <summary>
    /// Mění hodnotu Y na nulu.
    /// </summary>
    /// <param name="pValue">Vektor</param>
    /// <returns>Horizontální vektor</returns>
    public static Vector3 HorizontalVector(Vector3 pValue)
    {
      pValue.y = 0;
      return pValue;
    }
  }
}
