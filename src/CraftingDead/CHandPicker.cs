/*
 * Turns the player's taps and holds on the first-person view into world actions. Each Update
 * raycasts from the last touch position and opens chests, crafting menus or doors. It shows the
 * outline box and health slider for what lies under the finger, then either damages the hit block
 * or NPC or places the held block. SetHand sets what is held, and that choice decides damage
 * values, reach, the build controls and the hand animation. The canDamage and canBuild flags allow
 * one use at a time; they come back through EnableDamage, EnableBuild or SetHand, or, for an empty
 * hand, through a timer of handSpeed. Awake must cache the world, player and touch references
 * before Update runs.
 */
using UnityEngine;
using SolvoTix;
using SolvoTix.Mobile;

namespace CraftingDead
{
    public class CHandPicker : CMonoBehaviour
    {
        /// <summary>
        /// handSpeed is passed only to the Timer that re-enables damage after an empty-handed
        /// attack; weapons and blocks do not read it in this class.
        /// </summary>
        [SerializeField]
        [Tooltip("Pocet sekund medzi stavanim/poskodenim")]
        protected float handSpeed;
        /// <summary>
        /// outlineBox marks either the hit block itself (when damaging) or the free neighbour cell
        /// (when building); ShowGreenBox picks which.
        /// </summary>
        [SerializeField]
        [Tooltip("Povinne. Kostka oznacujici, kam/co se bude stavet/borit")]
        protected COutlineCube outlineBox;
        [SerializeField]
        [Tooltip("Povinne. Reference na objekt v ruce")]
        private CInHandChunk handChunk;
        [SerializeField]
        [Tooltip("Povinne. Reference na ovladaci prvek Joystick")]
        private Joystick joystick;
        /// <summary>
        /// Besides showing models, handWeapon answers whether a bow or any weapon is in hand, and
        /// WeaponHandle uses that to choose between shooting, only animating, or calling Attack.
        /// </summary>
        [Tooltip("Prave drzena zbran")]
        public CHandItemController handWeapon;
        [SerializeField]
        [Tooltip("Panel zobrazujici pocet zivotu bloku/NPC ..")]
        private CHealthSlider healthSlider;
        [SerializeField]
        [Tooltip("Povinne. Manazer ovladajici ikony leveho horniho panelu")]
        private CInfoPlayerManager infoPlayerManager;
        [SerializeField]
        [Tooltip("Particle system pro particle efekt boreni bloku")]
        private GameObject blockParticleSystem;
        [SerializeField]
        [Tooltip("Material pro particle efekt boreni bloku")]
        private Material blockParticleMaterial;

        /// <summary>
        /// Every object in guiBuild is switched on only while a held item of category Block is in
        /// hand.
        /// </summary>
        [SerializeField]
        [Tooltip("Povinne. UI prvky dostupne pri moznosti stavet")]
        private GameObject[] guiBuild;
        /// <summary>
        /// The yaw of cameraTransform drives both ComputeBlockDirection and GetPlayerDirection.
        /// </summary>
        [SerializeField]
        [Tooltip("Pozice kamery")]
        private Transform cameraTransform;

        // Tyto vektory jsou pouzity pro animace objektu. 
        private static readonly Vector3 idleVector = new Vector3(0.0f, 0.02f, 0.1f);
        /// <summary>
        /// OnHandMove pairs idleVector with 0.7 and moveVector with 0.25 when it animates a held
        /// item that is not a weapon.
        /// </summary>
        private static readonly Vector3 moveVector = new Vector3(0.0f, 0.0f, 0.3f);

        private CWorld world;
        private CPlayerManager playerManager;
        private DamageSource damageSource;
        private CInGameManager inGameManager;

        private CInGameController inGameController;
        private CTooltipController tooltipController;
        private CTouchController fpsTouchController;

        
        /// <summary>
        /// A null handBlock means an empty hand. It changes only through SetHand and decides
        /// damage, reach, build mode and animations.
        /// </summary>
        private CBlockDataBase handBlock;
        /// <summary>
        /// Builds a new DamageInfo on every read. A held weapon looks up its own WeaponInfo by
        /// type; anything else, including an empty hand, uses the bare-hand values.
        /// </summary>
        protected DamageInfo currentDamageInfo
        {
            get
            {
                WeaponInfo wi;
                if (handBlock != null && handBlock.category == EBlockCategory.Weapon)
                {
                    wi = CConfigWeapons.GetWeaponInfo(handBlock.type);
                }
                else
                {
                    wi = CConfigWeapons.C_HAND_WEAPON_INFO;
                }
                return wi.CreateDamageInfo(damageSource);
            }
        }
        /// <summary>
        /// This is the melee reach: the default hand range when the hand is empty, otherwise the
        /// held item's own range. Raycasts still reach at least 9, and Attack checks this smaller
        /// value separately for NPCs.
        /// </summary>
        protected float npcDistance
        {
            get { return handBlock == null ? CConfigGame.Player.C_DEFAULT_HAND_RANGE : handBlock.range; }
        }

        /// <summary>
        /// These are read fresh from the joystick and touch controller on each access. isTap
        /// triggers one-shot actions (eat, open, build), while isHold keeps attacking as long as
        /// the finger stays down.
        /// </summary>
        private bool isDraggingJoystick { get { return  joystick.IsJoystickHolded();} }
        private bool isTap { get { return fpsTouchController.isTap; } }
        private bool isHold { get { return fpsTouchController.isHold;} }
        private bool isTouch { get { return fpsTouchController.isAnyTouch; } }

        private ParticleSystem blockParticleEmitter;

        /// <summary>
        /// Once cleared, canDamage and canBuild stay false until EnableDamage or EnableBuild,
        /// SetHand (damage only) or the empty-hand timer sets them again.
        /// </summary>
        private bool canDamage = true;
        private bool canBuild = true;
        /// <summary>
        /// Only SetDirection writes frontSide, rotationX and rotationZ, and only BuildHandle reads
        /// them when placing a plain block.
        /// </summary>
        private EDirection frontSide = EDirection.Front;
        private ERotation rotationX;
        private ERotation rotationZ;

        /// <summary>
        /// 0.6 is a little more than half a unit cell, so the overlap test in BuildHandle also
        /// catches living colliders that only touch the target cell.
        /// </summary>
        private static readonly Vector3 halfExtents = new Vector3(0.6f, 0.6f, 0.6f);
        
        /// <summary>
        /// Vypocty na hrani(ukazovani) bloku
        /// </summary>
        public CPosition3 AimedBlockPos
        {
            get
            {
                RaycastHit hit;
                // Reach is at least 9 even for short-range items; for example, a hand range of 3
                // still casts 9 units.
                float distance = Mathf.Max(npcDistance, 9);
                Ray ray = Camera.main.ScreenPointToRay(fpsTouchController.lastTouchPosition);
                Physics.Raycast(ray, out hit, distance);

                // Stepping 1/200 of the normal back into the surface picks the block that was hit.
                // For example, point x 3.5 with normal x 1 gives 3.495, which rounds to 3. Without
                // the step, Mathf.RoundToInt would round a face lying exactly on .5 to the even
                // neighbour.
                return new CPosition3(
                    Mathf.RoundToInt(hit.point.x - hit.normal.x / 200),
                    Mathf.RoundToInt(hit.point.y - hit.normal.y / 200),
                    Mathf.RoundToInt(hit.point.z - hit.normal.z / 200)
                );
            }
        }

        /// <summary>
        /// Getter na aktualne mirene/ukazovane (uz ne jen na) policko
        /// </summary>
        public CBlock aimedBlock
        {
            // Each read repeats the raycast in AimedBlockPos, so the result follows the latest
            // touch position.
            get { return world.GetBlock(AimedBlockPos, true); }
        }

        /// <summary>
        /// Returns EBlockType.None for an empty hand; TryToEatFood passes this value to
        /// GetFoodData.
        /// </summary>
        public EBlockType getHandedBlock
        {
            get
            {
                if (this.handBlock != null)
                {
                    return this.handBlock.type;
                }
                return EBlockType.None;
            }
        }

        /// <summary>
        /// Nastavi blok v ruce, plus nastaveni grafickych element z UI, ktere se maji/nemaji
        /// vykreslovat (napr plus icon pro staveni/hrada pry Zombie)
        /// </summary>
        /// <param name="pBlock"></param>
        public void SetHand(CBlockDataBase pBlock)
        {
            this.handBlock = pBlock;

            // Only category Block shows the build controls; an empty hand or any other category
            // hides them.
            SetActiveGUIBuild(handBlock != null && handBlock.category == EBlockCategory.Block); // pokud category == Weapon, vrati false.

            // A weapon's model is shown by its type; in every other case, null included, the
            // weapon model is hidden.
            if (handBlock != null && handBlock.category == EBlockCategory.Weapon)
            {
                handWeapon.ShowWeapon(handBlock.type);
            }
            else
            {
                handWeapon.HideWeapon();
            }

            // Switching items clears any pending damage cooldown from the previous item and
            // returns the bow to its start state.
            EnableDamage();
            ResetBow();
        }

        /// <summary>
        /// Zapne/vypne UI prvky, podle toho jestli je v ruce blok pro stavbu ci zbran
        /// U zbrani o tyto prvky neni zajem
        /// </summary>
        /// <param name="pState">Zda je blok k stavbe, nebo ne</param>
        private void SetActiveGUIBuild(bool pState)
        {
            for (int i = 0; i < guiBuild.Length; i++)
            {
                guiBuild[i].SetActive(pState);
            }
        }

        /// <summary>
        /// Nastaveni aktualni orientace boxu/bloku
        /// </summary>
        /// <param name="pDirection"></param>
        /// <param name="pRotationX"></param>
        /// <param name="pRotationZ"></param>
        public void SetDirection(EDirection pDirection, ERotation pRotationX, ERotation pRotationZ)
        {
            this.frontSide = pDirection;
            this.rotationX = pRotationX;
            this.rotationZ = pRotationZ;
        }

        /// <summary>
        /// Inicializace odkazu
        /// </summary>
        private void Awake()
        {
            CAssert.AutoCheck(this, EObjectsToCheck.All, EPublicFieldsSettings.All);

            // All world, player and touch references are cached here from the CInGameController
            // singleton, which must already exist; Update and every handler below rely on them.
            this.inGameController = CSingleton<CInGameController>.Instance;
            tooltipController = inGameController.tooltipController;
            world = inGameController.world;
            playerManager = inGameController.playerManager;
            inGameManager = inGameController.inGameManager;
            fpsTouchController = inGameController.firstPersonController.touchController;
            blockParticleEmitter = blockParticleSystem.GetComponent<ParticleSystem>();

            // damageSource ties this hand's damage to the player's transform and manager;
            // currentDamageInfo reuses it for every hit.
            damageSource = new DamageSource(inGameController.playerTransform, playerManager);
        }

        /// <summary>
        /// Kontrola zda se kliklo na threat, nebo blok, apod.
        /// </summary>
        private void Update()
        {
            // Nothing happens while the game is paused or a non-pausing menu is open, so taps on
            // menus never reach the world.
            if (inGameController.paused || inGameController.inGameManager.IsInNotPausedMenu)
            {
                return;
            }

            float distance = Mathf.Max(npcDistance, 9);

            // Eating is checked first and ends the frame, so a tap with food in hand never opens a
            // chest or attacks.
            if (isTap && TryToEatFood())
            {
                return;
            }
            
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(fpsTouchController.lastTouchPosition);
            // This one raycast drives the interaction, outline, info slider and attack or build
            // decisions below.
            bool hasSth = Physics.Raycast(ray, out hit, distance);

            // A tap on a chest, furnace, crafting table or door is handled here and returns before
            // any damage or build; any other block type falls through.
            if (isTap)
            {
                // Here the step back is 1/20 of the normal. For example, point y 2.5 with normal y
                // 1 gives 2.45, which rounds to 2, the block under the finger.
                Vector3 currentBlockPos = new Vector3(
                    Mathf.RoundToInt(hit.point.x - hit.normal.x / 20),
                    Mathf.RoundToInt(hit.point.y - hit.normal.y / 20),
                    Mathf.RoundToInt(hit.point.z - hit.normal.z / 20));
                CBlock block = world.GetBlock(new CPosition3((int)currentBlockPos.x, (int)currentBlockPos.y, (int)currentBlockPos.z), true);   // Muzu updatnout, protoze z techto pozic se bloky smi odstranit...

                if (block != null)
                {
                    //Pokud na co klikame je podrizeny blok, nacteme si ten rizici (matku)
                    if (block.parentBlock != null)
                    {
                        // A part of a multi-cell object points to its parent, so tapping any part
                        // acts on the parent and uses the parent's position.
                        block = block.parentBlock;
                        currentBlockPos = block.globalVector;
                    }
                    switch (block.type)
                    {
                        case EBlockType.Chest:

                            // When the tapped chest is a different object from the last opened
                            // one, the menu's item prefabs are unloaded first so the previous
                            // chest's items do not stay shown; ReferenceEquals compares identity,
                            // not contents.
                            CObjectChest previousChest = world.currentChest;
                            CObjectChest currentMapChest = world.GetChest(block.globalPosition);

                            if (!ReferenceEquals(previousChest, currentMapChest))
                            {
                                inGameController.chestMenu.chestChestMenuScript.UnloadAllItemPrefabs();
                            }

                            // currentChest must be set before LoadItemsToMenu, because that call
                            // is made on it.
                            world.currentChest = currentMapChest;

                            inGameController.chestMenu.ToogleMenu();
                            world.currentChest.LoadItemsToMenu();
                       
                            return;
                        // Furnace and crafting table share one path: open the craft part of the
                        // cross menu, then select the sixth item of the bottom bar.
                        case EBlockType.Furnace:
                            inGameController.crossMenu.CraftClick();
                            inGameController.bottomBar.Item6Click();
                            return;
                        case EBlockType.CraftingTable:
                            inGameController.crossMenu.CraftClick();
                            inGameController.bottomBar.Item6Click();
                            return;
                        case EBlockType.Door01:
                        case EBlockType.Door02:
                        case EBlockType.DoorGold:
                        case EBlockType.DoorDia:
                            // The door state is flipped first, then the chunk owning that cell is
                            // asked to update so the changed model shows.
                            world.InverseDoorOpen((CPosition3)currentBlockPos); // za "normalizovany" blok, schovat key(objekt), zavrit/otevrit model bloku
                            world.GetChunkByWorldPosition((CPosition3)currentBlockPos).UpdateNext();
                            return;
                    }
                }
            }

            if (hasSth)
            {
                // Billboard items never show the outline box. An empty hand counts as a weapon,
                // and holding the finger turns even a held block into damage mode.
                bool haveBillboard = handBlock != null && CConfigBlocks.IsBlockBillboard(handBlock.category);
                bool haveWeapon = handBlock == null || handBlock.category == EBlockCategory.Weapon || isHold;

                // The outline follows the finger only while touching and not steering with the
                // joystick; otherwise it is hidden.
                if (isTouch && !isDraggingJoystick)  // dragging
                {
                    if (!haveBillboard)
                    {
                        ShowGreenBox(hit, haveWeapon);
                    }
                }
                else
                {
                    outlineBox.Hide();
                }

                ShowInfo(hit);

                // Damage mode reacts to both tap and hold, but build mode reacts only to a tap, so
                // holding never places block after block.
                if (haveWeapon) // Je mrti nebo se klepe - damage
                {
                    if (isTap || isHold) // je kliknuti - damage
                    {
                        WeaponHandle(hit);
                    }
                }
                else // Ma v ruce blok - build mode
                {
                    if (isTap)
                    {
                        BuildHandle(hit, haveBillboard);
                    }
                }
            }
            else // Netrefil se do zadneho objektu 
            {
                // Even with nothing under the ray, a tap or hold still goes to WeaponHandle, so a
                // bow can fire into the open; the outline and slider are hidden.
                if (isTap || isHold) // je kliknuti - damage
                {
                    WeaponHandle(hit);
                }
                HideGreenBox();
                healthSlider.HideSlider();
            }
        }

        /// <summary>
        /// Pokud v ruce drzi svinu, nebo Ctyrkolku, tak se s danym itemem zaridi specialni udalost;
        /// V teto verzi ma ulozene vsechny "podstaty" v seznamu v CConfigBlocks.cs
        /// </summary>
        /// <returns>true => daly se sezrat tak je chozeno z updatu</returns>
        private bool TryToEatFood()
        {
            // A value of 0 means the held item is not eaten. Positive values heal and negative
            // values hurt, as traced below.
            int fValue = CConfigBlocks.GetFoodData(this.getHandedBlock);
            if(fValue == 0)
            { // Nejedli se, takze "skonci"
                return false;
            }
            else
            {
                // The particle burst plays one unit in front of the player, using the held item's
                // texture.
                PlayDamageEffect(this.playerManager.transform.localPosition + this.playerManager.transform.forward, handBlock.texture);
                infoPlayerManager.PulseHealth();
                OnHandUsed();

                // poud neni nahodou plny zivot nebo ma item aktivni/zdravi pridat
                if (playerManager.damageHandler.health != playerManager.damageHandler.maxHealth && fValue > 0)
                {
                    // Healing is skipped at full health, but the item is still used up below; for
                    // example, food worth 5 eaten at full health simply disappears.
                    playerManager.GainHealth(fValue);
                }
                else if(fValue < 0)
			    {
				    // Negative values are negated before GetDamage; for example, -4 deals 4
				    // damage.
				    playerManager.GetDamage(fValue * (-1));
			    }

                // Every eat removes exactly one item of the held type through the cross menu's
                // block manager.
                this.inGameController.crossMenu.GetBlockManager().RemoveItem(this.getHandedBlock, 1);
                return true;
            }
        }

        public void EnableDamage()
        {
            canDamage = true;
        }

        public void EnableBuild()
        {
            canBuild = true;
        }

        /// <summary>
        /// Staveni bloku (a nejrzniejsich objektu) do sveta
        /// </summary>
        /// <param name="pHit">Kam na kameru trefil raycast</param>
        /// <param name="pHaveBillboard"></param>
        private void BuildHandle(RaycastHit pHit, bool pHaveBillboard)
        {
            // canBuild is cleared at the end of this method and blocks further building until
            // EnableBuild is called.
            if (!canBuild)
            {
                return;
            }
            OnHandUsed();
            // A billboard item only plays the use animation and leaves both cooldown flags
            // untouched.
            if (pHaveBillboard)
            {
                return;
            }
            // Stepping 1/20 of the normal outward picks the empty neighbour cell; for example,
            // hitting a top face at y 2.5 gives 2.55, which rounds to 3.
            Vector3 currentBlockPos = new Vector3(
                Mathf.RoundToInt(pHit.point.x + pHit.normal.x / 20),
                Mathf.RoundToInt(pHit.point.y + pHit.normal.y / 20),
                Mathf.RoundToInt(pHit.point.z + pHit.normal.z / 20));
            // Building is refused if any collider on the Living layer, trigger colliders included,
            // overlaps the target cell.
            Collider[] colidersInBlock = Physics.OverlapBox(currentBlockPos, halfExtents, Quaternion.identity, LayerMasks.Living, QueryTriggerInteraction.Collide);

            if (colidersInBlock.Length == 0)
            {
                SDirectionInfo directionInfo;
                // An object block faces the player's heading with no extra rotation. A plain block
                // maps the chosen front side through the camera yaw and keeps the rotations given
                // to SetDirection.
                if (handBlock is CGameObjectBlockData)
                {
                    directionInfo = new SDirectionInfo(GetPlayerDirection(), frontSide, ERotation.R0, ERotation.R0);
                }
                else
                {
                    directionInfo = new SDirectionInfo(ComputeBlockDirection(frontSide), frontSide, rotationX, rotationZ);
                }

                // A null result from CreateBlock counts as failure. Only on success is a chest
                // registered, one item taken from the player, and the outline and slider hidden.
                bool result = world.CreateBlock(handBlock.type, (CPosition3)currentBlockPos, directionInfo, ESource.PlayerOrNPC) != null;

                if (result)
                {
                    if (handBlock.type == EBlockType.Chest)
                    {
                        // A placed chest also gets a new CObjectChest entry in chestMap, keyed by
                        // its cell.
                        world.chestMap.Add((CPosition3)currentBlockPos, new CObjectChest(currentBlockPos));
                    }

                    playerManager.RemoveItem(handBlock.type, 1);
                    HideGreenBox();
                    healthSlider.HideSlider();
                }
            }

            // Both flags are cleared whether or not a block was placed, so a refused build still
            // uses up the turn.
            canBuild = false;
            canDamage = false;
        }

        /// <summary>
        /// Boreni bloku nebo utok na pocitacem ridene objekty
        /// Po tomto se zavola TIMER, ktery zase povoli utok a podobne
        /// </summary>
        /// <param name="pHit">Do ceho trefil raycast</param>
        private void WeaponHandle(RaycastHit pHit)
        {
            if (!canDamage)
            {
                return;
            }

            // With a bow, a shot needs an arrow. Without one the method returns early and
            // canDamage stays set, so the next tap tries again.
            if (handWeapon.IsBowInHand)
            {
                if (TryShoot())
                {
                    OnShoot();
                }
                else
                {
                    return;
                }
                
            }
            else // Pokud nemam zbran (luk) v ruce, tak se bude stredit kurzorem
            {
                // The NPC flag only changes the shovel animation, giving Swing instead of Dig.
                OnHandUsed(pHit.transform != null && pHit.transform.gameObject.layer == Layer.NPC);
                // Attack runs here only when no weapon is in hand, and the empty-hand timer starts
                // only when handBlock is null.
                if (!handWeapon.IsAnyWeaponInHand)
                {
                    Attack();
                    if (handBlock == null)
                    {
                        this.Timer(() => { canDamage = true; }, handSpeed, true);
                    }
                }
            }
            // Reached after a shot or a melee use; canDamage then stays false until EnableDamage,
            // SetHand or the timer restores it.
            canDamage = false;
        }

        /// <summary>
        /// Casts its own ray from the last touch position. An NPC within reach, or at any distance
        /// with a bow, takes damage. Otherwise the block at the hit cell is damaged and, once
        /// broken, goes to the player's inventory.
        /// </summary>
        public void Attack()
        {
            RaycastHit hit;
            float distance = Mathf.Max(npcDistance, 9);
            
            Ray ray = Camera.main.ScreenPointToRay(fpsTouchController.lastTouchPosition);

            if (Physics.Raycast(ray, out hit, distance))
            {
                if (hit.transform.gameObject.layer == Layer.NPC) // Nesednou na npc
                {
                    // With a reach of 3, an NPC at 5 units is skipped by this branch, and the code
                    // goes on to look for a block at that hit point.
                    if (hit.distance <= npcDistance || handWeapon.IsBowInHand)
                    {
                        CNpcBase npc = hit.transform.gameObject.GetComponent<CNpcBase>();
                        // The slider is shown for any NPC in reach, but damage is dealt only while
                        // it is alive; a hit that kills it hides the slider.
                        healthSlider.ShowSlider(npc.damageHandler);
                        HideGreenBox();

                        if (npc.alive)
                        {
                            npc.GetDamage(currentDamageInfo);
                            if (npc.dead)
                            {
                                healthSlider.HideSlider();
							}
							healthSlider.UpdateSlider(npc.damageHandler);
                        }

                        canDamage = false;
                        return;
                    }
                }
                CPosition3 currentBlockPos = new CPosition3(
                    Mathf.RoundToInt(hit.point.x - hit.normal.x / 20),
                    Mathf.RoundToInt(hit.point.y - hit.normal.y / 20),
                    Mathf.RoundToInt(hit.point.z - hit.normal.z / 20));
                CBlock block = world.GetBlock(currentBlockPos, true);

                // An empty cell sets canDamage back to true and returns with no effect and no
                // item.
                if (block == null)
                {
                    canDamage = true;
                    return;
                }

                PlayDamageEffect(currentBlockPos.ToVector3(), block.texture);
                
                bool result = false;
                EBlockType blockType = block.type;
                CGameObjectBlockData gbd = block.blockData as CGameObjectBlockData;

                // Parts of multi-cell objects and game-object blocks both end in block.GetDamage.
                // A Placeholder cell is swapped for its parent first, and a parent without
                // CGameObjectBlockData is logged and ends the hit.
                if (block.parentBlock != null || gbd != null)
                {
                    if (block.type == EBlockType.Placeholder) // umoznuje klepat primo na sebe a vyhnout se raycastu
                    {
                        block = block.parentBlock;
                        gbd = block.blockData as CGameObjectBlockData;
                        blockType = block.type;
                        
                        if (gbd == null)
                        {
                            CDebug.LogError("Block neni prirazen k zadnemu blok parentu (chyba v definici bloku?)");
                            return;
                        }
                    }

                    result = block.GetDamage(currentDamageInfo); // stale pocita blok, protoze je potreba klepat i na parent, kvuli damagehandleru
                }
                else // normalni blok (a to jedine z modifikovane tridy) 
                {
                    result = block.GetDamage(currentDamageInfo);
                }

                if (result) // Zlomeno
                {
                    HideGreenBox();
                    // A broken block adds one of its own type to the inventory, except spike
                    // blocks, which give nothing.
                    if (!CConfigBlocks.IsBlockSpikes(blockType)) // Bosti se nechce pridat (mel by bejt missleless, ale staveni spiku je harder nez "okopiruju bloku, kdyz ho nikam dam, pak k nemu pridam hroty")
                    {
                        playerManager.AddItem(blockType, 1, true);
                    }
                }
                else
                {
                    // When the block survives, the slider shows its remaining health.
                    healthSlider.UpdateSlider(block.DamageHandler);
                }
            }
        }

        /// <summary>
        /// Ukaze UI sliderbar pro: bloky, NPC
        /// </summary>
        /// <param name="pHit">Coho se trefil</param>
        private void ShowInfo(RaycastHit pHit)
        {
            // For an NPC, the slider shows only while it is alive, and the outline is hidden. For
            // any other hit, the slider shows the health of the block at the hit cell, or both are
            // hidden when there is no block.
            if (pHit.transform.gameObject.layer == Layer.NPC)
            {
                CNpcBase npc = pHit.transform.gameObject.GetComponent<CNpcBase>();
                if (npc.alive)
                {
                    healthSlider.ShowSlider(npc.damageHandler);
                }
                else
                {
                    healthSlider.HideSlider();
                }
                HideGreenBox();
            }
            else
            {
                CPosition3 currentBlockPos = new CPosition3(
                    Mathf.RoundToInt(pHit.point.x - pHit.normal.x / 20),
                    Mathf.RoundToInt(pHit.point.y - pHit.normal.y / 20),
                    Mathf.RoundToInt(pHit.point.z - pHit.normal.z / 20));
                CBlock block = world.GetBlock(currentBlockPos, true);

                if (block == null)
                {
                    HideGreenBox();
                    healthSlider.HideSlider();
                    return;
                }
                healthSlider.ShowSlider(block.DamageHandler);
            }
        }

        /// <summary>
        /// Shows green box
        /// </summary>
        /// /// <param name="pHit">Kam na kameru trefil raycast</param>
        /// <param name="pHaveWeapon"></param>
        private void ShowGreenBox(RaycastHit pHit, bool pHaveWeapon)
        {
            // An NPC hit leaves the outline as it is; ShowInfo, called right after in Update,
            // hides it.
            if (pHit.transform.gameObject.layer == Layer.NPC)
            {
                return;
            }
            // A weapon marks the hit block itself (normal subtracted), while a block to build
            // marks the free neighbour cell (normal added). These are the same cells that Attack
            // and BuildHandle act on.
            if (pHaveWeapon)
            {
                Vector3 currentBlockPos = new Vector3()
                {
                    x = Mathf.RoundToInt(pHit.point.x - pHit.normal.x / 20),
                    y = Mathf.RoundToInt(pHit.point.y - pHit.normal.y / 20),
                    z = Mathf.RoundToInt(pHit.point.z - pHit.normal.z / 20),
                };
                outlineBox.Show(currentBlockPos);
            }
            else
            {
                Vector3 currentBlockPos = new Vector3()
                {
                    x = Mathf.RoundToInt(pHit.point.x + pHit.normal.x / 20),
                    y = Mathf.RoundToInt(pHit.point.y + pHit.normal.y / 20),
                    z = Mathf.RoundToInt(pHit.point.z + pHit.normal.z / 20),
                };
                outlineBox.Show(currentBlockPos);
            }
        }

        /// <summary>
        /// Hides green box
        /// </summary>
        private void HideGreenBox()
        {
            outlineBox.Hide();
        }

        /// <summary>
        /// Spousti animace objektu v ruce.
        /// V pripade balistickych zbrani nespousti animaci.
        /// </summary>
        /// <param name="pIsAimingNpc"></param>
        private void OnHandUsed(bool pIsAimingNpc = false)
        {
            // An empty hand animates nothing. A weapon picks its animation by type, and any other
            // held item plays the hand chunk's use animation.
            if (handBlock != null)
            {
                if (handBlock.category == EBlockCategory.Weapon)
                {
                    // Animations are reset before each new one; weapon types not listed below get
                    // only the reset.
                    handWeapon.ResetAnimations();
                    // Po stiskni udela neco, to neco je(zatin "Swing" atd...)
                    switch (handWeapon.GetHandedWeapon())
                    {
                        // Lopaty
                        case EBlockType.GoldShovel:
                        case EBlockType.DiaShovel:
                        case EBlockType.StoneShovel:
                        case EBlockType.IronShovel:

                                        if (!pIsAimingNpc)
                                            {
                                                handWeapon.SetAnimation(Animations.Dig);
                                            }
                                            else
                                            {
                                                handWeapon.SetAnimation(Animations.Swing);
                                            }
                                            break;
                        // Kladiva, a nastroje pro kopani, na zemi/stromky. (Swing)
                        case EBlockType.GoldHammer:
                        case EBlockType.GoldAxe:
                        case EBlockType.GoldPickAxe:
                        case EBlockType.DiaHammer:
                        case EBlockType.DiaAxe:
                        case EBlockType.DiaPickAxe:
                        case EBlockType.StoneHammer:
                        case EBlockType.StonePickAxe:
                        case EBlockType.StoneAxe:
                        case EBlockType.IronHammer:
                        case EBlockType.IronPickAxe:
                        case EBlockType.IronAxe:
                            handWeapon.SetAnimation(Animations.Swing);
                            break;
                        // Specialni zbrane - bodak
                        case EBlockType.GoldKnife:                        
                        case EBlockType.GoldSpear:
                        case EBlockType.DiaKnife:
                        case EBlockType.DiaSpear:
                        case EBlockType.StoneKnife:
                        case EBlockType.StoneSpear:
                        case EBlockType.IronKnife:
                        case EBlockType.IronSpear:
                            handWeapon.SetAnimation(Animations.Attack);
                            break;
                    }
                }
                else
                {
                    handChunk.AnimateUsingObject();
                }
            }
        }

        /// <summary>
        /// Prede info zbrani, aby podle toho zvolila zda zrusit zbran, ci pouze ukoncit animaci.
        /// </summary>
        private void OnShoot()
        {
            // Only a bow gets the Shoot animation; other weapons just have their animations reset.
            if (handBlock != null && handBlock.category == EBlockCategory.Weapon)
            {
                handWeapon.ResetAnimations();

                if (handWeapon.IsBowInHand)
                {
                    handWeapon.SetAnimation(Animations.Shoot);
                }
            }
        }

        /// <summary>
        /// Metoda se pouziva k animacim predmetu v ruce a plynule a idle animace logicky spolu souvisi,
        /// takze se pouzivaji tyze vektory a parametry.
        /// </summary>
        /// <param name="pIndex"></param>
        public void OnHandMove(int pIndex)
        {
            // pIndex 0 means idle and any other value means moving. Weapon animations are skipped
            // during a tap or hold, leaving the use animation in place; other items sway with the
            // idle or move vector.
            if (handBlock != null)
            {
                if (handBlock.category == EBlockCategory.Weapon)
                {
                    if (!isTap && !isHold)
                    {
                        if (pIndex == 0)    // idle
                        {
                            handWeapon.ResetAnimations();
                            handWeapon.SetAnimation(Animations.Idle);
                        }
                        else                // move fwd
                        {
                            handWeapon.ResetAnimations();
                            handWeapon.SetAnimation(Animations.Run);
                        }
                    }
                }
                else
                {
                    if (pIndex == 0)
                    {
                        handChunk.AnimateMovingObject(idleVector, 0.7f);
                    }
                    else
                    {
                        handChunk.AnimateMovingObject(moveVector, 0.25f);
                    }
                }
            }
        }

        /// <summary>
        /// Pokud strili hracem ridenou N71 si snizi counter o 1
        /// </summary>
        /// <returns>True, pokud arrow counter nebyl 0</returns>
        public bool TryShoot()
        {
            // Each successful try uses one arrow. With no arrows, the "Out of arrows" tooltip
            // (value 2) is queued only when the tooltip queue is empty, so repeated taps do not
            // stack messages.
            if (playerManager.GetAmountItem(EBlockType.Arrow) > 0)
            {
                playerManager.RemoveItem(EBlockType.Arrow, 1);
                return true;
            }
            else
            {
                // Ute ukaze tooltip pokud zustane bez sipov
                if (tooltipController.QueueSize == 0)
                    tooltipController.AddTooltip("Out of arrows", 2);
                return false;
            }
        }

        /// <summary>
        /// Metoda pro vykresleni sipu v ruce a vystrelu danneho ze zbrane.
        /// Mela by se tak z nepouzivat. CHeck pokud vracti false, pokud ne, return;
        /// </summary>
        public void Shoot()
        {
            // If the weapon reports that the shot did not happen, the arrow taken by TryShoot is
            // given back.
            if (!handWeapon.Shoot())
                inGameController.playerManager.AddItem(EBlockType.Arrow, 1, false);
        }

        /// <summary>
        /// Resetuje luk do puvodnich hodnot.
        /// </summary>
        public void ResetBow()
        {
            handWeapon.ResetBowWeapon();
        }

        /// <summary>
        /// Computes block direction
        /// </summary>
        /// <param name="pDirection"></param>
        /// <returns></returns>
        public EDirection ComputeBlockDirection(EDirection pDirection)
        {
            // Yaw is split into four 90-degree sectors with edges at 45, 135, 225 and 315. For
            // example, yaw 90 turns Front into Right, while yaw 0, 330 or exactly 45 keeps the
            // direction.
            float y = cameraTransform.eulerAngles.y;

            if (y > 45 && y <= 135)     // blocks are rotated like this
            {
                switch (pDirection)
                {
                    case EDirection.Front: return EDirection.Right;
                    case EDirection.Right: return EDirection.Back;
                    case EDirection.Back: return EDirection.Left;
                    case EDirection.Left: return EDirection.Front;
                }
            }
            else if (y > 135 && y <= 225)
            {
                switch (pDirection)
                {
                    case EDirection.Front: return EDirection.Back;
                    case EDirection.Right: return EDirection.Left;
                    case EDirection.Back: return EDirection.Front;
                    case EDirection.Left: return EDirection.Right;
                }
            }
            else if (y > 225 && y <= 315)
            {
                switch (pDirection)
                {
                    case EDirection.Front: return EDirection.Left;
                    case EDirection.Left: return EDirection.Back;
                    case EDirection.Back: return EDirection.Right;
                    case EDirection.Right: return EDirection.Front;
                }
            }
            // Yaw above 315 or up to 45 lands here, as does any direction the switches above did
            // not match.
            return pDirection;
        }
        
        /// <summary>
        /// Uses the same sectors as ComputeBlockDirection, so yaw 180 gives Back and yaw 10 gives
        /// Front.
        /// </summary>
        public EDirection GetPlayerDirection()
        {
            float y = cameraTransform.eulerAngles.y;
            if (y > 45 && y <= 135)     //  blocks are rotated like this
            {
                return EDirection.Right;
            }
            else if (y > 135 && y <= 225)
            {
                return EDirection.Back;
            }
            else if (y > 225 && y <= 315)
            {
                return EDirection.Left;
            }
            return EDirection.Front;
        }

        /// <summary>
        /// Restarts the shared particle burst at pPos with pTex; Stop and Clear remove the previous
        /// hit's particles before Play, so quick hits each show a fresh burst.
        /// </summary>
        private void PlayDamageEffect(Vector3 pPos, Texture pTex)
        {
            blockParticleSystem.transform.position = pPos;
            // This sets the texture on the referenced material itself, so everything using
            // blockParticleMaterial shows the new texture.
            blockParticleMaterial.SetTexture("_MainTex", pTex);
            blockParticleEmitter.Stop();
            blockParticleEmitter.Clear();
            blockParticleEmitter.Play();
        }
    }
}
