/*
 * Registers the scene builders and builds the main menu. Each builder creates objects and
 * components, connects them by direct assignment or Kit.Set, attaches the button and slider
 * listeners, and hides panels only after every reference is set. Canvas, LoadingScreen,
 * OptionsMenu and SavedWorldList are shared with the in-game HUD builder, which calls them with
 * its own parent.
 */
using CraftingDead;
using SolvoTix;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>The scene builders: each makes what the scene file holds (objects, components,
    /// serialized references, UI with the listeners the Inspector names), in the Awake order the
    /// game needs.</summary>
    public static partial class Scenes
    {
        public const string MainMenu = "MainMenu";
        public const string MainGame = "MainGame";
        public const string MainGameCS = "MainGameCS";

        /// <summary>
        /// Assets.Register runs before any builder is registered. MainGame and MainGameCS share
        /// BuildMainGame and differ only in the flag it receives.
        /// </summary>
        public static void Register()
        {
            Assets.Register();
            SceneManager.RegisterScene(MainMenu, BuildMainMenu);
            SceneManager.RegisterScene(MainGame, () => BuildMainGame(false));
            SceneManager.RegisterScene(MainGameCS, () => BuildMainGame(true));
        }

        // ---------------------------------------------------------------- MainMenu

        static void BuildMainMenu()
        {
            // The EventSystem is a root object; UI clicks and drags are dispatched only while one
            // exists.
            Kit.Go<EventSystem>("EventSystem", null);
            var controllerGo = Kit.Go("MainMenuController");
            // The controller and the menu manager share one object, and the controller holds the
            // manager directly.
            var controller = controllerGo.AddComponent<CMainGameController>();
            var manager = controllerGo.AddComponent<CMainMenuManager>();
            controller.menuManager = manager;

            var canvas = Canvas("Canvas");
            // The loading screen is built hidden and handed to the create-world panel below.
            var loading = LoadingScreen(canvas);

            var main = Kit.Rect("MainMenu", canvas);
            var mainUi = main.gameObject.AddComponent<CUIMainMenu>();
            Kit.Text("Title", main, "Crafting Dead");
            Kit.Button("ButtonCreateNewWorld", main, "Create new world", mainUi.ButtonCreateNewWorldAction);
            Kit.Button("ButtonOptions", main, "Options", mainUi.ButtonOptionsAction);
            Kit.Button("ButtonMoreGames", main, "More games", mainUi.ButtonMoreGamesAction);
            SavedWorldList("SavedWorlds", main);

            var create = Kit.Rect("CreateNewWorld", canvas);
            var createUi = create.gameObject.AddComponent<CUICreateNewWorld>();
            // Both toggles join one ToggleGroup on the panel, so at most one game mode is on;
            // Survival starts on.
            var modes = create.gameObject.AddComponent<ToggleGroup>();
            var creative = Kit.Toggle("ToggleCreative", create, "Creative", false);
            var survival = Kit.Toggle("ToggleSurvival", create, "Survival", true);
            creative.group = modes;
            survival.group = modes;
            Text worldName, placeholder;
            // The input field's Text and Placeholder children go to the create-world script,
            // together with the toggles and the loading screen.
            Kit.Input("InputWorldName", create, out worldName, out placeholder);
            Kit.Set(createUi, "toggleCreative", creative, "toggleSurvival", survival, "worldNameText", worldName,
                "worldNamePlaceholder", placeholder, "loadingScreen", loading);
            Kit.Button("ButtonNewGame", create, "Create", createUi.ButtonNewGameAction);
            Kit.Button("ButtonBack", create, "Back", createUi.ButtonBackAction);

            var options = OptionsMenu("OptionsMenu", canvas, false);

            // The manager receives all three panels. Create and options are hidden only after
            // that, leaving the main menu panel as the one shown.
            Kit.Set(manager, "mainMenuGO", main.gameObject, "optionsMenuGO", options, "createNewWorldMenuGO", create.gameObject);
            create.gameObject.SetActive(false);
            options.SetActive(false);
        }

        // ---------------------------------------------------------------- shared UI

        static RectTransform Canvas(string name)
        {
            // The canvas is a root object sized 1280 by 720, while its scaler's reference
            // resolution is 1024 by 768.
            var canvas = Kit.Rect(name, null, Vector2.zero, new Vector2(1280, 720));
            canvas.gameObject.AddComponent<Canvas>();
            canvas.gameObject.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1024, 768);
            canvas.gameObject.layer = Layer.UI;
            return canvas;
        }

        static CUILoadingScreen LoadingScreen(Transform parent)
        {
            var panel = Kit.Rect("LoadingScreen", parent);
            var screen = panel.gameObject.AddComponent<CUILoadingScreen>();
            Kit.Text("Loading", panel, "Loading...");
            // Progress starts as "0 %", and the whole screen starts hidden.
            Kit.Set(screen, "progressText", Kit.Text("Progress", panel, "0 %"));
            panel.gameObject.SetActive(false);
            return screen;
        }

        /// <summary>The options panel: render distance (x10) and sensitivity sliders, and Back.</summary>
        static GameObject OptionsMenu(string name, Transform parent, bool inGame)
        {
            var panel = Kit.Rect(name, parent);
            var ui = panel.gameObject.AddComponent<CUIOptionsMenu>();
            Kit.Text("Title", panel, "Options");
            // Render distance runs from 2 to 10 and sensitivity from 1 to 100, both in whole
            // steps. inGame records whether the panel belongs to the HUD rather than the main
            // menu.
            var distance = Kit.Slider("SliderRenderDistance", panel, 2, 10, true, ui.SliderRenderDistanceMove);
            var sensitivity = Kit.Slider("SliderSensitivity", panel, 1, 100, true, ui.SliderSensitivityMove);
            Kit.Set(ui, "renderDistanceSlider", distance, "sensitivitySlider", sensitivity, "inGame", inGame);
            Kit.Button("ButtonBack", panel, "Back", ui.ButtonBack);
            return panel.gameObject;
        }

        /// <summary>The saved-world list: a container the load buttons go in, a scrollbar and its step buttons.</summary>
        static CUILoadingBlockMenu SavedWorldList(string name, Transform parent)
        {
            // The container starts with zero height. The list gets Assets.LoadGameButton as its
            // button prefab, a start position of (0, -60) and an x position of 150.
            var panel = Kit.Rect(name, parent, Vector2.zero, new Vector2(600, 480));
            var list = panel.gameObject.AddComponent<CUILoadingBlockMenu>();
            var container = Kit.Rect("Container", panel, Vector2.zero, new Vector2(600, 0));
            // The scrollbar reports its value to the list, and the two step buttons below also
            // hold it.
            var scrollbar = Kit.Scrollbar("Scrollbar", panel, list.ScrollBarValueChanged);
            list.loadButtonPrefab = Assets.LoadGameButton;
            list.containerTransform = container;
            list.scrollBarGameObject = scrollbar;
            list.buttonXPosition = 150;
            list.startPosition = new Vector2(0, -60);
            ScrollButtons(panel, scrollbar);
            return list;
        }

        static void ScrollButtons(Transform parent, Scrollbar scrollbar)
        {
            // These buttons carry no Image. Their Button is added after the CScrollbarButton, and
            // each click passes a fixed direction: Up passes false and Down passes true.
            var up = Kit.Rect("ScrollUp", parent).gameObject.AddComponent<CScrollbarButton>();
            Kit.Text("Label", up.transform, "Up");
            Kit.Set(up, "scrollBar", scrollbar);
            var upButton = up.gameObject.AddComponent<Button>();
            upButton.onClick.AddListener(() => up.OnScrollButtonClick(false));
            var down = Kit.Rect("ScrollDown", parent).gameObject.AddComponent<CScrollbarButton>();
            Kit.Text("Label", down.transform, "Down");
            Kit.Set(down, "scrollBar", scrollbar);
            var downButton = down.gameObject.AddComponent<Button>();
            downButton.onClick.AddListener(() => down.OnScrollButtonClick(true));
        }
    }
}
