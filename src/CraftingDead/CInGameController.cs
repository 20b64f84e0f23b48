/*
 * Singleton that holds the scene's main game subsystems and runs the world's lifecycle. Awake
 * applies render distance and control sensitivity. Start launches InitCoroutine, which pauses the
 * game behind the loading screen, loads or creates the world, steps the level generator one frame
 * at a time, then notifies the player, NPC and chunk subsystems, starts the day timer, ads and
 * autosave, and unpauses. Respawning runs a similar sequence around the respawn point, and leaving
 * or dying saves the world. Other components such as CDayController read the paused flag, and only
 * SetPause changes it.
 */
using System.Collections;
using UnityEngine;
using SolvoTix;
using SolvoTix.Mobile;

namespace CraftingDead {
    /// <summary>
    /// Reperezentuje hlavni tridu ktera obsahuje nejhlavnejsi logiku behem hrani ve svete.
    /// </summary>
    public class CInGameController : CSingleton<CInGameController> {
        [Tooltip("Ovlada menu hry")]
        public CInGameManager inGameManager;
        [Tooltip("Ovlada logiku hrace")]
        public CPlayerManager playerManager;
        [Tooltip("Pozice hrace")]
        public Transform playerTransform;
        [Tooltip("Skript spodniho panelu")]
        public CBottomBarManager bottomBar;
        [Tooltip("Skript cross menu")]
        public CCrossMenuManager crossMenu;
        [Tooltip("Skript truhly")]
        public CChestMenuManager chestMenu;
        [Tooltip("Ovladani sveta")]
        public CWorld world;
        [Tooltip("Ovladani ruky hrace")]
        public CHandPicker handPicker;
        [Tooltip("Ovladani objektu v ruce hrace")]
        public CHandItemController handItemController;
        [Tooltip("Ovlada NPC")]
        public CNpcManager npcManager;
        [Tooltip("Ovlada generovani sveta")]
        public CLevelGenerator levelGenerator;
        [Tooltip("Ovlada stridani dne a noci")]
        public CDayController dayController;
        [Tooltip("Ovlada pohyb hrace ve svete")]
        public CFirstPersonController firstPersonController;
        [Tooltip("Ovlada UI prvky ziskanych objektu")]
        public CUIItemPickedManager uItemPickedManager;
        [Tooltip("Cachuje GUI obrazky")]
        public CSpriteCache spriteCache;

        [Tooltip("Ovlada GUI menu ve hre")]
        [SerializeField]
        private CUIInGameMenu hudMenu;
        [Tooltip("Ovlada ukladani hry na disk")]
        [SerializeField]
        private CAutosaveController autosaveController;
        [Tooltip("Objekt nacitaci obrazovky")]
        [SerializeField]
        private CUILoadingScreen loadingScreen;
        [Tooltip("Objekt reklamni obrazovky")]
        [SerializeField]
        public CUICommercialBreak commercialBreakScreen;
        [Tooltip("Recyklovac chunku ve svete")]
        [SerializeField]
        public CChunkRecycler chunkRecycler;
        [Tooltip("Kamera pohledu hrace")]
        [SerializeField]
        private Camera playeraCamera3D;
        [Tooltip("Ovlada zobrazovani napovedy")]
        [SerializeField]
        public CTooltipController tooltipController;
        [Tooltip("Zobrazovac FPS")]
        [SerializeField]
        public CDisplayFps fpsDisplay;

        //Klice menu
        private const string firstStartHelpLabel = "FirstStartHelp";
        private const string deathScreenKey = "DeathMenu";

        //Nastaveni vzdalenosti pohledu
        private const float chunkSize = 20f;
        private const float fogDistanceRatio = 0.5f;
        private const float fogVisibility = 3f;

        //Nastaveni citlivosti ovladani
        private const float sensitivityForResolution = 1.5f;
        private const float minSensitivity = 10f;
        private const float sensitivityVerticalRatio = 0.75f;

        //Urcuje zda je zmacknuta CTRL, LCTRL nebo RCTRL
        private bool isCtrlPressed => Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);

        //Je kursor zobrazen
        public bool cursorShown { get; private set; }

        //Zamyka kurzor v okenku
        public bool lockCursor {
            // A locked cursor is also hidden, and unlocking shows it again.
            get { return Cursor.lockState == CursorLockMode.Locked; }
            set {
                UnityEngine.Cursor.visible = !value;
                UnityEngine.Cursor.lockState = value ? CursorLockMode.Locked : CursorLockMode.None;
            }
        }

        //Cas behem kterho byla hra hrana v tomto behu (nulovan pri nove hre)
        public float gameTime { get; private set; }

        //Pauza?
        public bool paused { get; private set; }

        //Hardcore or no hardcore
        public CCraftingDead.EGameMode gameMode { get; private set; }

        // craftingDead prvotni instance pro praci se vsim
        private CCraftingDead craftingDead;

        // Instance pro praci se soubory na disku
        private CStorage storage;

        //===PUBLIC METHODS===
        protected override void Awake() {
            base.Awake();
            CAssert.AutoCheck(this, EObjectsToCheck.All, EPublicFieldsSettings.All);

            // The game mode and storage come from the persistent CCraftingDead instance; gameMode
            // can later change through OnGameLoaded.
            craftingDead = CSingleton<CCraftingDead>.Instance;
            gameMode = craftingDead.gameMode;
            storage = craftingDead.storage;

            // These are applied in Awake so chunk visibility is set before InitCoroutine generates
            // the level.
            ApplyRenderDistance();
            ApplySensitivity();

            gameTime = 0f;
            // Keeps the device screen from sleeping during play.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            cursorShown = false;
            crossMenu.PrepareMenu();
        }

        private void Start() {
            // Loading is started from Start rather than Awake, so every scene object's Awake has
            // already run.
            storage.Log("=================================== MainGame scene started ======================================= ");
            StartCoroutine(InitCoroutine());
        }

        /// <summary>
        /// Coroutine ktera nacte nebo vytvori svet a spusti hru
        /// </summary>
        /// <returns></returns>
        private IEnumerator InitCoroutine() {
            // The player is frozen and the game paused before anything loads, so nothing moves
            // while the world is built.
            playerManager.Freeze();
            SetPause(true);
            loadingScreen.Show();
            hudMenu.SetHud(false);
            // Waiting one frame lets the loading screen and hidden HUD be drawn before the heavy
            // work begins.
            yield return null;

            int startX;
            int startZ;

            // Loading path: the world and the player are read from disk, and generation starts
            // from the player's position.
            if(craftingDead.loadAtStartup) {
                storage.SetWorldName(craftingDead.worldName);
                storage.LoadWorld(craftingDead.worldName, !world.EditorLoadMap);
                storage.LoadPlayer(craftingDead.worldName, !world.EditorLoadMap);
                if(!world.EditorLoadMap) {
                    storage.CheckMapFolder();
                }
                var playerLocation = playerTransform.position;
                // The cast truncates toward zero, so x = -3.7 becomes -3 and 12.9 becomes 12.
                startX = (int) playerLocation.x;
                startZ = (int) playerLocation.z;
            } else {
                // New-world path: any existing save with this name is deleted and a fresh folder
                // created, except in EditorMap mode, which only checks the map folder. The player
                // starts at 0, 0.
                world.SetName(craftingDead.worldName, craftingDead.gameMode);
                if(gameMode != CCraftingDead.EGameMode.EditorMap) {
                    if(CStorage.WorldExistOnDisk(world.worldName, true)) {
                        CStorage.DeleteSave(world.worldName, true);
                    }
                    storage.CreateWorldFolder(world.worldName, true);
                } else {
                    storage.CheckMapFolder();
                }
                playerManager.Init(false);
                startX = 0;
                startZ = 0;
            }
            levelGenerator.SetEditorHelpers();

            // GenerateLevel returns an enumerator: each MoveNext does one step, and Current holds
            // the progress, which is cast to float and shown. Yielding after each step gives one
            // step per frame.
            var progress = levelGenerator.GenerateLevel(startX, startZ, ESource.InitLoader);
            while(progress.MoveNext()) {
                loadingScreen.SetProgress((float) progress.Current);
                yield return null;
            }

            //Nacti npc. Generator loadne items, plants zvlast, tady se pak nactou NPCs,
            if(craftingDead.loadAtStartup) {
                // NPCs are loaded only after generation has finished.
                storage.LoadNPCs(craftingDead.worldName, world.version, !world.EditorLoadMap);
            }

            // The input platform is set from the debug config's mobileMode before the player is
            // released.
            CrossPlatformInputManager.SetPlatform(CScriptableSingleton<CConfigDebug>.Instance.mobileMode);

            playerManager.OnWorldGenerated(!craftingDead.loadAtStartup);
            npcManager.OnWorldGenerated();
            // IgnorePlayerFor gets 0.5 for a loaded world and 3 for a new one.
            if(craftingDead.loadAtStartup) {
                npcManager.IgnorePlayerFor(0.5f);
            } else {
                npcManager.IgnorePlayerFor(3);
            }
            // Chunk pre-instantiation (20 chunks) and recycler setup run only for dynamic terrain.
            if(levelGenerator.generatorType == ETerrainType.Dynamic) {
                chunkRecycler.PreinstantiateChunks(20);
                chunkRecycler.OnWorldGenerated();
            }
            // Only a freshly created, non-editor world is handed to storage here; loaded worlds
            // and editor maps skip this.
            if(gameMode != CCraftingDead.EGameMode.EditorMap && !craftingDead.loadAtStartup) {
                storage.OnWorldGenerated(world.worldName, true);
            }
            world.UpdateAllChunks();
            // A forced full collection runs while the loading screen is still up, so its pause
            // comes before play starts.
            System.GC.Collect(2, System.GCCollectionMode.Forced);

            loadingScreen.Hide();
            hudMenu.SetHud(true);

            // The day timer starts only after loading, because CDayController disables itself in
            // its Start.
            dayController.StartTimer();

            // If the first-start help menu is open, the game stays paused.
            if(inGameManager.GetActualMenu() != firstStartHelpLabel ) {
                SetPause(false);
            }

            craftingDead.adController.StartDisplayingAds();
            craftingDead.adController.ShowBanner();
            autosaveController.StartTimer();
            fpsDisplay.EnableCounter();
        }

        /// <summary>
        /// Coroutine ktera obsluhuje funkcnost pri opetovnem povstani.
        /// </summary>
        /// <returns></returns>
        private IEnumerator RestartCoroutine() 
        {
            // Stopping the day timer first keeps the clock and sun still while the world is
            // rebuilt.
            dayController.StopTimer();
            // The player is moved to the respawn point before generation, and the same point is
            // used as the generation center.
            var playerPos = world.GetRespawnPosition();
            playerManager.transform.position = playerPos;
            playerManager.Freeze();
            craftingDead.adController.HideBanner();
            SetPause(true);
            loadingScreen.Show();
            hudMenu.SetHud(false);

            yield return null;
            // Here Init gets true, where a new world passes false, and the bottom bar selects slot
            // 0 again.
            playerManager.Init(true);
            bottomBar.SelectItem(0);

            var progress = levelGenerator.GenerateLevel((int)playerPos.x, (int)playerPos.z, ESource.RespawnLoader);
            
            while (progress.MoveNext()) {
                loadingScreen.SetProgress((float)progress.Current);
                yield return null;
            }

            // Unlike InitCoroutine, this path loads no NPCs and sends the NPC manager no
            // OnWorldGenerated; it only sets the 0.5 ignore period.
            playerManager.OnWorldGenerated(false);
            npcManager.IgnorePlayerFor(0.5f);

            if(levelGenerator.generatorType == ETerrainType.Dynamic) {
                chunkRecycler.PreinstantiateChunks(20);
                chunkRecycler.OnWorldGenerated();
            }
            world.UpdateAllChunks();
            System.GC.Collect(2, System.GCCollectionMode.Forced);

            loadingScreen.Hide();
            hudMenu.SetHud(true);
            SetPause(false);
            craftingDead.adController.ShowBanner();
            dayController.StartTimer();
            autosaveController.StartTimer();
        }

        public void GoToMainMenu()
        {
            // The world is saved before the main menu scene is loaded.
            OnWorldEnding();
            craftingDead.LoadMainMenuScene();
        }

        void Update()
        {
            // gameTime counts only unpaused time.
            if(!paused)
                gameTime += Time.deltaTime;
        }

        public void OnRespawned()
        {
            StartCoroutine(RestartCoroutine());
        }

        /// <summary>
        /// Zavoláno při ukončení hry (vrací se do nabídky), které ukládá stav hry na disk.
        /// </summary>
        public void OnWorldEnding() {
            // Pending world queues are processed before SaveGame, the same order as in
            // OnPlayerDead.
            world.ProcessAllQueues();
            craftingDead.storage.SaveGame();
        }

        public void OnPlayerDead() {
            // Crafting items are reset and the menus closed before saving, and the death menu
            // opens last.
            crossMenu.GetCraftManager().ResetCraftingItems();
            crossMenu.Close();
            chestMenu.Close();
            world.ProcessAllQueues();
            craftingDead.storage.SaveGame();
            inGameManager.ShowMenu(deathScreenKey, false);
        }

        public void OnGameLoaded(CCraftingDead.EGameMode pGameMode) {
            // Stores the new mode and passes it on to CCraftingDead.
            gameMode = pGameMode;
            craftingDead.OnGameLoaded(pGameMode);
        }

        /// <summary>
        /// Nastavi rozumnou hlouback pohledu podle render distance v nastaveních
        /// </summary>
        public void ApplyRenderDistance() {
            float renderDistance = craftingDead.settings.renderDistance;
            playeraCamera3D.farClipPlane = renderDistance;
            // The number of visible chunks is render distance over the chunk size of 20,
            // truncated: 100 gives 5 and 50 gives 2. The same count goes to the generator, the
            // recycler and the world.
            int nVisibility = (int) (renderDistance / chunkSize);
            levelGenerator.SetChunkVisibility(nVisibility);
            chunkRecycler.SetChunkVisibility(nVisibility);
            world.SetChunkVisibility(nVisibility);
            // Fog starts at half the render distance and ends 3 units later: 100 gives fog from 50
            // to 53.
            RenderSettings.fogStartDistance = renderDistance * fogDistanceRatio;
            RenderSettings.fogEndDistance = RenderSettings.fogStartDistance + fogVisibility;
        }

        public void ApplySensitivity() {
            CMouseLook mouseLook = firstPersonController.m_MouseLook;
            // touchSensitivity 2 gives X = 2 * 1.5 + 10 = 13 and Y = 13 * 0.75 = 9.75; at zero
            // sensitivity X is 10.
            mouseLook.XSensitivity = craftingDead.settings.touchSensitivity * sensitivityForResolution + minSensitivity;
            mouseLook.YSensitivity = mouseLook.XSensitivity * sensitivityVerticalRatio;
        }

        public void SetPause(bool pPause) {
            // Setting the current state again returns early, so the NPC manager and movement
            // change only on a real change.
            if(paused == pPause)
                return;

            paused = pPause;
            npcManager.OnPause(pPause);

            // Pausing also disables the first-person controller, and unpausing enables it again.
            SetPauseMovement(!pPause);
        }

        public void TooglePauseMovement() {
            // Toggles movement from the controller's own enabled state, without touching paused.
            SetPauseMovement(!firstPersonController.enabled);
        }

        public void SetPauseMovement(bool pEnableMovement) {
            // Despite the method's name, the argument enables movement: true turns the controller on.
            firstPersonController.enabled = pEnableMovement;
            // The touch controller is reset whenever movement is turned off.
            if(!pEnableMovement)
                firstPersonController.touchController.Reset();
        }
    }
}
