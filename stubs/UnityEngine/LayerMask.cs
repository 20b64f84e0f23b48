// Stands in for UnityEngine.LayerMask: layer bit masks and the project's layer names (TagManager).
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

        private int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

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
