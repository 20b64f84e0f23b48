/*
 * Lets a held item type pick one weapon model by material through indexTable, activates only that
 * model, and caches its Animator for the trigger methods. Bow types also show the crosshair and
 * can shoot. Shots reuse a ring of inactive arrows created in Awake, placing the next one and
 * either launching it or resolving an immediate hit. ShowWeapon with a known type must come before
 * ResetAnimations or SetAnimation, because only it sets actualAnimator.
 */
using UnityEngine;
using System.Collections.Generic;
using EnumDict = System.Collections.Generic.Dictionary<CraftingDead.EBlockType, int>;

namespace CraftingDead {
  /// <summary>
  /// Shows the held tool or weapon, drives its animator, and fires arrows from a pool of ten
  /// reused objects.
  /// </summary>
  public class CHandItemController : CMonoBehaviour {
    /// <summary>
    /// indexTable uses slots 0 to 3, so this array needs at least four entries: iron, gold, diamond
    /// and stone.
    /// </summary>
    [Tooltip("Povinne. Vsechny dostupne zbrane. Pozice musi korespondovat s prom. indexTable!")]
    [SerializeField]
    private GameObject[] weapons;

    /// <summary>
    /// The arrow shown on the bow; Shoot hides it, and ResetBowWeapon shows it again.
    /// </summary>
    [Tooltip("Povinne. Sip")]
    [SerializeField]
    private GameObject weaponArrow;

    [Tooltip("Povinne. Kontejner na sipy")]
    [SerializeField]
    private GameObject container;

    [Tooltip("Povinne. Prefab sipu, ktery se bude instancovat")]
    [SerializeField]
    private GameObject arrowPrefab;

    [Tooltip("Povinne. Zamerovac")]
    [SerializeField]
    private GameObject crosshair;

    [Tooltip("Sila sipu")]
    [SerializeField]
    private int arrowForce;

    [Tooltip("Cache pozice kamery")]
    [SerializeField]
    private Transform cameraPos;

    [Tooltip("Povinne. Odkud bude sip vyletavat do sveta (vystreli hrac)")]
    [SerializeField]
    private Transform arrowPos;

    private readonly EnumDict indexTable;
    private Animator actualAnimator;
    private EBlockType weaponType;
    /// <summary>
    /// -1 means nothing is in hand, which IsAnyWeaponInHand tests.
    /// </summary>
    private int weaponIndex = -1;
    private List<GameObject> arrows;
    private CGameObjectArrow actualArrow;
    private Transform playerTransform;
    /// <summary>
    /// Ring index into arrows, advanced only after a shot succeeds.
    /// </summary>
    private int nextArrow = 0;

    public bool IsAnyWeaponInHand {
      get {
        return (weaponIndex != -1);
      }
    }

    /// <summary>
    /// Reads weaponType rather than weaponIndex, because a bow shares its model slot with the other
    /// tools of its material.
    /// </summary>
    public bool IsBowInHand {
      get {
        switch (weaponType) {
          case EBlockType.IronBow:
          case EBlockType.GoldBow:
          case EBlockType.DiaBow:
          case EBlockType.StoneBow:
            return true;
        }
        return false;
      }
    }

    public CHandItemController() {
      // Keyed by material, not tool kind, so GoldAxe and GoldBow both map to slot 1.
      indexTable = new EnumDict(new EBlockTypeComparer()) {
        { EBlockType.IronKnife       , 0 },
        { EBlockType.IronPickAxe     , 0 },
        { EBlockType.IronAxe         , 0 },
        { EBlockType.IronShovel      , 0 },
        { EBlockType.IronHammer      , 0 },
        { EBlockType.IronSpear       , 0 },
        { EBlockType.IronBow         , 0 },
        { EBlockType.GoldKnife       , 1 },
        { EBlockType.GoldPickAxe     , 1 },
        { EBlockType.GoldAxe         , 1 },
        { EBlockType.GoldShovel      , 1 },
        { EBlockType.GoldHammer      , 1 },
        { EBlockType.GoldSpear       , 1 },
        { EBlockType.GoldBow         , 1 },
        { EBlockType.DiaKnife        , 2 },
        { EBlockType.DiaPickAxe      , 2 },
        { EBlockType.DiaAxe          , 2 },
        { EBlockType.DiaShovel       , 2 },
        { EBlockType.DiaHammer       , 2 },
        { EBlockType.DiaSpear        , 2 },
        { EBlockType.DiaBow          , 2 },
        { EBlockType.StoneKnife      , 3 },
        { EBlockType.StonePickAxe    , 3 },
        { EBlockType.StoneAxe        , 3 },
        { EBlockType.StoneShovel     , 3 },
        { EBlockType.StoneHammer     , 3 },
        { EBlockType.StoneSpear      , 3 },
        { EBlockType.StoneBow        , 3 }
      };
    }

    private void Awake() {
      SolvoTix.CAssert.AutoCheck(this, SolvoTix.EObjectsToCheck.All, SolvoTix.EPublicFieldsSettings.All);
      playerTransform = SolvoTix.CSingleton<CInGameController>.Instance.playerTransform;
      arrows = new List<GameObject>();
      // Pooled arrows start inactive under container, so firing only repositions and activates
      // one.
      for (int i = 0; i < CConfigGame.Settings.C_DEFAULT_ARROW_COUNT; i++) {
        var newArrow = Instantiate(arrowPrefab);
        newArrow.SetActive(false);
        newArrow.transform.SetParent(container.transform);
        arrows.Add(newArrow);
      }
    }

    public void ShowWeapon(EBlockType pBlockType) {
      int index;
      // An unknown type only logs a warning and leaves the shown model, weaponType and weaponIndex
      // unchanged.
      if (indexTable.TryGetValue(pBlockType, out index)) {
        // This is set before the call because ShowWeapon(int) reads IsBowInHand to decide on the
        // crosshair.
        weaponType = pBlockType;
        ShowWeapon(index);
        actualAnimator = weapons[index].GetComponent<Animator>();
      } else {
        SolvoTix.CDebug.LogWarning("Weapon " + pBlockType + " not set in inspector.");
      }
    }

    private void ShowWeapon(int pWeaponIndex) {
      weaponIndex = pWeaponIndex;
      for (int index = 0; index < weapons.Length; index++) {
        // Activating only the matching slot also hides whatever was shown before.
        weapons[index].SetActive(index == pWeaponIndex);
      }
      crosshair.SetActive(IsBowInHand);
    }

    public void HideWeapon() {
      // With a known slot only that model is turned off; otherwise every model is, and
      // actualAnimator keeps its old value.
      if (weaponIndex >= 0)
        weapons[weaponIndex].SetActive(false);
      else {
        foreach (var weapon in weapons)
          weapon.SetActive(false);
      }
      weaponType = EBlockType.None;
      weaponIndex = -1;
      crosshair.SetActive(false);
    }

    public void ResetAnimations() {
      actualAnimator.ResetTrigger(Animations.Idle);
      actualAnimator.ResetTrigger(Animations.Run);
    }

    public void SetAnimation(int pAnimation) {
      actualAnimator.SetTrigger(pAnimation);
    }

    public bool IsWeaponInHand(EBlockType pWeapon) {
      int index;
      // A type not in the table is never in hand.
      return indexTable.TryGetValue(pWeapon, out index) && index == weaponIndex;
    }

    public bool Shoot() {
      if (IsBowInHand) {
        weaponArrow.SetActive(false);
        // The spawn point is one unit ahead along arrowPos.forward; without a bow nothing fires
        // and false is returned.
        return ShootArrow(playerTransform, arrowPos.position + arrowPos.forward, arrowPos.rotation);
      }
      return false;
    }

    public void ResetBowWeapon() {
      weaponArrow.SetActive(true);
    }

    public bool ShootArrow(Transform pTransform) {
      // Uses the transform's local rotation, not its world rotation, as the shot's orientation.
      return ShootArrow(pTransform, pTransform.position, pTransform.localRotation);
    }

    public bool ShootArrow(Transform pTransform, Vector3 position, Quaternion rotation) {
      // The slot at nextArrow is taken whether or not that arrow is still active, so the oldest
      // arrow is recycled.
      arrows[nextArrow].transform.SetParent(container.transform);
      actualArrow = arrows[nextArrow].GetComponent<CGameObjectArrow>();
      actualArrow.transform.rotation = rotation;
      actualArrow.transform.position = position;
      actualArrow.SetActive(true);
      RaycastHit hit;
      // Probes one unit ahead, ignoring triggers; a target this close is hit directly instead of
      // the arrow being launched.
      if (Physics.Raycast(new Ray(position, actualArrow.transform.forward), out hit, 1f, LayerMasks.ProjectileCollision, QueryTriggerInteraction.Ignore)) {
        var info = CUtility.GetDamagedObjectInfo(hit, SolvoTix.CSingleton<CInGameController>.Instance.world);
        // An undamageable target, or one with a hard or immortal handler, cancels the shot;
        // nextArrow stays put, so the same slot is used next time.
        if (info.damageable == null || info.damageHandler is CDamageHardHandler || info.damageHandler is CDamageImmortalHandler) {
          actualArrow.SetActive(false);
          return false;
        }
        actualArrow.OnCollisionArrowEnter(hit);
      } else
        actualArrow.Shoot(arrowForce, pTransform);
      nextArrow++;
      // With a count of 10, slot 9 advances to 10 and wraps to 0.
      nextArrow %= CConfigGame.Settings.C_DEFAULT_ARROW_COUNT;
      return true;
    }

    public EBlockType GetHandedWeapon() {
      // After HideWeapon this is EBlockType.None.
      return weaponType;
    }
  }
}
