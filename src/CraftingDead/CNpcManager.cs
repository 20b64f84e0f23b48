/*
 * Manages every NPC in the world. After OnWorldGenerated, one coroutine spawns an NPC from the
 * pool at a random surface position on a timer, choosing its type by weights that depend on day
 * and day count, and another destroys NPCs that fell below y 0. Each spawned NPC goes into
 * npcList. An NPC whose chunk is not visible, or a flyer whose column is not being processed, is
 * deactivated and parked in npcToActivate until OnChunkLoaded activates it and checks for
 * overlaps. OnNpcDied returns NPCs to the pool, and Save and Load round-trip the active ones.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using SolvoTix;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace CraftingDead {
    /// <summary>
    /// Compares enum values directly and hashes them by their integer value, for use as a
    /// dictionary key comparer.
    /// </summary>
    public struct ENpcCategoryComparer : IEqualityComparer<ENpcCategory> {
        public bool Equals(ENpcCategory x, ENpcCategory y) {
            return x == y;
        }

        public int GetHashCode(ENpcCategory obj) {
            return (int) obj;
        }
    }

    public struct ENpcTypeComparer : IEqualityComparer<ENpcType> {
        public bool Equals(ENpcType x, ENpcType y) {
            return x == y;
        }

        public int GetHashCode(ENpcType obj) {
            return (int) obj;
        }
    }

    public class CNpcManager : CMonoBehaviour {
        [SerializeField] [Tooltip("Generovat nove NPC po nejakom case")]
        float spawningTimer;

        [SerializeField] [Tooltip("Bloky, na ktorych sa NPC budu generovat")]
        EBlockType[] spawningBlocks;

        [SerializeField] private CPoolManager poolManager;

        /// <summary>
        /// Holds every spawned NPC, including parked inactive ones, so the count checked against
        /// maxNpcCount includes them.
        /// </summary>
        private List<CNpcBase> npcList;

        /// <summary>
        /// Enemies currently following or attacking, kept by the OnEnemy callbacks; as a set,
        /// repeated reports add an enemy only once.
        /// </summary>
        HashSet<CNpcBase> activeEnemiesList;

        Dictionary<ENpcType, SNpcGeneratorData> npcGeneratorData;

        /// <summary>
        /// Builds a new list on each read, holding the generator entries whose minDaysCount has
        /// been reached; for example, an entry with minDaysCount 3 appears from day 3 onward.
        /// </summary>
        List<KeyValuePair<ENpcType, SNpcGeneratorData>> possibleNpcsToGenerate {
            get {
                int _dayCount = CSingleton<CInGameController>.Instance.dayController.dayCount;
                List<KeyValuePair<ENpcType, SNpcGeneratorData>> result = new List<KeyValuePair<ENpcType, SNpcGeneratorData>>();
                foreach (var kv in npcGeneratorData) {
                    if (kv.Value.minDaysCount <= _dayCount)
                        result.Add(kv);
                }
                return result;
            }
        }

        /// <summary>
        /// Parked NPCs keyed by their world column; one key can hold several NPCs.
        /// </summary>
        MultiValueDictionary<CPosition2, CNpcBase> npcToActivate;

        /// <summary>
        /// Reused buffer of (type, weight) pairs that GetRandomNPC refills on each call.
        /// </summary>
        List<KeyValuePair<ENpcType, float>> probabilityTable;

        // cached variables
        CWorld world;
        SerializedNPCs serializedNpCs;
        CDayController dayController;

        /// <summary>
        /// Copies the configured generator data into a dictionary with the enum comparer, and
        /// initializes the pool before any Get call.
        /// </summary>
        void Awake() {
            CAssert.AutoCheck(this);
            world = CSingleton<CInGameController>.Instance.world;
            npcList = new List<CNpcBase>();
            npcGeneratorData = new Dictionary<ENpcType, SNpcGeneratorData>(CConfigGame.NPC.npcGeneratorData, new ENpcTypeComparer());
            npcToActivate = new MultiValueDictionary<CPosition2, CNpcBase>(new CPosition2Comparer());
            probabilityTable = new List<KeyValuePair<ENpcType, float>>();
            activeEnemiesList = new HashSet<CNpcBase>();
            serializedNpCs = new SerializedNPCs().Init();
            dayController = CSingleton<CInGameController>.Instance.dayController;
            poolManager.Init();
        }

        private Quaternion randomHorizontalRotation {
            // The integer overload of Random.Range excludes the upper bound, so yaw is a whole
            // number of degrees from 0 to 359.
            get { return Quaternion.AngleAxis(Random.Range(0, 360), CVector3.up); }
        }

        private int maxNpcCount {
            get {
                // The cap is 35% of all chunks, rounded; for example, 100 chunks allow 35 NPCs.
                // Min with int.MaxValue keeps the cast in range.
                return (int) System.Math.Min(System.Math.Round(0.35f * CSingleton<CInGameController>.Instance.levelGenerator.totalChunksCount), int.MaxValue);
            }
        }

        public void OnWorldGenerated() {
            // The debug flag stops both loops from starting, so nothing spawns or is cleaned up
            // automatically.
            if (CScriptableSingleton<CConfigDebug>.Instance.noGenerateEnemies)
                return;
            StartCoroutine(SpawningLoop());
            StartCoroutine(RemovingLoop());
        }

        /// <summary>
        /// True when the position is less than 8 units from the player. The spawning loop keeps
        /// re-rolling while it returns true.
        /// </summary>
        bool PositionTooCloseToPlayer(CPosition3 pos) {
            return CVector3.Distance3D(CSingleton<CInGameController>.Instance.playerTransform.position, pos.ToVector3()) < 8;
        }

        public void IgnorePlayerFor(float pDuration) {
            // Does nothing when there are no NPCs. Otherwise every living enemy stops attacking,
            // and a timer calls StopIgnoringPlayer after pDuration.
            if (npcList.Count == 0) return;
            SetCanAttackAtPlayerToAllZombies(false);
            this.Timer(StopIgnoringPlayer, pDuration);
        }

        public void StopIgnoringPlayer() {
            SetCanAttackAtPlayerToAllZombies(true);
        }

        void SetCanAttackAtPlayerToAllZombies(bool pValue) {
            foreach (var enemy in GetNpcsByType<CEnemyNpc>(true))
                enemy.canAttackAtPlayer = pValue;
        }

        /// <summary>
        /// Waits spawningTimer seconds, then waits frame by frame while the game is paused. It then
        /// re-rolls the position once per frame until it is at least 8 units from the player. A
        /// failed generation is ignored, and the next one comes one timer later.
        /// </summary>
        IEnumerator SpawningLoop() {
            while (true) {
                yield return new WaitForSeconds(spawningTimer);
                while (CSingleton<CInGameController>.Instance.paused)
                    yield return null;
                var pos = world.randomExistingPositionOnTop;
                while (PositionTooCloseToPlayer(pos)) {
                    pos = world.randomExistingPositionOnTop;
                    yield return null;
                }
                GenerateRandomNPC(pos.ToVector3());
            }
        }

        /// <summary>
        /// Every 5 seconds it destroys active NPCs below y 0. It walks the list backward so that
        /// removals during Destroy don't skip entries.
        /// </summary>
        IEnumerator RemovingLoop() {
            while (true) {
                yield return new WaitForSeconds(5);
                while (CSingleton<CInGameController>.Instance.paused)
                    yield return null;
                for (int i = npcList.Count - 1; i >= 0; i--) {
                    var npc = npcList[i];
                    if (npc.gameObject.activeSelf) {
                        if (npc.transform.position.y < 0)
                            npc.Destroy();
                    }
                }
            }
        }

        public bool GenerateRandomNPC(Vector3 pPosition) {
            // Creative mode spawns only friendly NPCs. Survival mode draws from all unlocked types
            // and requires a spawn block under the position; other modes spawn nothing.
            switch (CSingleton<CInGameController>.Instance.gameMode) {
                case CCraftingDead.EGameMode.CreativeMode:
                    return GenerateRandomNPC(ENpcCategory.Friendly, pPosition);
                case CCraftingDead.EGameMode.SurvivalMode:
                    var type = GetRandomNPC(possibleNpcsToGenerate);
                    return GenerateNPC(type, pPosition, randomHorizontalRotation, Vector3.zero, true);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Keeps the unlocked types that belong to the category. If none match, GetRandomNPC
        /// returns None and GenerateNPC returns false.
        /// </summary>
        public bool GenerateRandomNPC(ENpcCategory pCategory, Vector3 pPosition, bool pCheckDownBlocks = true) {
            var categoryTypes = CConfigGame.NPC.npcCategoriesData[pCategory];
            var possibles = new List<KeyValuePair<ENpcType, SNpcGeneratorData>>();
            var list = possibleNpcsToGenerate;
            for (int i = 0; i < list.Count; i++) {
                var data = list[i];
                foreach (var type in categoryTypes) {
                    if (data.Key == type) {
                        possibles.Add(data);
                        break;
                    }
                }
            }
            var npcType = GetRandomNPC(possibles);
            return GenerateNPC(npcType, pPosition, randomHorizontalRotation, Vector3.zero, pCheckDownBlocks);
        }

        public bool GenerateNPC(ENpcType pNpcType, Vector3 pPosition, bool pCheckDownBlocks = true) {
            return GenerateNPC(pNpcType, pPosition, randomHorizontalRotation, Vector3.zero, pCheckDownBlocks);
        }

        /// <summary>
        /// Rejects, in order: type None, the debug flag, a full cap, and, if asked, a block under
        /// the position that is missing or not in spawningBlocks. It then takes an object from the
        /// pool, places it and calls Spawn with the given or saved state.
        /// </summary>
        bool GenerateNPC(ENpcType pNpcType, Vector3 pPosition, Quaternion pRotation, Vector3 pVelocity, bool pCheckDownBlocks, EMovingState pMovingState = EMovingState.Standing, short pHealth = 0, short pArmor = 0, bool pClimbing = false) {
            if (pNpcType == ENpcType.None)
                return false;
            if (CScriptableSingleton<CConfigDebug>.Instance.noGenerateEnemies)
                return false;
            if (npcList.Count >= maxNpcCount)
                return false;
            if (pCheckDownBlocks) {
                var pos = (CPosition3) pPosition;
                pos.y--;
                CBlock block = world.GetBlock(pos, false);
                if (block == null || System.Array.IndexOf(this.spawningBlocks, block.type) == -1)
                    return false;
            }
            var poolId = poolManager.Get<CNpcPoolId>(pNpcType);
            var spawnTransform = poolId.transform;
            spawnTransform.position = pPosition;
            spawnTransform.rotation = pRotation;
            var npc = poolId.GetComponent<CNpcBase>();
            npc.Spawn(pMovingState, pVelocity, pHealth, pArmor, pClimbing);
            // The NPC is counted even while inactive or queued, so it still counts against
            // maxNpcCount; listed before the overlap check, so a Destroy there removes it again.
            npcList.Add(npc);
            // Flyers activate at once if their column is being processed (that set is keyed by
            // column index). Otherwise they are parked in npcToActivate by the column's corner, as
            // ground NPCs are below.
            if (npc.typeOfMove == EMovingType.Flying) {
                // Flyers are keyed by chunk coordinates. The set of processed columns is checked
                // with those coordinates divided by the chunk length.
                var pos2 = new CPosition2(CWorld.GetClosestChunkCoord(pPosition.x), CWorld.GetClosestChunkCoord(pPosition.z));
                if (world.currentProcessedChunks2D.Contains(new CPosition2(pos2.x / CChunk.LENGTH, pos2.y / CChunk.LENGTH)))
                    OnNpcGenerated(npc);
                else {
                    npcToActivate.Add(pos2, npc);
                    poolId.gameObject.SetActive(false);
                }
            }
            else {
                // Ground NPCs look up the chunk that contains the block under their feet.
                pPosition.y--;
                CPosition3 pos3 = CWorld.GetClosestChunkPosition(pPosition);
                CChunk chunk = world.GetChunkByChunkPosition(pos3);
                if (chunk.IsNotNull() && chunk.visible)
                    OnNpcGenerated(npc);
                else {
                    npcToActivate.Add(new CPosition2(pos3.x, pos3.z), npc);
                    poolId.gameObject.SetActive(false);
                }
            }
            return true;
        }

        void OnNpcGenerated(CNpcBase pNpc) {
            // A freshly activated NPC is destroyed if its collider box overlaps anything outside
            // the NPC layer.
            if (!IsPositionFree(pNpc))
                pNpc.Destroy();
        }

        /// <summary>
        /// Weighted roulette choice. With weights A 1 and B 3 the sum is 4, and a roll of 2.5 is
        /// not below 1, becomes 1.5, and is below 3, so B is chosen. An empty list or all-zero
        /// weights give a sum of 0, and no entry satisfies 0 &lt; 0, so the result is None.
        /// </summary>
        ENpcType GetRandomNPC(List<KeyValuePair<ENpcType, SNpcGeneratorData>> pNpcsToGenerate) {
            probabilityTable.Clear();
            float sum = 0;
            for (int i = 0; i < pNpcsToGenerate.Count; i++) {
                var data = pNpcsToGenerate[i];
                var prob = data.Value.GetProbability(dayController.isDay, dayController.dayCount);
                sum += prob;
                probabilityTable.Add(new KeyValuePair<ENpcType, float>(data.Key, prob));
            }
            float randomValue = Random.Range(0f, sum);
            for (int i = 0; i < probabilityTable.Count; i++) {
                var kv = probabilityTable[i];
                if (randomValue < kv.Value)
                    return kv.Key;
                else
                    randomValue -= kv.Value;
            }
            return ENpcType.None;
        }

        /// <summary>
        /// Destroys NPCs in the chunk's x/z column at or above the chunk's base y. maxPos.y is not
        /// used, so there is no upper bound.
        /// </summary>
        public void RemoveNpcsAtChunk(CPosition3 pChunkPos) {
            var maxPos = (CPosition3) new Vector3(pChunkPos.x + CChunk.LENGTH, pChunkPos.y + CChunk.LENGTH, pChunkPos.z + CChunk.LENGTH);
            for (int i = npcList.Count - 1; i >= 0; i--) {
                var npc = npcList[i];
                var pos = npc.transform.position;
                if (pos.x >= pChunkPos.x && pos.x < maxPos.x && pos.z >= pChunkPos.z && pos.z < maxPos.z && pos.y >= pChunkPos.y)
                    npc.Destroy();
            }
        }

        /// <summary>
        /// Reactivates the NPCs parked for this column, then runs the overlap check on each.
        /// </summary>
        public void OnChunkLoaded(CPosition3 pChunkPos) {
            var pos = new CPosition2(pChunkPos.x, pChunkPos.z);
            HashSet<CNpcBase> npcs;
            if (npcToActivate.TryGetValue(pos, out npcs)) {
                foreach (var npc in npcs) {
                    npc.gameObject.SetActive(true);
                    npcToActivate.Remove(pos);
                    OnNpcGenerated(npc);
                }
            }
        }

        /// <summary>
        /// Half extents with x and z both widened to the larger of the two, so the axis-aligned box
        /// covers the collider at any yaw. Example: size (1, 2, 0.6) gives (0.5, 1, 0.3), which
        /// becomes (0.5, 1, 0.5).
        /// </summary>
        private bool IsPositionFree(CNpcBase pNpc) {
            var size = pNpc.mainCollider.size / 2;
            float max = System.Math.Max(size.x, size.z);
            size.x = max;
            size.z = max;
            return !Physics.CheckBox(pNpc.transform.position + pNpc.mainCollider.center, size, Quaternion.identity, LayerMasks.NotNPC, QueryTriggerInteraction.Ignore);
        }

        public void OnEnemyFollowingOrAttacking(CEnemyNpc pEnemy) {
            activeEnemiesList.Add(pEnemy);
        }

        public void OnEnemyNormal(CEnemyNpc pEnemy) {
            activeEnemiesList.Remove(pEnemy);
        }

        /// <summary>
        /// Removes the NPC from the list, which frees a slot under the cap, and hands the object
        /// back to the pool.
        /// </summary>
        public void OnNpcDied(CNpcBase npc) {
            npcList.Remove(npc);
            poolManager.Return(npc.gameObject, false);
        }

        public void OnDayStart() {
            for (int i = 0; i < npcList.Count; i++)
                npcList[i].OnDayStart();
        }

        public void OnNightStart() {
            for (int i = 0; i < npcList.Count; i++)
                npcList[i].OnNightStart();
        }

        public void OnPause(bool pValue) {
            for (int i = 0; i < npcList.Count; i++) {
                npcList[i].Pause(pValue);
            }
        }

        // GetNpcsByType<CEnemyNpc> -> vrati vsetky NPCs typu CEnemyNpc a ich potomkov
        public IEnumerable<T> GetNpcsByType<T>(bool pAliveOnly) where T : CNpcBase {
            for (int i = 0; i < npcList.Count; i++) {
                var npc = npcList[i] as T;
                if (npc.IsNotNull()) {
                    if (!pAliveOnly || npc.isActive)
                        yield return npc;
                }
            }
        }

        public IEnumerable<CNpcBase> GetNpcsByType(ENpcType pType, bool pAliveOnly) {
            for (int i = 0; i < npcList.Count; i++) {
                var npc = npcList[i];
                if (npc.typeOfNpc == pType) {
                    if (!pAliveOnly || npc.isActive)
                        yield return npc;
                }
            }
        }

        public void Load(SerializedNPCs pNpcData, int pVersion) {
            for (int i = 0; i < pNpcData.npcs.Count; i++) {
                var npcData = pNpcData.npcs[i];
                // Saves from version 5 or earlier that store type value 0 are loaded as zombies.
                if (pVersion <= 5 && (int) npcData.type == 0) {
                    npcData.type = ENpcType.Zombie;
                    CDebug.Log("Fixing enum: " + ENpcType.None + " -> " + ENpcType.Zombie);
                }
                // The spawn-block check is skipped, so restored NPCs reappear where they were
                // saved, still subject to the cap.
                GenerateNPC(npcData.type, npcData.position, npcData.rotation, npcData.velocity, false, npcData.state, npcData.health, npcData.armor, npcData.climb);
            }
        }

        /// <summary>
        /// Reuses one SerializedNPCs instance and clears it on each call, so an earlier result
        /// changes on the next Save. Only active NPCs are written.
        /// </summary>
        public SerializedNPCs Save() {
            serializedNpCs.npcs.Clear();
            for (int i = 0; i < npcList.Count; i++) {
                var npc = npcList[i];
                if (npc.isActive) {
                    serializedNpCs.npcs.Add(npc.Save());
                }
            }
            return serializedNpCs;
        }
    }
}
