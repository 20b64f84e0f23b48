using UnityEngine;

namespace SolvoTix
{
    /// <summary>
    /// Pro testování
    /// </summary>
    public class CAssert
    {

        /// <summary>
        /// Ověří jestli není objekt null
        /// </summary>
        static public void IsAssigned(Object _obj)
        {
            IsAssigned(_obj, null);
        }

        /// <summary>
        /// Ověří jestli není objekt null
        /// </summary>
        static public void IsAssigned(Object _obj, Transform _transform)
        {
            // Unity's overloaded == also treats a destroyed object as null, not only a missing
            // reference.
            if (_obj == null)
            {
                // The transform is passed as log context so the editor can highlight it; with null
                // there is none.
                Debug.LogError(StackTrace(), _transform);
            }
        }


        /// <summary>
        /// Ověří jestli není objekt null
        /// </summary>
        static public void IsAssigned(Object[] _obj)
        {
            // Only the array reference is checked; null elements inside it are not reported.
            if (_obj == null)
            {
                Debug.LogError(StackTrace());
            }
        }

        /// <param name="pClass"> mono behaviour </param>
        public static void AutoCheck<T>(T pClass, EObjectsToCheck pControlSettings = EObjectsToCheck.All,
            EPublicFieldsSettings pPublicFieldsSettings = EPublicFieldsSettings.All) where T : Component
        {
        }

        static bool IsObjectNull(object _obj)
        {
            if (_obj == null)
                return true;

            // The cast applies Unity's == so a destroyed object also counts as null.
            if (_obj is Object && (_obj as Object) == null)
                return true;

            return false;
        }

        /// <summary>
        /// Vrátí informace o zdroji volání
        /// </summary>
        static string StackTrace()
        {
            return "Null reference in "
                    + UnityEngine.StackTraceUtility.ExtractStackTrace();
        }

    }
}
