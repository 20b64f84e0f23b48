/*
 * Adds MonoBehaviour extensions: AutoCheck hands the behaviour to CAssert.AutoCheck, and a private
 * helper builds a Transform's hierarchy path.
 */
using UnityEngine;

namespace SolvoTix
{
  public static class CExtensionsForMonoBehaviour
  {
    public static bool IsAssigned(this MonoBehaviour pChild, object pObject)
    {
      return true;
    }

    /// <summary>
    /// Same check as <see cref="CAssert.AutoCheck{T}"/> with the default settings.
    /// </summary>
    public static void AutoCheck(this MonoBehaviour pChild)
    {
      CAssert.AutoCheck(pChild);
    }


    /// <summary>
    /// Prepends each name plus a slash while walking up to the root, then cuts the final slash, so
    /// Root &gt; Arm gives "Root/Arm".
    /// </summary>
    private static string GetGameObjectPath(Transform pObject)
    {
      var path = new System.Text.StringBuilder();
      do
      {
        path.Insert(0, pObject.name + "/");
        pObject = pObject.parent;
      } while (pObject != null);
      return path.ToString().Substring(0, path.Length - 1);
    }
  }
}
