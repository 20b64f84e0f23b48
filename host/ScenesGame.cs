using CraftingDead;
using SolvoTix;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        // ---------------------------------------------------------------- MainGame / MainGameCS

        /// <summary>MainGame (and MainGameCS: the same plus a CMapLoader with isLoading on). Components are
        /// added in the Awake order the game needs (jobs.md §1.5): the in-game controller first, then the
        /// world, chunk recycler, player, hand and HUD, the NPC manager, and the menu manager last.</summary>
        static void BuildMainGame(bool mapLoader)
        {
            Kit.Go<EventSystem>("EventSystem", null);

            // --- controller hub (its Awake runs first; the others read its fields) ---
            var controllerGo = Kit.Go("GameController");
            var game = controllerGo.AddComponent<CInGameController>();
            game.spriteCache = controllerGo.AddComponent<CSpriteCache>();
            Kit.Set(game.spriteCache, "atlas", Art.Atlas);
            var autosave = controllerGo.AddComponent<CAutosaveController>();
            Kit.Set(autosave, "autoSaveTimer", 60f);
            Kit.Set(game, "autosaveController", autosave);

            // --- world ---
            var worldGo = Kit.Go("World");
            game.world = worldGo.AddComponent<CWorld>();
            var chunks = Kit.Go("Chunks", worldGo.transform);
            var worldPools = Kit.Go("Pools", worldGo.transform);
            Kit.Set(game.world, "chunkPrefabGO", Assets.Chunk, "chunkContainer", chunks.transform,
                "poolManager", Pool(worldPools.transform, Assets.TorchLight));

            // Disabled in the scene: the game enables it once the world is generated.
            game.chunkRecycler = Kit.Go<CChunkRecycler>("ChunkRecycler", null);
            game.chunkRecycler.enabled = false;

            var levelGo = Kit.Go("LevelGenerator");
            game.levelGenerator = levelGo.AddComponent<CLevelGenerator>();
            var helpers = Kit.Go("EditorHelpers", levelGo.transform);
            Kit.Go("Center", helpers.transform);
            Kit.Go("AxisX", helpers.transform);
            Kit.Go("AxisZ", helpers.transform);
            helpers.SetActive(false);
            var borders = Kit.Go("WorldBorders", levelGo.transform);
            borders.AddComponent<BoxCollider>().size = new Vector3(10, 200, 10);
            borders.SetActive(false);
            Kit.Set(game.levelGenerator, "editorHelpers", helpers, "worldBorders", borders);

            // --- day and sun (CDayController.Start before CSun.Start) ---
            game.dayController = Kit.Go<CDayController>("DayController", null);
            var sun = Kit.Go<CSun>("Sun", null);
            sun.transform.position = new Vector3(0, 100, 0);
            var sunLight = sun.gameObject.AddComponent<Light>();
            sunLight.type = LightType.Directional;
            Kit.Set(sun, "sunLight", sunLight, "intensity", 1f, "height", 100f);
            game.dayController.sun = sun;

            // --- HUD canvas: built before the player so references can be set; its scripts wake in order below ---
            var hud = Canvas("HUD");

            // --- player ---
            var player = Player(game, hud);

            // --- outline cubes ---
            var outline = Kit.Go<COutlineCube>("OutlineCube", null);
            outline.gameObject.AddComponent<MeshFilter>().sharedMesh = Art.Cube;
            outline.gameObject.AddComponent<MeshRenderer>();
            outline.gameObject.SetActive(false);
            var editorOutline = Kit.Go<COutlineCube>("EditorOutlineCube", null);
            editorOutline.gameObject.AddComponent<MeshFilter>().sharedMesh = Art.Cube;
            editorOutline.gameObject.AddComponent<MeshRenderer>();
            editorOutline.gameObject.SetActive(false);
            // The editor's quick-build tool (B, X, C and the mouse wheel) and its outline.
            var fastBuild = Kit.Go<CFastBuild>("FastBuild", null);
            Kit.Set(fastBuild, "editorOutlineBox", editorOutline);
            Kit.Set(game.handPicker, "outlineBox", outline);

            // --- NPCs (after the player: enemy Awake reads the player manager) ---
            var npcGo = Kit.Go("NpcManager");
            game.npcManager = npcGo.AddComponent<CNpcManager>();
            var npcPools = Kit.Go("Pools", npcGo.transform);
            Kit.Set(game.npcManager, "spawningTimer", 10f, "spawningBlocks", new[] { EBlockType.Grass, EBlockType.Ground, EBlockType.Sand },
                "poolManager", Pool(npcPools.transform, Assets.Npcs));

            // --- compass (a 3D object with a MeshRenderer) ---
            var compass = Kit.Go("Compass", player.camera.transform);
            compass.transform.localPosition = new Vector3(0, 0.35f, 1f);
            compass.AddComponent<MeshFilter>().sharedMesh = Art.Cube;
            compass.AddComponent<MeshRenderer>().sharedMaterial = Art.Material();
            var bedIcon = Kit.Go("BedIcon", compass.transform);
            Kit.Set(compass.AddComponent<CCompass>(), "bedIcon", bedIcon);

            // --- HUD and menus ---
            var menus = Hud(game, hud, player);

            // --- menu manager (its Awake shows the HUD, which may pause the NPCs: after CNpcManager) ---
            game.inGameManager = Kit.Go<CInGameManager>("InGameManager", null);
            Kit.Set(game.inGameManager, "menus", menus, "uiRectTransforms", new RectTransform[0]);

            if (mapLoader)
            {
                // The map editor's scene: its pause menu (EditorMap shows PausaMenu) also holds the editor's save and load.
                foreach (var m in menus)
                    if (m.gameObject.name == "PausaMenu")
                    {
                        var pause = m.GetComponent<CUIPausaMenu>();
                        Kit.Button("ButtonSaveEditor", m.transform, "Save", pause.ButtonSaveEditorMenuAction);
                        Kit.Button("ButtonLoadEditor", m.transform, "Load", pause.ButtonLoadEditorMenuAction);
                    }
                Kit.Set(Kit.Go<CMapLoader>("MapLoader", null), "isLoading", true);
            }
        }

        static CPoolManager Pool(Transform holder, params GameObject[] prefabs)
        {
            var pool = new CPoolManager();
            var ids = new CPoolIdBase[prefabs.Length];
            for (int i = 0; i < prefabs.Length; i++) ids[i] = prefabs[i].GetComponent<CPoolIdBase>();
            Kit.Set(pool, "prefabs", ids, "poolHolder", holder);
            return pool;
        }
    }
}
