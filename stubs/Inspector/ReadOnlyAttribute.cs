// Stand-in for the inspector's ReadOnlyAttribute: marks a serialized field as shown read-only in the editor.
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{
}
