using System;
using SolvoTix;
using UnityEngine;

namespace CraftingDead {
  /// <summary>
  /// Id každého objektu. Slouží pro vyhledávání v poolu a nemělo by se modifikovat, nebo by se otevíral prostor pro hackery
  /// </summary>
  public class CNpcPoolId : CPoolIdBase {
    /// <summary>
    /// Set per prefab in the inspector; pool lookups use this value.
    /// </summary>
    [SerializeField]
    private ENpcType poolId;

    /// <summary>
    /// Returns the NPC type as the key for the pool.
    /// </summary>
    public override Enum GetEnumId() {
      return poolId;
    }
  }
}
