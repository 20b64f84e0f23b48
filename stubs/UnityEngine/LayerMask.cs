// Stands in for UnityEngine.LayerMask: the project's layer names (TagManager).
namespace UnityEngine
{
    public struct LayerMask
    {
        // The project's TagManager setting: index = layer, empty = unnamed.
        private static readonly string[] names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Chunk", "NPC", "NPCDead", "ShootCollider", "Player"
        };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
                return -1;
            for (int i = 0; i < names.Length; i++)
                if (names[i] == layerName)
                    return i;
            return -1;
        }
    }
}
