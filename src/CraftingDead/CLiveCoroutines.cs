/*
 * Declares an empty CMonoBehaviour subclass with no fields or behaviour of its own.
 */
namespace CraftingDead
{
	public class CLiveCoroutines : CMonoBehaviour
	{
	
	}
}
