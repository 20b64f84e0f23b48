/*
 * Abstract base for rigidbody-driven NPCs that combines movement, animation state, damage and
 * saving. Awake caches components and derives speeds, and OnEnable resets the visuals and starts a
 * timer that calls UpdateBehavior every 0.25 s. Update calls ProcessMovingForward while the NPC is
 * moving, and FixedUpdate moves the body by velocity scaled by the animator speed. GetDamage
 * pushes the NPC away through externalForce until FixedUpdate has decayed the velocity. On death
 * it chains OnNpcDied, DeathAnimation and finally Destroy. CastHeightRays fills the raycastHits
 * grid, which HaveSpace, FindRaycastHit and HitCollider then read, so subclasses must cast before
 * they query.
 */
using SolvoTix;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// Subclasses supply the AI by overriding UpdateBehavior, ProcessMovingForward,
    /// MakeRandomDecision, SetData and ResetAnimations, which are all empty here. The base owns
    /// physics, animation switching, damage and saving.
    /// </summary>
    public abstract class CNpcBase : CMonoBehaviour, IDamageable
    {
        /// <summary>
        /// Frekvence aktualizace pohybu NPC
        /// </summary>
        private const float AI_UPDATE_TIMER = 0.25f;
        /// <summary>
        /// Reach of every forward ray cast by CastHeightRays and CastRays.
        /// </summary>
        private const float RAY_LENGTH = 1.25f;
        /// <summary>
        /// Seconds the mesh alpha takes to fade to zero after death; Destroy is scheduled one
        /// second after the fade ends.
        /// </summary>
        private const float DEATH_FADE_TIME = 3f;

        /// <summary>
        /// Pocet, kolikrat se NPC pokusi ziskat novy random smer, pokud pred nim nema miisto
        /// </summary>
        protected const int FRONT_OBJECT_COUNTER_MAX = 10;

        #region Inspector
        /// <summary>
        /// Used as both current and maximum health when Spawn receives zero health and zero armor.
        /// </summary>
        [SerializeField, Tooltip("Maximalny zivot")]
        protected short maxHealth;
        [SerializeField, Tooltip("Brnenie")]
        protected short armor;
        /// <summary>
        /// Multiplied by baseSpeedAnim in Awake to give finalWalkSpeed. For example, 0.04 * 1.5 =
        /// 0.06 world units per physics step at animator speed 1.
        /// </summary>
        [SerializeField, Tooltip("O kolik se NPC pohne ve svete pri chuzi")]
        protected float walkMovement;
        [SerializeField, Tooltip("O kolik se NPC pohne ve svete pri behani")]
        protected float runMovement;
        /// <summary>
        /// Also the animator playback speed for every state except Running and Following, through
        /// animSpeed.
        /// </summary>
        [SerializeField, Tooltip("Zakladna rychlost vsech animaci krome behu")]
        protected float baseSpeedAnim;
        [SerializeField, Tooltip("Rychlost animace behu")]
        protected float runningSpeedAnim;
        /// <summary>
        /// Turned into jumpVec in Awake; FixedUpdate adds it once as a position offset when jumping
        /// is set.
        /// </summary>
        [SerializeField, Tooltip("Rychlost skoku")]
        protected float jumpSpeed;
        [SerializeField, Tooltip("Typ npc")]
        protected ENpcType npcType;
        [SerializeField, Tooltip("Typ pohybu")]
        protected EMovingType movingType;
        /// <summary>
        /// Each entry is rolled independently against its probability in GetRewards, which iterates
        /// the array directly, so it must be assigned.
        /// </summary>
        [SerializeField]
        protected SReward[] rewards;
        /// <summary>
        /// z is the forward offset of the front ray origins and y the height of frontRayPosition;
        /// frontBottomPosition uses only z.
        /// </summary>
        [SerializeField, Tooltip("Pivot raycastov")]
        public Vector3 raycastPivot;
        /// <summary>
        /// x selects the width of the ray fan (1 to 3 give 2 to 4 rays) and y the index of the top
        /// ray row. raycastHits is sized [x+1, y+1] to match.
        /// </summary>
        [SerializeField]
        public CPosition3 size;

        /// <summary>
        /// Its material alpha is set back to 1 in OnEnable and tweened to 0 on death.
        /// </summary>
        [SerializeField, Tooltip("Povinne. Reference na mesh renderer NPC")]
        protected Renderer meshRenderer;
        /// <summary>
        /// Its height sets halfHeightVec and the height of frontMidPosition.
        /// </summary>
        [SerializeField, Tooltip("Povinne. Reference na collider NPC, ktery koliduje se vsim")]
        public BoxCollider mainCollider;
        #endregion

        /// <summary>
        /// Displacement per physics step before animator-speed scaling. RecomputeVelocity sets it
        /// for walking and GetDamage for knockback.
        /// </summary>
        public Vector3 velocity { get; protected set; }

        /// <summary>
        /// referencia na rigid body
        /// </summary>
        protected Rigidbody body;

        /// <summary>
        /// referencia na animator
        /// </summary>
        protected Animator anim;

        /// <summary>
        /// Pozice hlavniho raycastu pred NPC
        /// </summary>
        protected Vector3 frontRayPosition => transform.position + ExtensionForCommon.Set(transform.forward * raycastPivot.z, y: raycastPivot.y);

        /// <summary>
        /// Pozice raycastu pred NPC u podlahy
        /// </summary>
        protected Vector3 frontBottomPosition => transform.position + ExtensionForCommon.Set(transform.forward, y: 0f) * raycastPivot.z;

        /// <summary>
        /// Pozice raycastu pred NPC v polovine vysky hlavniho raycastu
        /// </summary>
        protected Vector3 frontMidPosition => transform.position + ExtensionForCommon.Set(transform.forward * raycastPivot.z, y: mainCollider.size.y / 2);

        /// <summary>
        /// Singleton fetched in Awake; it supplies the pause flag, game mode, world blocks,
        /// npcManager and playerManager.
        /// </summary>
        protected CInGameController gameController;

        /// <summary>
        /// NPC skace
        /// </summary>
        protected bool jumping;

        /// <summary>
        /// Na NPC pusobi externi sila (napriklad kulka), takze je treba provest update pohybu
        /// </summary>
        protected bool externalForce;

        /// <summary>
        /// Sila skoku
        /// </summary>
        protected Vector3 jumpVec;

        /// <summary>
        /// Kolikrat jiz NPC nema pred sebou misto na pohyb vpred
        /// </summary>
        protected int frontObjectCounter;

        /// <summary>
        /// Stred NPC na ose Y
        /// </summary>
        protected Vector3 halfHeightVec;

        /// <summary>
        /// Collider mid-height above the transform origin; a collider 2 units tall gives position
        /// plus 1 on Y.
        /// </summary>
        public Vector3 centerPosition => transform.position + halfHeightVec;

        /// <summary>
        /// Raycasty pred NPC pro zjistovani vysky
        /// </summary>
        protected RaycastHit[,] raycastHits;

        /// <summary>
        /// Sipky, ktere se mu zapichly na tele
        /// </summary>
        private List<Transform> arrows;

        /// <summary>
        /// Stavova promena pro ukladani
        /// </summary>
        private CSerializedNPC serializedNpc;

        /// <summary>
        /// Changed through SetMovingState, which replays the animation only on a real change.
        /// Destroy writes None directly, which makes isActive false.
        /// </summary>
        public EMovingState movingState { get; protected set; }
        public EMovingType typeOfMove => movingType;
        public ENpcType typeOfNpc => npcType;

        /// <summary>
        /// Je NPC neaktivni, napriklad po destroy
        /// </summary>
        public bool isActive => gameObject.activeSelf && movingState != EMovingState.None;

        /// <summary>
        /// Finalni rychlost pohmybu vpred pri chuzi
        /// </summary>
        private float finalWalkSpeed;

        /// <summary>
        /// Finalni rychlost pohmybu vpred pri behu
        /// </summary>
        private float finalRunSpeed;

        /// <summary>
        /// States in which Update drives ProcessMovingForward and in which turning also recomputes
        /// velocity.
        /// </summary>
        protected bool isInMove => movingState == EMovingState.Walking || movingState == EMovingState.Running || movingState == EMovingState.Following;
        protected bool isFollowingOrAttacking => movingState == EMovingState.Following || movingState == EMovingState.Attacking;

        /// <summary>
        /// Running and Following share the run speed; every other state, Standing included, reports
        /// the walk speed.
        /// </summary>
        public virtual float speed => movingState == EMovingState.Running || movingState == EMovingState.Following ? finalRunSpeed : finalWalkSpeed;

        public virtual float animSpeed => movingState == EMovingState.Running || movingState == EMovingState.Following ? runningSpeedAnim : baseSpeedAnim;

        /// <summary>
        /// Null until Spawn runs, so dead reads true and alive false before the first spawn.
        /// </summary>
        public CDamageEnemyHandler damageHandler { get; private set; }
        public bool dead => damageHandler == null || damageHandler.dead;
        public bool alive => damageHandler != null && damageHandler.alive;

        /// <summary>
        /// True only when the last recorded damage source refers to a CPlayerManager.
        /// </summary>
        protected bool lastDamageWasFromPlayer => damageHandler != null && damageHandler.lastDamageSource &&
               damageHandler.lastDamageSource.damageable is CPlayerManager;

        /// <summary>
        /// NPC zpusobi spike blocku 1 poskozeni
        /// </summary>
        private DamageInfo spikesDamageInfo = new DamageInfo(1, EWeaponType.Hammer);

        /// <summary>
        /// Gate for spike damage in OnCollisionEnter; TryToGetDamage closes it for one second after
        /// a hit.
        /// </summary>
        private bool canGetDamage = true;

        /// <summary>
        /// Runs once per instance, so the derived values computed here (jumpVec, halfHeightVec,
        /// final speeds, ray grid) keep their spawn-time inputs.
        /// </summary>
        protected void Awake()
        {
            CAssert.AutoCheck(this, EObjectsToCheck.All, EPublicFieldsSettings.All);            
            gameController = CSingleton<CInGameController>.Instance;
            jumpVec = Vector3.up * jumpSpeed;
            // Half the collider height, used by centerPosition.
            halfHeightVec.Set(0, mainCollider.size.y / 2, 0);
            // Marks this NPC as the source of the damage it deals back to spike blocks.
            spikesDamageInfo.source = new DamageSource(transform, this);
            // One extra slot per axis because CastHeightRays fills indices 0 through size
            // inclusive.
            raycastHits = new RaycastHit[size.x + 1, size.y + 1];
            serializedNpc = new CSerializedNPC();
            body = GetComponent<Rigidbody>();
            anim = GetComponent<Animator>();
            jumping = false;
            externalForce = false;
            frontObjectCounter = 0;
            finalWalkSpeed = walkMovement * baseSpeedAnim;
            finalRunSpeed = runMovement * runningSpeedAnim;
        }

        /// <summary>
        /// Runs on every enable, so a reused NPC becomes visible and upright again, with its
        /// animator, gravity and live NPC layer restored, undoing what OnNpcDied and DeathAnimation
        /// changed.
        /// </summary>
        protected void OnEnable()
        {
            Color color = meshRenderer.material.color;
            color.a = 1;
            meshRenderer.material.color = color;

            // Spike damage from collisions is only possible in Survival and Creative mode.
            // TryToGetDamage still resets the flag to true one second after any hit.
            canGetDamage = gameController.gameMode == CCraftingDead.EGameMode.SurvivalMode || gameController.gameMode == CCraftingDead.EGameMode.CreativeMode;
            // Clears the tilt left by the death rotation tween and any pitch from
            // SetRandomLookingDirection.
            transform.rotation = Quaternion.identity;
            anim.enabled = true;
            body.useGravity = true;
            body.freezeRotation = true;
            gameObject.layer = Layer.NPC;
            // Replays the animation for the current state directly, because SetMovingState would
            // skip a state that has not changed.
            ReloadAnimations();

            //NPC je po spawnu nekde ve svete a je ve stavu standing, takze neda smysl pokracovat, dokud neudela random rozhodnuti a nezacne se pohybovat
            if (movingState == EMovingState.Standing)
            {
                // A forced decision so that an NPC spawned standing starts moving at once.
                MakeRandomDecision(true);
            }
            // Repeats every 0.25 s and is skipped while paused, during knockback or after death.
            // It reads damageHandler, so Spawn must have created it by the first tick.
            this.Timer(() =>
            {
                if (gameController.paused || externalForce || damageHandler.dead)
                {
                    return;
                }
                UpdateBehavior();
            }, AI_UPDATE_TIMER, AI_UPDATE_TIMER);
        }

        /// <summary>
        /// Spawnne NPC na miste s danymi parametry
        /// </summary>
        /// <param name="pMovingState"></param>
        /// <param name="pVelocity"></param>
        /// <param name="pHealth"></param>
        /// <param name="pArmor"></param>
        /// <param name="pClimbing"></param>
        public void Spawn(EMovingState pMovingState, Vector3 pVelocity, short pHealth = 0, short pArmor = 0, bool pClimbing = false)
        {
            // Zero health together with zero armor means a fresh spawn at full health with the
            // inspector armor. Any other pair, such as restored save data, is used as given
            // together with maxHealth.
            if (pHealth == 0 && pArmor == 0)
            {
                damageHandler = new CDamageEnemyHandler(maxHealth, maxHealth, armor);
            }
            else
            {
                damageHandler = new CDamageEnemyHandler(pHealth, maxHealth, pArmor);
            }
            velocity = pVelocity;
            jumping = false;
            // SetData runs last, so subclass setup sees the new state and velocity.
            SetMovingState(pMovingState);
            SetData(pClimbing);
        }
        
        /// <summary>
        /// Tato metoda se vola kdyz zacina den
        /// </summary>
        public virtual void OnDayStart()
        { }
        
        /// <summary>
        /// Tato metoda se vola kdyz zacina noc
        /// </summary>
        public virtual void OnNightStart()
        { }
        
        protected virtual void SetData(bool pClimbing)
        { }

        /// <summary>
        /// Hlavni metoda v AI, vola se kazdych 1/4 sec
        /// </summary>
        protected virtual void UpdateBehavior()
        {

        }

        /// <summary>
        /// Per-frame forward movement, skipped under the same conditions as the AI timer. Like the
        /// timer, it needs damageHandler to be set.
        /// </summary>
        protected void Update()
        {
            if (gameController.paused || externalForce || damageHandler.dead)
            {
                return;
            }

            if (isInMove)
            {
                ProcessMovingForward();
            }
        }

        /// <summary>
        /// Moves the body by writing its position directly, by velocity times anim.speed per step,
        /// so Pause(true) also stops walking. For example, velocity (0,0,0.06) at speed 1.5 moves
        /// 0.09 forward per step.
        /// </summary>
        private void FixedUpdate()
        {
            if (gameController.paused)
            {
                return;
            }
            body.position += velocity * anim.speed;
            if (jumping)
            {
                // A jump is a single-step shift up by jumpVec plus one unit forward, after which
                // the flag clears.
                body.position += jumpVec + transform.forward;
                jumping = false;
            }

            // Knockback decays by multiplying the velocity by body.drag each step. Once the
            // magnitude is 0.01 or less, it zeroes the velocity and clears externalForce so that
            // Update and the AI resume. The NPC then returns to Standing only if it is still
            // alive.
            if (externalForce)
            {
                if (velocity.magnitude > 0.01f)
                {
                    velocity *= body.drag;
                }
                else
                {
                    velocity = CVector3.zero;
                    externalForce = false;
                    if (alive)
                    {
                        SetMovingState(EMovingState.Standing);
                    }
                }
            }
        }

        /// <summary>
        /// Hitting another NPC makes a wandering NPC re-decide and skip the spike check. A
        /// following or attacking NPC instead forces a CFriendlyNpc it hits to re-decide, then goes
        /// on to the spike check.
        /// </summary>
        protected void OnCollisionEnter(Collision collision)
        {
            if (collision.transform.CompareTag("NPC"))
            {
                if (!isFollowingOrAttacking)
                {
                    MakeRandomDecision(true);
                    return;
                }
                else
                {
                    var friendlyNpc = collision.gameObject.GetComponent<CFriendlyNpc>();
                    if (friendlyNpc.IsNotNull())
                    {
                        friendlyNpc.MakeRandomDecision(true);
                    }
                }
            }
          
            if (canGetDamage)
            {
                // Only box colliders are checked. The block is looked up at the collider's center
                // offset by the other transform's position and converted to CPosition3.
                var box = collision.collider as BoxCollider;
                if (box.IsNotNull())
                {
                    TryToGetDamage(gameController.world.GetBlock((CPosition3)(box.center + collision.transform.position), true));
                }
            }
        }

        /// <summary>
        /// Hook run by Animate before each trigger is set; empty in the base.
        /// </summary>
        protected virtual void ResetAnimations()
        {
           
        }

        /// <summary>
        /// Called from Update every frame while isInMove holds; empty in the base.
        /// </summary>
        protected virtual void ProcessMovingForward()
        {
        }

        #region Raycasts

        /// <summary>
        /// Fills raycastHits with a fan of forward rays, one row per unit of height starting at
        /// frontRayPosition. For example, size (2,1) casts three rays at +0.8, 0 and -0.8 along
        /// right, at two heights one unit apart. A missed ray leaves a default hit in its slot.
        /// </summary>
        protected void CastHeightRays()
        {
            var direction = transform.forward;
            var rightVector = transform.right;

            var skyPosition = frontRayPosition;

            for (int y = 0; y <= size.y; y++)
            {
                switch (size.x)
                {
                    case 1:
                        Physics.Raycast(skyPosition + rightVector * 0.3f, direction, out raycastHits[0, y], RAY_LENGTH, LayerMasks.NotPlayer, QueryTriggerInteraction.Ignore);
                        Physics.Raycast(skyPosition - rightVector * 0.3f, direction, out raycastHits[1, y], RAY_LENGTH, LayerMasks.NotPlayer, QueryTriggerInteraction.Ignore);

                        break;
                    case 2:
                        Physics.Raycast(skyPosition + rightVector * 0.8f, direction, out raycastHits[0, y], RAY_LENGTH, LayerMasks.NotPlayer, QueryTriggerInteraction.Ignore);
                        Physics.Raycast(skyPosition, direction, out raycastHits[1, y], RAY_LENGTH, LayerMasks.NotPlayer, QueryTriggerInteraction.Ignore);
                        Physics.Raycast(skyPosition - rightVector * 0.8f, direction, out raycastHits[2, y], RAY_LENGTH, LayerMasks.NotPlayer, QueryTriggerInteraction.Ignore);
                        break;
                    case 3:
                        Physics.Raycast(skyPosition + rightVector * 1.35f, direction, out raycastHits[0, y], RAY_LENGTH, LayerMasks.NotPlayer, QueryTriggerInteraction.Ignore);
                        Physics.Raycast(skyPosition + rightVector * 0.45f, direction, out raycastHits[1, y], RAY_LENGTH, LayerMasks.NotPlayer, QueryTriggerInteraction.Ignore);
                        Physics.Raycast(skyPosition - rightVector * 0.45f, direction, out raycastHits[2, y], RAY_LENGTH, LayerMasks.NotPlayer, QueryTriggerInteraction.Ignore);
                        Physics.Raycast(skyPosition - rightVector * 1.35f, direction, out raycastHits[3, y], RAY_LENGTH, LayerMasks.NotPlayer, QueryTriggerInteraction.Ignore);
                        break;
                }

                for (int x = 0; x <= size.x; x++)
                {
                    //odstraneni moznosti, aby se NPC svym vlastnim raycastem trefilo do sebe samo
                    if (raycastHits[x, y].rigidbody == body)
                    {
                        raycastHits[x, y] = CUtility.emptyHit;
                    }
                }
                // Next row, one unit higher.
                skyPosition.y++;
            }
        }

        /// <summary>
        /// Casts down from the front ray origin, up to 3 times size.y, against chunk geometry to
        /// check for ground ahead. Flyers always pass. Each miss increments frontObjectCounter and
        /// any hit resets it to 0.
        /// </summary>
        protected bool IsColliderInFront()
        {
            if (movingType == EMovingType.Flying)
            {
                return true;
            }

            var hit = Physics.Raycast(frontRayPosition, CVector3.down, size.y * 3f, LayerMasks.Chunk, QueryTriggerInteraction.Ignore);

            if (hit)
            {
                frontObjectCounter = 0;
            }
            else
            {
                frontObjectCounter++;
            }

            return hit;
        }

        /// <summary>
        /// Sweeps the rigidbody along its facing, rotated through CUtility.RotateVector with pAngle
        /// on the Y axis when pAngle is nonzero. The way counts as clear if nothing is hit within
        /// pDistance or if the first hit is on the player layer.
        /// </summary>
        protected bool CanGoForward(float pAngle, float pDistance)
        {
            //v pripade, ze NPC je okolo sebe natoceno, musi se pred nim raycast natocit
            Vector3 direction = pAngle == 0 ? transform.forward : CUtility.RotateVector(transform.forward, new Vector3(0, pAngle, 0));

            return !body.SweepTest(direction, out RaycastHit hit, pDistance, QueryTriggerInteraction.Ignore) || hit.transform.gameObject.layer == Layer.Player;
        }

        /// <summary>
        /// True when no row from minHeight to maxHeight has a non-trigger hit, counting NPCs as
        /// obstacles, in the latest CastHeightRays result. Rows above size.y count as free.
        /// </summary>
        protected bool HaveSpace(int minHeight, int maxHeight)
        {
            for (int height = minHeight; height <= maxHeight; height++)
            {
                if (HitCollider(height, true))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Zjisti, jake raycasty se triknuly a vrati ho, minHeight a maxHeight je nejmensi a nejvetsi index vrtsvy do ktere se ma NPC divat
        /// </summary>
        /// <param name="minHeight"></param>
        /// <param name="maxHeight"></param>
        /// <returns></returns>
        protected RaycastHit FindRaycastHit(int minHeight, int maxHeight, bool pReversed)
        {
            // With pReversed it scans from the top row down, otherwise from the bottom row up. The
            // first row with any hit wins, and its hit with the lowest x index is returned.
            if (pReversed)
            {
                for (int i = maxHeight; i >= minHeight; i--)
                {
                    RaycastHit localRay = FindRaycastHit(i);

                    if (localRay.collider)
                    {
                        return localRay;
                    }
                }
            }
            else
            {
                for (int i = minHeight; i <= maxHeight; i++)
                {
                    RaycastHit localRay = FindRaycastHit(i);

                    if (localRay.collider)
                    {
                        return localRay;
                    }
                }
            }
            return CUtility.emptyHit;
        }

        /// <summary>
        /// Vrati prvni raycast na dane vysce
        /// </summary>
        /// <param name="pHeight"></param>
        /// <returns></returns>
        protected RaycastHit FindRaycastHit(int pHeight)
        {
            // Rows above the grid yield an empty hit rather than an index error.
            if (pHeight > size.y)
            {
                return CUtility.emptyHit;
            }

            for (int x = 0, count = raycastHits.GetLength(0); x < count; x++)
            {
                RaycastHit hit = raycastHits[x, pHeight];
                if (hit.collider)
                {
                    return hit;
                }
            }
            return CUtility.emptyHit;
        }

        /// <summary>
        /// Any non-trigger hit in the row counts. With pCanBeNpc false, hits on the NPC layer are
        /// ignored. Rows above size.y report false.
        /// </summary>
        protected bool HitCollider(int pHeight, bool pCanBeNpc = true)
        {
            if (pHeight > size.y)
            {
                return false;
            }

            var result = false;
            for (int x = 0, count = raycastHits.GetLength(0); x < count; x++)
            {
                RaycastHit hit = raycastHits[x, pHeight];
                var isValidHit = hit.collider && !hit.collider.isTrigger;

                if (isValidHit && !pCanBeNpc)
                {
                    isValidHit &= hit.transform.gameObject.layer != Layer.NPC;
                }

                result |= isValidHit;
            }
            return result; 
        }

        #endregion                 

        /// <summary>
        /// Does nothing without an Animator. Otherwise it runs the ResetAnimations hook, fires the
        /// trigger and sets the playback speed, which FixedUpdate also uses to scale movement.
        /// </summary>
        protected void Animate(int pAnimation, float pAnimSpeed = 1)
        {
            if (anim == null)
            {
                return;
            }

            ResetAnimations();            

            anim.SetTrigger(pAnimation);
            anim.speed = pAnimSpeed;
        }

        /// <summary>
        /// Vrati true, pokud nema dal zivot a NPC by se melo zabit
        /// </summary>
        /// <param name="pDamageInfo"></param>
        public virtual bool GetDamage(DamageInfo pDamageInfo)
        {
            // An NPC that is already dead reports true without taking damage or knockback again.
            if (damageHandler.dead)
            {
                return true;
            }

            damageHandler.Damage(pDamageInfo);

            if (pDamageInfo.source)
            {
                // Knockback points away from the source horizontally, scaled by force, with a
                // fixed 0.2 upward part. A source straight behind along -Z with force 0.5 gives
                // (0, 0.2, 0.5).
                Vector3 v = (transform.position - pDamageInfo.source.source.position).normalized;
                v.x *= pDamageInfo.force;
                v.y = 0.2f;
                v.z *= pDamageInfo.force;
                velocity = v;
                externalForce = true;
                // externalForce suspends Update and the AI timer until FixedUpdate has decayed
                // this velocity.
                SetMovingState(EMovingState.Standing);
            }
            else
            {
                // Damage without a source only nudges the NPC 0.1 backward.
                velocity = -transform.forward * 0.1f;
                externalForce = true;
                SetMovingState(EMovingState.Standing);
            }

            // Death is handled after the knockback is set, so the body keeps sliding while
            // FixedUpdate decays the velocity. Because alive is then false, the NPC is not
            // returned to Standing.
            if (damageHandler.dead)
            {
                OnNpcDied(pDamageInfo);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unici NPC, tato metoda by se nemela nikdy pouzivat, misto toho se metoda pouziva npcManager.OnNpcDied(CNpcBase)
        /// </summary>
        public virtual void Destroy()
        {
            // Setting None makes isActive false before npcManager receives the NPC.
            movingState = EMovingState.None;
            RemoveArrows();
            gameController.npcManager.OnNpcDied(this);
        }

        /// <summary>
        /// Zapicht sipku do NPC
        /// </summary>
        /// <param name="arrow"></param>
        public void AddArrow(Transform arrow)
        {
            // The list is created on the first arrow.
            if (arrows == null)
            {
                arrows = new List<Transform>();
            }

            arrows.Add(arrow);
        }

        /// <summary>
        /// Deaktivuje sipky v NPC
        /// </summary>
        public void RemoveArrows()
        {
            // Arrow objects are deactivated rather than destroyed, then dropped from the list.
            if (arrows != null)
            {
                for (int i = 0; i < arrows.Count; i++)
                {
                    arrows[i].gameObject.SetActive(false);
                }
                arrows.Clear();
            }
        }

        /// <summary>
        /// Switches to Dead, which disables the animator, lets the body rotate freely, moves it to
        /// the dead-NPC layer, drops its arrows and starts the death animation. Rewards are rolled
        /// only when the killing source's transform is tagged Player.
        /// </summary>
        private void OnNpcDied(DamageInfo pDamageInfo)
        {
            CDebug.Log("NPC", gameObject.name + " died");
            SetMovingState(EMovingState.Dead);
            body.freezeRotation = false;
            gameObject.layer = Layer.NPCDead;
            RemoveArrows();
            DeathAnimation();
            //Objekt, ktery ho zabil je hrac
            if (pDamageInfo.source && pDamageInfo.source.source.CompareTag("Player"))
            {
                var rewards = GetRewards();
                for (int i = 0; i < rewards.Count; i++)
                {
                    SReward rw = rewards[i];
                    gameController.playerManager.AddItem(rw.type, rw.amount);
                }
            }
        }

        /// <summary>
        /// Zaridi zobrazeni animace po umrti NPC
        /// </summary>
        protected virtual void DeathAnimation()
        {
            // Two-legged NPCs rotate -90 degrees about local X and four-legged ones ±90 degrees
            // about Z, chosen at random, each over one second. Flyers instead regain gravity.
            // Every type then fades out.
            switch (movingType)
            {
                case EMovingType.TwoLegs:
                    LeanTween.rotateLocal(gameObject, transform.localRotation.eulerAngles + 90 * Vector3.left, 1f);
                    break;
                case EMovingType.FourLegs:
                    Vector3 fallAxis = UnityEngine.Random.value < 0.5f ? Vector3.forward : Vector3.back;
                    LeanTween.rotateLocal(gameObject, transform.localRotation.eulerAngles + 90 * fallAxis, 1f);
                    break;
                case EMovingType.Flying:
                    body.useGravity = true;
                    break;
            }
            // Destroy runs one second after the fade completes, about four seconds after death in
            // total.
            LeanTween.alpha(meshRenderer.gameObject, 0, DEATH_FADE_TIME).setOnComplete(() =>
            {
                this.Timer(Destroy, 1f);
            });
        }

        /// <summary>
        /// Nastavi novy stav, ktery je nazveny po animaci
        /// </summary>
        /// <param name="pState"></param>
        public void SetMovingState(EMovingState pState)
        {
            // A call with the current state returns early, so its trigger is not fired again;
            // OnEnable replays the animation for a state that has not changed.
            if (movingState == pState)
            {
                return;
            }

            movingState = pState;

            ReloadAnimations();
        }

        private void ReloadAnimations()
        {
            switch (movingState)
            {
                case EMovingState.Standing:
                    Animate(Animations.Idle, animSpeed);
                    break;
                case EMovingState.Walking:
                    Animate(Animations.Walk, animSpeed);
                    break;
                case EMovingState.Attacking:
                    Animate(Animations.Attack, animSpeed);
                    break;
                case EMovingState.Running:
                case EMovingState.Following:
                    Animate(Animations.Run, animSpeed);
                    break;
                case EMovingState.Eating:
                    Animate(Animations.Eat, animSpeed);
                    break;
                // Dead disables the Animator instead of playing a clip; None changes nothing.
                case EMovingState.Dead:
                    anim.enabled = false;
                    break;
            }
        }

        /// <summary>
        /// Prepne stav do idle kvuli nepritomnosti mista
        /// </summary>
        protected void SetIdle()
        {
            // Zeroing the velocity after the state change stops FixedUpdate from drifting the
            // body.
            SetMovingState(EMovingState.Standing);
            velocity = CVector3.zero;
        }

        /// <summary>
        /// Nastavi random rotaci doleva nebo doprava
        /// </summary>
        protected void SetRandomLookingDirection(bool p3D = false)
        {
            // With p3D the NPC first pitches by up to 45 degrees either way. It then always yaws
            // 45 degrees left or right with equal odds.
            if (p3D)
            {
                transform.Rotate(Vector3.right, UnityEngine.Random.Range(-45f, 45f));
            }

            SetRotation(UnityEngine.Random.value < 0.5f ? -45 : 45);
        }

        /// <summary>
        /// NPC se pouze otoci tak, zevnitr muze z-ova pozice zustat stejna a bude se jenom tocit
        /// </summary>
        /// <param name="pLookAtVec"></param>
        public virtual void SetLookingDirection(Vector3 pLookAtVec)
        {
            // Flattening the target to the NPC's own height keeps the turn to yaw only.
            pLookAtVec.y = transform.position.y;
            transform.LookAt(pLookAtVec);

            // Velocity follows the new facing only while moving; a standing NPC keeps its current
            // velocity, such as knockback.
            if (isInMove)
            {
                RecomputeVelocity();
            }
        }

        /// <summary>
        /// Rotuje NPC o dany uhel to leva nebo prava
        /// </summary>
        /// <param name="pAngle"></param>
        public void SetRotation(float pAngle)
        {
            // Rotates about local up by pAngle degrees; negative values turn the other way.
            transform.Rotate(CVector3.up, pAngle, Space.Self);

            if (isInMove)
            {
                RecomputeVelocity();
            }
        }

        /// <summary>
        /// Pauza animace
        /// </summary>
        /// <param name="pValue"></param>
        public void Pause(bool pValue)
        {
            // Unpausing restores animSpeed for the current state, not whatever speed was last
            // passed to Animate.
            if (anim != null)
            {
                anim.speed = pValue ? 0 : animSpeed;
            }
        }

        /// <summary>
        /// Znovu vypocita rychlost pohybu NPC
        /// </summary>
        protected virtual void RecomputeVelocity()
        {
            // Takes the forward vector, scales X and Z by speed and zeroes Y, so a pitched NPC
            // moves more slowly over the ground. Forward (0.6,0,0.8) at speed 0.1 gives
            // (0.06,0,0.08).
            Vector3 v = transform.forward;
            v.x *= speed;
            v.y = 0;
            v.z *= speed;
            velocity = v;
        }

        /// <summary>
        /// Zkusi, zda NPC vstoupilo na spike block, pokud ano, sebere zivot a poskodi spike block
        /// </summary>
        /// <param name="pBlock"></param>
        protected bool TryToGetDamage(CBlock pBlock)
        {
            // On spikes the NPC takes the block's weapon damage, deals 1 hammer damage back to the
            // block, then ignores spike contact for one second.
            if (pBlock != null && pBlock.isSpikes)
            {
                GetDamage(pBlock.weaponInfo.CreateDamageInfo());
                
                pBlock.GetDamage(spikesDamageInfo);
                canGetDamage = false;

                //znovu dostane damage az po vterine
                this.Timer(() => canGetDamage = true, 1f);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Tato metoda se vola v pripade ze NPC vrazi do sebe a kazde 4 sekundy
        /// </summary>
        protected virtual void MakeRandomDecision(bool pForced = false)
        {
        }

        /// <summary>
        /// Each entry is rolled on its own, so any subset can drop. An entry with probability 0.3
        /// drops in about three of ten rolls.
        /// </summary>
        public List<SReward> GetRewards()
        {
            List<SReward> items = new List<SReward>();
            foreach (var reward in rewards)
            {
                if (UnityEngine.Random.value < reward.probability)
                {
                    items.Add(reward);
                }
            }
            return items;
        }

        /// <summary>
        /// Reuses one CSerializedNPC per NPC, so each call overwrites the object that the previous
        /// call returned.
        /// </summary>
        public virtual CSerializedNPC Save()
        {
            CSerializedNPC n = serializedNpc;
            n.velocity = velocity;
            n.state = movingState;
            n.health = damageHandler.health;
            n.armor = damageHandler.armor;
            n.rotation = transform.rotation;
            n.position = transform.position;
            n.type = typeOfNpc;
            return n;
        }

        /// <summary>
        /// Uses the same fan layout as CastHeightRays, but from one origin and direction given by
        /// the caller, against LayerMasks.All. It returns true only if every ray is clear, and
        /// sizes other than 1 to 3 give false.
        /// </summary>
        protected bool CastRays(Vector3 pPosition, Vector3 pDirecton)
        {
            var rightVector = transform.right;

            switch (size.x)
            {
                case 1:
                    return !Physics.Raycast(pPosition + rightVector * 0.3f, pDirecton, RAY_LENGTH, LayerMasks.All, QueryTriggerInteraction.Ignore) &&
                           !Physics.Raycast(pPosition - rightVector * 0.3f, pDirecton, RAY_LENGTH, LayerMasks.All, QueryTriggerInteraction.Ignore);
                case 2:
                    return !Physics.Raycast(pPosition + rightVector * 0.8f, pDirecton, RAY_LENGTH, LayerMasks.All, QueryTriggerInteraction.Ignore) &&
                           !Physics.Raycast(pPosition, pDirecton, RAY_LENGTH, LayerMasks.All, QueryTriggerInteraction.Ignore) &&
                           !Physics.Raycast(pPosition - rightVector * 0.8f, pDirecton, RAY_LENGTH, LayerMasks.All, QueryTriggerInteraction.Ignore);
                case 3:
                    return !Physics.Raycast(pPosition + rightVector * 1.35f, pDirecton, RAY_LENGTH, LayerMasks.All, QueryTriggerInteraction.Ignore) &&
                           !Physics.Raycast(pPosition + rightVector * 0.45f, pDirecton, RAY_LENGTH, LayerMasks.All, QueryTriggerInteraction.Ignore) &&
                           !Physics.Raycast(pPosition - rightVector * 0.45f, pDirecton, RAY_LENGTH, LayerMasks.All, QueryTriggerInteraction.Ignore) &&
                           !Physics.Raycast(pPosition - rightVector * 1.35f, pDirecton, RAY_LENGTH, LayerMasks.All, QueryTriggerInteraction.Ignore);
                default:
                    return false;
            }
        }
    }
}
