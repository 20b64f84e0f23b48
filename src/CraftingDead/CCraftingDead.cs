using UnityEngine;
using UnityEngine.SceneManagement;
using SolvoTix;
using Facebook.Unity;

namespace CraftingDead
{
/// <summary>
/// Hlavní skript celé hry, stará se: o scene management, settings, apod.
/// </summary>
[CSingletonAttribute(true)]
public class CCraftingDead: CSingleton<CCraftingDead> 
{
    #region Herní enumy
    /// <summary>
    /// Herní režimy
    /// </summary>
    public enum EGameMode
    {
        SurvivalMode, //herní režim: přežití
        CreativeMode, //herní režim: kreativní
        EditorPoi, //herní režim: editor poi
        EditorMap, //herní režim: editor mapy
        None //herní režim: žádný (v singleplayeru se nastaví pro hlavní menu)
    }
    #endregion

    #region Scenes
    /// <summary>Název scény s hlavní nabídkou.</summary>
    public static string mainMenuSceneName = "MainMenu";
    /// <summary>Název herní scény.</summary>
    public static string mainGameSceneName = "MainGame";
    /// <summary>Název scény s hlavní nabídkou ve 2,5D.</summary>
    public static string mainCSMenuSceneName = "MainMenuCS";
    /// <summary>Název herní scény ve 2,5D.</summary>
    public static string mainCSGameSceneName = "MainGameCS";
    #endregion
    
    //accessful properties
    public CStorage storage { get; private set; }
    public CFacebook facebook { get; private set; }
    public CThreadController threadManager { get; private set; }
    public EGameMode gameMode { get; private set; }
    public EGameMode defaultGameMode { get; private set; }
    public string worldName { get; private set; }
    public bool loadAtStartup { get; private set; }
    public bool firstStartHelpShown { get; private set; }
    public CGameSettings settings { get; private set; }
    public CAdController adController { get; private set; }

    public CGoogleAnalytics ga {
        get {
            return (CGoogleAnalytics.Instance);
        }
    }

    //other variables
    public bool wasLoadingMapSet = false;

    //methods

    /// <summary>
    /// Default metoda pouze pro singleton pattern
    /// </summary>
    public CCraftingDead() : base()
    {
    }

    /// <summary>
    /// Implementace metody pro singleton pattern
    /// </summary>
    protected override void Init() {

        //nastavime anglicky preklad
        CSingleton<CTranslation>.Instance.SetLanguage("en");
        //nacist nastaveni herniho modu
        gameMode = CScriptableSingleton<CConfigDebug>.Instance.gameMode;
        //vychozi herni mod, pokud neni nastaven
        if(gameMode == EGameMode.None) {
            gameMode = EGameMode.SurvivalMode;
        }

        //reklamy
        adController = gameObject.AddComponent<CAdController>();
        
        //akvtivace asynchronniho threadu
        threadManager = gameObject.AddComponent<CThreadController>().StartAsyncThread();

        //nastaveni
        settings = new CGameSettings();

        //startup
        firstStartHelpShown = false;

        //predvybrany svet
        worldName = CScriptableSingleton<CConfigDebug>.Instance.randomWorldName ? "World_" + Random.Range(0, int.MaxValue) : CSingleton<CTranslation>.Instance.GetText("CreateNewGameMenu.DefaultWorld");

        //fb
        facebook = new CFacebook().Init();

        //Storage
        storage  = new CStorage(threadManager);

        // Runs last on purpose: it overwrites the gameMode picked from the debug config above, so
        // the test choice always wins for the starting mode.
        FirstModeTest();

        //Nastavit debuggovani
        EnableDebugLogging();
    }

    /// <summary>
    /// Picks a default mode once per install: the stored value is 0 only on first run, then 1 for
    /// creative or 2 for survival is drawn with equal odds and kept.
    /// </summary>
    void FirstModeTest() {
        int value = CPlayerPrefsX.GetInt("FirstModeTest", 0);
        if (value == 0)
        {
            // Random.value lies in [0,1], so a value below 0.5 gives 1 (creative) and anything
            // else gives 2 (survival).
            value = Random.value < .5f ? 1 : 2;
            string modeText = "No Test";
            switch(value)
            {
                case 1:
                    modeText = "Creative Mode Test";
                    break;
                case 2:
                    modeText = "Survival Mode Test";
                    break;

            }

            // The event is sent only on the first run, so each install reports its test group
            // once.
            ga.SendLogEvent(new EventHitBuilder().SetEventCategory("Game").SetEventAction("Create New Game").SetCustomDimension(1, modeText));

            // Saved straight away so a crash before the next save cannot draw a new group on the
            // next start.
            CPlayerPrefsX.SetInt("FirstModeTest", value);
            CPlayerPrefsX.Save();
        }

        // Any stored value other than 1 or 2 leaves defaultGameMode at its enum default, which is
        // SurvivalMode as the first member.
        switch (value)
        {
            case 1:
                defaultGameMode = EGameMode.CreativeMode;
                break;

            case 2:
                defaultGameMode = EGameMode.SurvivalMode;
                break;
        }

        gameMode = defaultGameMode;
    }

    /// <summary>
    /// Metoda získává stavovou informaci o aplikaci, zda je v popředí, nebo v pozadí
    /// </summary>
    /// <param name="focusStatus">Informace o tom, že je aplikace v popředí</param>
    void OnApplicationFocus(bool focusStatus) {
        // Losing focus is the last reliable chance to flush prefs on mobile, where the app may be
        // killed in the background.
        if(focusStatus == false) {
            CPlayerPrefsX.Save();
        }
    }

    /// <summary>
    /// Metoda, která se zavolá při destrukci objektu
    /// </summary>
    protected override void OnDestroy() {
        // The base singleton teardown runs first, then prefs are flushed.
        base.OnDestroy();

        CPlayerPrefsX.Save();
    }

    /// <summary>
    /// Metoda, která se zavolá po nahrání hry v singleplayeru
    /// </summary>
    /// <param name="pGameMode">Herní mód v němž se hrát bude</param>
    public void OnGameLoaded(EGameMode pGameMode)
    {
        gameMode = pGameMode;
    }
    
    /// <summary>
    /// Metoda která nastaví(enable) specifická TAGy pro logování z konfiguračních souborů
    /// </summary>
    private void EnableDebugLogging()
    {
        string[] tag = CScriptableSingleton<CConfigDebug>.Instance.loggingCategories;

        for(int i = 0; i < tag.Length; i++)
        {
            CDebug.SetEnableLogging(tag[i], true);
        }
    }

    /// <summary>
    /// Nahraje scénu hlavní nabídky
    /// </summary>
    public void LoadMainMenuScene()
    {
        SceneManager.LoadScene(mainMenuSceneName);
    }

    /// <summary>
    /// Nahraje scénu hlavní hry
    /// </summary>
    public void LoadGameScene()
    {
        SceneManager.LoadScene(mainGameSceneName);
    }

    /// <summary>
    /// Nahraje scénu hlavní nabídky ve 2,5D
    /// </summary>
    public void LoadCSMenuScene()
    {
        SceneManager.LoadScene(mainCSMenuSceneName);
    }

    /// <summary>
    /// Nahraje scénu hlavní hry ve 2,5D
    /// </summary>
    public void LoadCSGameScene()
    {
        SceneManager.LoadScene(mainCSGameSceneName);
    }

    /// <summary>
    /// A new game never loads from storage at startup, unlike LoadGame.
    /// </summary>
    public void SetNewGame(EGameMode pGameMode, string pWorldName)
    {
        gameMode = pGameMode;
        worldName = pWorldName;
        loadAtStartup = false;
    }

    public void LoadGame(string pWorldName)
    {
        worldName = pWorldName;
        loadAtStartup = true;
        // A loaded world skips the first-start help.
        firstStartHelpShown = true;
    }

    public void SetFirstStartHelpShown()
    {
        firstStartHelpShown = true;
    }
}
}
