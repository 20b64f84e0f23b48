/*
 * Runs periodic autosaves during play as a small state machine driven by Update. StartTimer arms
 * the countdown and StopTimer halts it. When the countdown reaches zero, the world, the player and
 * the NPCs are saved on three consecutive frames, one per frame, and then the countdown starts
 * again. Awake takes the storage and Start takes the world, so StartTimer must be called after
 * Start because it reads the world's game mode.
 */
using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
    public class CAutosaveController : CMonoBehaviour
    {
        [SerializeField]
        [Tooltip("Po akom case sa hra bude ukladat")]
        private float autoSaveTimer;
        private float timer;
        private ESavingState savingState;
        private CStorage storage;
        private CWorld world;
        /// <summary>
        /// Stays false until StartTimer runs, so Update does nothing before then.
        /// </summary>
        private bool canSave;

        private void Awake()
        {
            storage = CCraftingDead.Instance.storage;
        }

        private void Start()
        {
            world = CInGameController.Instance.world;
        }

        public void StartTimer()
        {
            // Decided when the timer starts, once the world has its mode; in the map and POI
            // editors Update returns at once and nothing is ever autosaved.
            canSave = world.gameMode != CCraftingDead.EGameMode.EditorMap && world.gameMode != CCraftingDead.EGameMode.EditorPoi;
            timer = autoSaveTimer;
            savingState = ESavingState.Waiting;
        }

        public void StopTimer()
        {
            timer = 0;
            savingState = ESavingState.None;
        }

        private enum ESavingState
        {
            None,
            Waiting,
            World,
            Player,
            NPCs,
        }

        private void Update()
        {
            if (!canSave)
                return;

            switch (savingState)
            {
                case ESavingState.None:
                    break;

                case ESavingState.Waiting:
                    // Paused time is not counted, so the countdown freezes while the game is
                    // paused.
                    if(CInGameController.Instance.paused)
                        break;

                    timer -= Time.deltaTime;

                    if (timer <= 0)
                    {
                        // The timer is reset before saving begins, so any overshoot below zero is
                        // dropped and the next interval starts full.
                        timer = autoSaveTimer;
                        savingState = ESavingState.World;
                    }
                    break;

                case ESavingState.World:
                    storage.SaveWorld(world, true);
                    savingState = ESavingState.Player;
                    break;

                case ESavingState.Player:
                    storage.SavePlayer(world.worldName, true);
                    savingState = ESavingState.NPCs;
                    break;

                case ESavingState.NPCs:
                    storage.SaveNPCs(world.worldName, true);
                    savingState = ESavingState.Waiting;
                    break;
            }
        }
    }
}
