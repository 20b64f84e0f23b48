using System;
using SolvoTix;
using UnityEngine;

namespace CraftingDead {
  /// <summary>
  /// Id každého objektu. Slouží pro vyhledávání v poolu a nemělo by se modifikovat, nebo by se otevíral prostor pro hackery
  /// </summary>
  public class CObjectsPoolId : CPoolIdBase {
    /// <summary>
    /// Set per prefab in the inspector; pool lookups use this value.
    /// </summary>
    [SerializeField]
    private EBlockType poolId;

    /// <summary>
    /// Returns the block type as the key for the pool.
    /// </summary>
    public override Enum GetEnumId() {
      return poolId;
    }
  }
}
