/*
 * Builds the in-game HUD canvas: a loading screen; the HUD menu with the item bar, player info,
 * joystick and build buttons; widgets such as item-picked toasts, a tooltip, a colour filter and a
 * commercial break screen; and thirteen further menu panels. Each piece is wired into the
 * CInGameController, its sub-managers and the player's parts, mostly through Kit.Set. Every menu
 * panel gets a CAddMenuComponent entry with a name and a pause flag, and Hud returns these entries
 * after hiding every panel. Build order matters: the cross menu must exist before the chest menu,
 * and the save menu before the confirmation dialog, because each later one reads something the
 * earlier one made.
 */
using System.Collections.Generic;
using CraftingDead;
using SolvoTix;
using SolvoTix.Mobile;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>The HUD canvas: the HUD menu, the cross and chest menus, the widgets, and the fifteen
        /// menus the in-game manager registers (returned as its CAddMenuComponent entries).</summary>
        static CAddMenuComponent[] Hud(CInGameController game, RectTransform hud, PlayerParts player)
        {
            // Collects the menu entries in build order, which is also the order of the returned
            // array.
            var entries = new List<CAddMenuComponent>();
            var loading = LoadingScreen(hud);
            // The HUD gets its own loading screen, separate from the main menu's.
            Kit.Set(game, "loadingScreen", loading);

            // --- HUD (the "InGameMenu" menu) ---
            var hudMenu = Kit.Rect("InGameMenu", hud);
            var hudUi = hudMenu.gameObject.AddComponent<CUIInGameMenu>();
            Kit.Set(game, "hudMenu", hudUi);
            var pause = Kit.Button("ButtonPause", hudMenu, "Pause", hudUi.ButtonPausaMenuAction);
            // The pause button, the bottom bar and the joystick are placed by localPosition, an
            // offset from the parent's pivot, rather than by anchoredPosition.
            pause.transform.localPosition = new Vector3(1220, 680, 0);

            var bar = Kit.Rect("BottomBar", hudMenu, Vector2.zero, new Vector2(700, 100));
            bar.localPosition = new Vector3(640, 50, 0);
            game.bottomBar = bar.gameObject.AddComponent<CBottomBarManager>();
            var frames = new Image[5];
            var icons = new Image[5];
            var counters = new Text[5];
            // The handler array is indexed together with the slots, so slot 0 gets Item1Click and
            // slot 4 gets Item5Click; the sixth handler goes to the Craft button below.
            UnityEngine.Events.UnityAction[] clicks = { game.bottomBar.Item1Click, game.bottomBar.Item2Click, game.bottomBar.Item3Click, game.bottomBar.Item4Click, game.bottomBar.Item5Click };
            for (int i = 0; i < 5; i++)
            {
                // Each slot's frame is the Image that Kit.Button put on the button itself, with an
                // Icon image and a Count text as children.
                var slot = Kit.Button("Item" + (i + 1), bar, "", clicks[i]);
                frames[i] = slot.GetComponent<Image>();
                icons[i] = Kit.Image("Icon", slot.transform);
                counters[i] = Kit.Text("Count", slot.transform);
            }
            Kit.Button("ButtonCraft", bar, "Craft", game.bottomBar.Item6Click);
            // Both frame states use the same placeholder sprite.
            Kit.Set(game.bottomBar, "defaultBarItemImage", Art.Sprite, "selectedBarItemImage", Art.Sprite,
                "barItemFrames", frames, "barItemImages", icons, "barItemCounters", counters);

            var info = Kit.Rect("PlayerInfo", hudMenu);
            var healthIcon = Kit.Image("HealthIcon", info).gameObject;
            var healthText = Kit.Text("HealthText", info, "100");
            var armorIcon = Kit.Image("ArmorIcon", info).gameObject;
            var armorText = Kit.Text("ArmorText", info, "0");
            // The icons go to the CInfoPlayerManager on the info panel, while the matching texts,
            // starting at 100 health and 0 armor, go to the player's manager.
            Kit.Set(info.gameObject.AddComponent<CInfoPlayerManager>(), "healthIcon", healthIcon, "armorIcon", armorIcon);
            Kit.Set(player.manager, "healthText", healthText, "armorText", armorText);

            var healthSlider = Kit.Rect("HealthSlider", hudMenu).gameObject.AddComponent<CHealthSlider>();
            // A 0 to 100 slider with fractional values and no listener; the whole health-slider
            // widget starts hidden.
            Kit.Set(healthSlider, "text", Kit.Text("Text", healthSlider.transform), "slider", Kit.Slider("Slider", healthSlider.transform, 0, 100, false, null));
            healthSlider.gameObject.SetActive(false);

            var adHealth = Kit.Rect("AdHealth", hudMenu).gameObject.AddComponent<CAdHealthController>();
            var adButton = Kit.Button("ButtonAdHealth", adHealth.transform, "Watch an ad", adHealth.ButtonShowAdAction);
            Kit.Set(adHealth, "healthButton", adButton, "healthText", Kit.Text("Text", adHealth.transform, "+50"));
            adHealth.gameObject.SetActive(false);
            // The ad-health widget starts hidden, and the player's manager holds its controller
            // directly.
            player.manager.healthAdButtonController = adHealth;

            var dayText = Kit.Text("DayTime", hudMenu);
            var joystick = Kit.Rect("Joystick", hudMenu, Vector2.zero, new Vector2(250, 250));
            joystick.localPosition = new Vector3(150, 150, 0);
            var stick = joystick.gameObject.AddComponent<Joystick>();
            Kit.Image("Knob", joystick);

            // Shown while a placeable block is held: the rotate buttons.
            var build = Kit.Rect("BuildButtons", hudMenu);
            // Both rotate buttons call the same method: "Rotate >" passes true and "< Rotate"
            // passes false.
            Kit.Button("ButtonRotateForward", build, "Rotate >", () => player.manager.SwitchAxisMode(true));
            Kit.Button("ButtonRotateBack", build, "< Rotate", () => player.manager.SwitchAxisMode(false));

            var fps = Kit.Rect("Fps", hudMenu).gameObject.AddComponent<CDisplayFps>();
            // The Text sits on the Fps object itself rather than on a child, and is the text
            // CDisplayFps is given.
            Kit.Set(fps, "fpsText", fps.gameObject.AddComponent<Text>());
            game.fpsDisplay = fps;

            // These six objects are what CUIInGameMenu holds as its HUD objects. The build buttons
            // and the health slider go to the hand picker instead, and the ad widget goes to the
            // player's manager.
            Kit.Set(hudUi, "hudObjects", new[] { pause.gameObject, bar.gameObject, info.gameObject, dayText.gameObject, joystick.gameObject, fps.gameObject });
            Kit.Set(game.handPicker, "joystick", stick, "healthSlider", healthSlider, "infoPlayerManager", info.GetComponent<CInfoPlayerManager>(),
                "guiBuild", new[] { build.gameObject });
            // The HUD's own entry has pause set to false. The panel is hidden only after the entry
            // exists and every HUD reference above is set.
            entries.Add(Menu("InGameMenu", hudMenu.gameObject, false));
            hudMenu.gameObject.SetActive(false);

            // Touches starting on these HUD controls do not turn the view or dig.
            Kit.Set(player.fps.touchController, "uiObjectsToIgnore", new[] { (RectTransform)pause.transform, bar, joystick });

            // --- widgets over the HUD ---
            var night = Kit.Image("NightBegins", hud);
            // The night banner's fade lasts 3 seconds, and its image starts hidden. The day
            // controller receives this fade together with the shared skybox material and the
            // DayTime text.
            var fade = night.gameObject.AddComponent<CFadeImageComponent>();
            Kit.Set(fade, "image", night, "fadeDuration", 3f);
            night.gameObject.SetActive(false);
            Kit.Set(game.dayController, "skybox", Art.Skybox, "uiText", dayText, "nightBeginsFadeComponent", fade);

            var picked = Kit.Rect("ItemsPicked", hud);
            game.uItemPickedManager = picked.gameObject.AddComponent<CUIItemPickedManager>();
            // Three toast slots share one manager. Each fades at speed 1 and moves from y 0 to y
            // 40, and all start hidden.
            var toasts = new CUIItemPickedComponent[3];
            for (int i = 0; i < 3; i++)
            {
                var toast = Kit.Image("Picked" + i, picked);
                toasts[i] = toast.gameObject.AddComponent<CUIItemPickedComponent>();
                Kit.Set(toasts[i], "image", toast, "itemImage", Kit.Image("Item", toast.transform), "itemText", Kit.Text("Text", toast.transform),
                    "fadeSpeed", 1f, "defaultYPosition", 0f, "moveYPosition", 40f);
                toast.gameObject.SetActive(false);
            }
            Kit.Set(game.uItemPickedManager, "uiItems", toasts);

            var tooltip = Kit.Rect("Tooltip", hud, Vector2.zero, new Vector2(300, 60));
            // The tooltip's background Image is added directly, so unlike Kit.Image it gets no
            // sprite.
            var tooltipBg = tooltip.gameObject.AddComponent<Image>();
            var tooltipText = Kit.Text("Text", tooltip);
            game.tooltipController = tooltip.gameObject.AddComponent<CTooltipController>();
            Kit.Set(game.tooltipController, "tooltipText", tooltipText, "tooltipBg", tooltipBg);

            var filter = Kit.Image("Filter", hud);
            // The filter is white with zero alpha, so it covers the HUD invisibly until its colour
            // is changed.
            filter.color = new Color(1, 1, 1, 0);
            Kit.Set(player.filter, "filter", filter);

            var painHud = Kit.Rect("PainHud", hud).gameObject.AddComponent<CPainHUD>();
            // One CPainHUD instance is shared by the player's manager and its fps part.
            Kit.Set(player.manager, "painHud", painHud);
            Kit.Set(player.fps, "painHud", painHud);

            var commercial = Kit.Rect("CommercialBreak", hud);
            var breakUi = commercial.gameObject.AddComponent<CUICommercialBreak>();
            Kit.Text("Title", commercial, "Commercial break");
            // The break screen's number starts at "3", and the screen starts hidden.
            Kit.Set(breakUi, "numberText", Kit.Text("Number", commercial, "3"));
            commercial.gameObject.SetActive(false);
            game.commercialBreakScreen = breakUi;

            // --- menus ---
            entries.Add(Menu("CrossMenu", CrossMenu(game, hud), false));
            // The pause flag is false for the cross, chest, death and load-from-death menus, and
            // true for all the others. ChestMenu must follow CrossMenu, because it reads the
            // inventory manager that CrossMenu sets.
            entries.Add(Menu("ChestMenu", ChestMenu(game, hud), false));
            entries.Add(Menu("DeathMenu", DeathMenu(hud), false));
            entries.Add(Menu("FirstStartHelp", StartHelp(hud), true));
            entries.Add(Menu("PausaMenu", PauseMenu("PausaMenu", hud, false), true));
            entries.Add(Menu("EditorMenu", PauseMenu("EditorMenu", hud, true), true));
            entries.Add(Menu("InGameOptionsMenu", OptionsMenu("InGameOptionsMenu", hud, true), true));
            entries.Add(Menu("InGameEditorOptionsMenu", OptionsMenu("InGameEditorOptionsMenu", hud, true), true));
            entries.Add(Menu("LoadGamePausaMenu", LoadGameMenu("LoadGamePausaMenu", hud), true));
            entries.Add(Menu("LoadGameDeathMenu", LoadGameMenu("LoadGameDeathMenu", hud), false));
            entries.Add(Menu("RenameMenu", RenameMenu(hud), true));
            // poiName comes out of SavePoiMenu and is passed into ConfirmationDialog, so the save
            // menu must be built first.
            InputField poiName;
            entries.Add(Menu("SaveEditorMenu", SavePoiMenu(hud, out poiName), true));
            entries.Add(Menu("LoadEditorMenu", LoadPoiMenu(hud), true));
            entries.Add(Menu("ConfirmationDialogMenu", ConfirmationDialog(hud, poiName), true));
            // Every menu panel except the HUD is hidden here; the HUD was already hidden above,
            // once its entry was made.
            foreach (var e in entries)
                if (e.Menu != hudMenu.gameObject) e.Menu.SetActive(false);
            return entries.ToArray();
        }

        /// <summary>A menu entry as the Inspector sets it on the menu's own object: name, object, pause flag.</summary>
        static CAddMenuComponent Menu(string name, GameObject menu, bool pause)
        {
            // The entry lives on the menu object it names, so each panel carries its own
            // CAddMenuComponent.
            var entry = menu.AddComponent<CAddMenuComponent>();
            Kit.Set(entry, "menuName", name, "menu", menu, "pause", pause);
            return entry;
        }

        // --- cross menu: armor, craft and block (inventory) tabs ---

        static GameObject CrossMenu(CInGameController game, RectTransform hud)
        {
            var panel = Kit.Rect("CrossMenu", hud);
            game.crossMenu = panel.gameObject.AddComponent<CCrossMenuManager>();
            var bookmarks = panel.gameObject.AddComponent<CBookmarks>();

            // Button i's image pairs with tab i in the arrays below, in the order armor, craft,
            // blocks.
            var tabButtons = new[]
            {
                Kit.Button("ButtonTabArmor", panel, "Armor", game.crossMenu.ArmorClick).GetComponent<Image>(),
                Kit.Button("ButtonTabCraft", panel, "Craft", game.crossMenu.CraftClick).GetComponent<Image>(),
                Kit.Button("ButtonTabBlocks", panel, "Blocks", game.crossMenu.BlockClick).GetComponent<Image>()
            };
            var armorTab = Kit.Rect("ArmorTab", panel, Vector2.zero, new Vector2(900, 500));
            Kit.Text("Title", armorTab, "Armor");
            var craftTab = Kit.Rect("CraftTab", panel, Vector2.zero, new Vector2(900, 500));
            var crafting = CraftTab(craftTab);
            var blockTab = Kit.Rect("BlockTab", panel, Vector2.zero, new Vector2(900, 500));
            // On the block tab, so showing the tab again lays its grid out (OnEnable -> ReloadGUI)
            // after the menu script hid the cells when the tab was left.
            var inventory = blockTab.gameObject.AddComponent<CInventoryManager>();
            // The cross menu holds the inventory manager, which ChestMenu later hands to the chest
            // menu as well.
            game.crossMenu.inventoryManager = inventory;
            var table = Kit.Rect("ItemsTable", blockTab, Vector2.zero, new Vector2(800, 450));
            // The inventory pane's cells go under ItemsTable, the table passed in as the pane's
            // parent.
            inventory.inventoryMenuScript = InventoryPane<CInventoryMenuScript>("InventoryMenu", table);
            Kit.Button("ButtonCrossBack", panel, "Back", game.crossMenu.ButtonBackToGameAction);

            var tabs = new[] { armorTab.gameObject, craftTab.gameObject, blockTab.gameObject };
            Kit.Set(bookmarks, "bookmarks", tabs, "buttons", tabButtons);
            Kit.Set(game.crossMenu, "hudRectTransform", hud, "hudCanvasScaler", hud.GetComponent<CanvasScaler>(), "tabsObject", tabs,
                "craftingManager", crafting, "tabsManager", bookmarks);
            // The armor and craft tabs start hidden, so the block tab is the one shown first.
            armorTab.gameObject.SetActive(false);
            craftTab.gameObject.SetActive(false);
            return panel.gameObject;
        }

        /// <summary>A pane whose item cells (Assets.InventoryItem) go under the pane's parent.</summary>
        static T InventoryPane<T>(string name, RectTransform table) where T : CInventoryMenuScript
        {
            // The script sits on a child created with the given name, while itemsTableTransform
            // points at the table, so cells made from Assets.InventoryItem become siblings of the
            // script's object rather than its children. T lets the chest panes use their own
            // subclasses.
            var script = Kit.Rect(name, table).gameObject.AddComponent<T>();
            Kit.Set(script, "inventoryItemPrefab", Assets.InventoryItem, "defaultFrame", Art.Sprite, "selectedFrame", Art.Sprite,
                "itemsTableTransform", table);
            return script;
        }

        static CCraftingManager CraftTab(RectTransform tab)
        {
            var crafting = tab.gameObject.AddComponent<CCraftingManager>();
            string[] names = { "Favorite", "Block", "Weapon", "Armor", "Food", "Other" };
            var tabs = new Image[names.Length];
            var tabIcons = new Image[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                // The loop variable is copied because a lambda would otherwise capture the single
                // variable i, and every tab would pass its final value, 6. With the copy, the
                // Weapon button passes 2.
                int index = i;
                var b = Kit.Button("ButtonCraftTab" + names[i], tab, names[i], () => crafting.CraftingMenuClick(index));
                tabs[i] = b.GetComponent<Image>();
                tabIcons[i] = Kit.Image("Icon", b.transform);
            }
            var table = Kit.Rect("CraftTable", tab, Vector2.zero, new Vector2(500, 400));
            var scrollbar = Kit.Scrollbar("CraftScrollbar", tab, null);
            // The Favorite button's Image also goes to the manager, as favoriteImage.
            var favorite = Kit.Button("ButtonFavorite", tab, "Favorite", crafting.SetFavorite);

            var resources = new GameObject[5];
            for (int i = 0; i < resources.Length; i++)
            {
                // Five ingredient slots: indices 0 to 3 are named Resource0 to Resource3, and
                // index 4 is named Product. Each shows an icon and an Amount text.
                var icon = Kit.Image(i < 4 ? "Resource" + i : "Product", tab);
                var source = icon.gameObject.AddComponent<CCraftingItemSource>();
                Kit.Set(source, "resourceDefaultSprite", Art.Sprite, "sourceIcon", icon, "sourceAmount", Kit.Text("Amount", icon.transform));
                resources[i] = icon.gameObject;
            }
            var products = new GameObject[6];
            for (int i = 0; i < products.Length; i++)
            {
                // Copied for the same reason as index: waiting slot 3 passes 3, not 6.
                int slot = i;
                var b = Kit.Button("Waiting" + i, tab, "", () => crafting.CraftingItemWaitClick(slot));
                var waiting = b.gameObject.AddComponent<CCraftingItemWaiting>();
                Kit.Set(waiting, "itemDefaultIcon", Art.Sprite, "itemIcon", Kit.Image("Icon", b.transform), "timeText", Kit.Text("Time", b.transform),
                    "multiplier", Kit.Text("Multiplier", b.transform));
                products[i] = b.gameObject;
            }
            var craft = Kit.Button("ButtonCraftItem", tab, "Craft", crafting.CraftingButtonClick);
            // The tab sprite arrays hold two frames and six icons each, one icon per category
            // name; every entry is the same placeholder sprite.
            Kit.Set(crafting, "craftItemPrefab", Assets.CraftItem, "favoriteButton", favorite, "favoriteImage", favorite.GetComponent<Image>(),
                "tabs", tabs, "tabsIcon", tabIcons, "tabsFrame", Art.Sprites(2), "tabsIconSelected", Art.Sprites(6), "tabsIconNonSelected", Art.Sprites(6),
                "craftTableTransform", table, "scrollbar", scrollbar, "itemActive", Art.Sprite, "itemInActive", Art.Sprite,
                "resourceList", resources, "productList", products, "craftButton", craft);
            return crafting;
        }

        // --- chest menu: the chest's items and the inventory side by side ---

        static GameObject ChestMenu(CInGameController game, RectTransform hud)
        {
            var panel = Kit.Rect("ChestMenu", hud);
            game.chestMenu = panel.gameObject.AddComponent<CChestMenuManager>();
            var chestTable = Kit.Rect("ChestItems", panel, Vector2.zero, new Vector2(400, 450));
            var inventoryTable = Kit.Rect("InventoryItems", panel, Vector2.zero, new Vector2(400, 450));
            // Each pane gets its own table, and the chest menu's inventoryMenuScript is set to the
            // chest pane.
            game.chestMenu.chestChestMenuScript = InventoryPane<CChestChestMenuScript>("ChestPane", chestTable);
            game.chestMenu.inventoryChestMenuScript = InventoryPane<CInventoryChestMenuScript>("InventoryPane", inventoryTable);
            game.chestMenu.inventoryMenuScript = game.chestMenu.chestChestMenuScript;
            // Reads the inventory manager that CrossMenu set, so this works only after CrossMenu
            // has run.
            Kit.Set(game.chestMenu, "inventoryManager", game.crossMenu.inventoryManager);
            Kit.Button("ButtonChestBack", panel, "Back", game.chestMenu.ButtonBackToGameAction);
            return panel.gameObject;
        }

        // --- the other menus ---

        static GameObject DeathMenu(RectTransform hud)
        {
            var panel = Kit.Rect("DeathMenu", hud);
            var ui = panel.gameObject.AddComponent<CUIDeathMenu>();
            Kit.Text("Title", panel, "You died");
            Kit.Button("ButtonRespawn", panel, "Respawn", ui.ButtonRespawnAction);
            Kit.Button("ButtonLoadGame", panel, "Load game", ui.ButtonLoadGameMenuAction);
            Kit.Button("ButtonMainMenu", panel, "Main menu", ui.ButtonBackToMainMenuAction);
            return panel.gameObject;
        }

        static GameObject StartHelp(RectTransform hud)
        {
            var panel = Kit.Rect("FirstStartHelp", hud);
            var ui = panel.gameObject.AddComponent<CUIStartHelp>();
            Kit.Text("Help", panel, "Tap a block to dig it, tap with a block in hand to build. Survive the night!");
            Kit.Button("ButtonOK", panel, "OK", ui.ButtonOK);
            return panel.gameObject;
        }

        /// <summary>The pause menu; the POI editor's variant has the save/load editor buttons instead of load and rename.</summary>
        static GameObject PauseMenu(string name, RectTransform hud, bool editor)
        {
            var panel = Kit.Rect(name, hud);
            var ui = panel.gameObject.AddComponent<CUIPausaMenu>();
            // Both variants share the title, version text, Back to game, Options and Main menu
            // buttons; only the middle pair of buttons depends on editor.
            Kit.Text("Title", panel, editor ? "Editor" : "Pause");
            Kit.Set(ui, "versionText", Kit.Text("Version", panel));
            Kit.Button("ButtonBackToGame", panel, "Back to game", ui.ButtonBackToGameAction);
            Kit.Button("ButtonOptions", panel, "Options", ui.ButtonOptionsMenuAction);
            if (editor)
            {
                Kit.Button("ButtonSaveEditor", panel, "Save", ui.ButtonSaveEditorMenuAction);
                Kit.Button("ButtonLoadEditor", panel, "Load", ui.ButtonLoadEditorMenuAction);
            }
            else
            {
                Kit.Button("ButtonLoadGame", panel, "Load game", ui.ButtonLoadGameMenuAction);
                Kit.Button("ButtonRename", panel, "Rename world", ui.ButtonRenameGameMenuAction);
            }
            Kit.Button("ButtonMainMenu", panel, "Main menu", ui.ButtonBackToMainMenuAction);
            return panel.gameObject;
        }

        static GameObject LoadGameMenu(string name, RectTransform hud)
        {
            var panel = Kit.Rect(name, hud);
            var ui = panel.gameObject.AddComponent<CUIPauseLoadGameMenu>();
            Kit.Text("Title", panel, "Load game");
            // Each load-game panel gets its own SavedWorldList, named SavedWorlds under that
            // panel, with its own scrollbar and step buttons.
            SavedWorldList("SavedWorlds", panel);
            Kit.Button("ButtonBack", panel, "Back", ui.ButtonBack);
            return panel.gameObject;
        }

        static GameObject RenameMenu(RectTransform hud)
        {
            var panel = Kit.Rect("RenameMenu", hud);
            var ui = panel.gameObject.AddComponent<CUIRenameMenu>();
            // Only the InputField goes to the rename script; its Text children come from the
            // overload that discards them.
            Kit.Set(ui, "inputField", Kit.Input("InputWorldName", panel));
            Kit.Button("ButtonRename", panel, "Rename", ui.ButtonRenameGameAction);
            Kit.Button("ButtonBack", panel, "Back", ui.ButtonBackToGameAction);
            return panel.gameObject;
        }

        /// <summary>Save POI/map: a name input, the list (slot 0 is the static "Create new" button) and Back.</summary>
        static GameObject SavePoiMenu(RectTransform hud, out InputField input)
        {
            var panel = Kit.Rect("SaveEditorMenu", hud, Vector2.zero, new Vector2(600, 480));
            var ui = panel.gameObject.AddComponent<CUISaveWorldPoiMenu>();
            // The CUIPauseLoadGameMenu here only supplies the handler for the Back button.
            var back = panel.gameObject.AddComponent<CUIPauseLoadGameMenu>();
            input = Kit.Input("InputPoiName", panel);
            var container = Kit.Rect("Container", panel, Vector2.zero, new Vector2(600, 0));
            // The Create new slot is built inside the container and wired to the same name input.
            // SaveButton creates its label empty, and Kit.Get then reads that label so its text
            // can be set.
            var createNew = SaveButton(Kit.Rect("ButtonCreateNew", container));
            Kit.Set(createNew, "poiInputText", input);
            Kit.Get<Text>(createNew, "poiNameText").text = "Create new";
            var scrollbar = Kit.Scrollbar("Scrollbar", panel, ui.ScrollBarValueChanged);
            // The menu receives the container that holds the Create new slot, Assets.SavePoiButton
            // as its button prefab, and the same start position and x position as the saved-world
            // list.
            ui.saveButtonPrefab = Assets.SavePoiButton;
            ui.poiNameInputField = input;
            ui.containerTransform = container;
            ui.scrollBarGameObject = scrollbar;
            ui.buttonXPosition = 150;
            ui.startPosition = new Vector2(0, -60);
            Kit.Button("ButtonBack", panel, "Back", back.ButtonBack);
            return panel.gameObject;
        }

        /// <summary>A CUISaveWorldPoiButton on a button (prefab or scene): its label and its click.</summary>
        internal static CUISaveWorldPoiButton SaveButton(RectTransform r)
        {
            r.gameObject.AddComponent<Image>().sprite = Art.Sprite;
            // The label is an empty Text child, and every click calls ButtonClick on the component
            // added here.
            var button = r.gameObject.AddComponent<Button>();
            var save = r.gameObject.AddComponent<CUISaveWorldPoiButton>();
            Kit.Set(save, "poiNameText", Kit.Text("Label", r));
            button.onClick.AddListener(save.ButtonClick);
            return save;
        }

        static GameObject LoadPoiMenu(RectTransform hud)
        {
            var panel = Kit.Rect("LoadEditorMenu", hud, Vector2.zero, new Vector2(600, 480));
            var ui = panel.gameObject.AddComponent<CUILoadWorldPoiMenu>();
            // As in the save menu, the extra CUIPauseLoadGameMenu only provides Back; this list
            // has no name input.
            var back = panel.gameObject.AddComponent<CUIPauseLoadGameMenu>();
            var container = Kit.Rect("Container", panel, Vector2.zero, new Vector2(600, 0));
            var scrollbar = Kit.Scrollbar("Scrollbar", panel, ui.ScrollBarValueChanged);
            ui.loadButtonPrefab = Assets.LoadPoiButton;
            ui.containerTransform = container;
            ui.scrollBarGameObject = scrollbar;
            ui.buttonXPosition = 150;
            ui.startPosition = new Vector2(0, -60);
            Kit.Button("ButtonBack", panel, "Back", back.ButtonBack);
            return panel.gameObject;
        }

        /// <summary>"Save under this name?": confirm saves with the save menu's input, deny closes.</summary>
        static GameObject ConfirmationDialog(RectTransform hud, InputField poiName)
        {
            var panel = Kit.Rect("ConfirmationDialogMenu", hud);
            // The dialog reuses CUISaveWorldPoiButton on its own panel, with Question as its label
            // and the save menu's input as its poiInputText.
            var dialog = panel.gameObject.AddComponent<CUISaveWorldPoiButton>();
            Kit.Set(dialog, "poiNameText", Kit.Text("Question", panel, "Save?"), "poiInputText", poiName);
            // The lambda reads poiName.text when Yes is clicked, so it passes the name typed at
            // that moment, not the text present at build time.
            Kit.Button("ButtonConfirm", panel, "Yes", () => dialog.ButtonConfirmationClick(poiName.text));
            Kit.Button("ButtonDeny", panel, "No", dialog.ButtonDeniedClick);
            return panel.gameObject;
        }
    }
}
