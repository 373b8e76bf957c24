/*
 * Drives the game's top-level state on one scene object. Awake publishes the instance as a static
 * singleton. Start checks the package and either quits or loads definitions, subscribes event
 * listeners and queues startup actions. While the status is Ready, Update runs those actions,
 * which build and tear down a default level behind the splash and then show the main menu.
 * StartLevel only records an id, and LateUpdate builds the level afterwards. The Escape and Home
 * keys move between menu, play and pause depending on _curGameStatus.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; GetSingleton returns null until an Awake has run.
    /// </summary>
    [NonSerialized]
    private static GameManager _singleton;

    public SceneManager _sceneManager;

    public Texture2D _splashTexture;

    /// <summary>
    /// Splash is drawn full screen in OnGUI until StartGame manages to create the main window.
    /// </summary>
    private bool _showSplash;

    private Level _curLevel;

    /// <summary>
    /// -1 means no level is pending; LateUpdate acts only when this is zero or more, then resets
    /// it.
    /// </summary>
    private int _loadingLevelId;

    private I_Mobile _mi;

    private Game_Status _curGameStatus;

    /// <summary>
    /// Timed actions that Update steps, in order, only while the status is Ready.
    /// </summary>
    private UnityScript.Lang.Array _startActions;

    /// <summary>
    /// When true, Start wipes saved prefs and seeds 3000 points, and OnGUI offers a Pause button
    /// during play.
    /// </summary>
    private bool _useForScreenShot;

    /// <summary>
    /// Set by that Pause button together with timeScale 0; a back key press during play clears it
    /// and restores timeScale 1.
    /// </summary>
    private bool _isScreenPausing;

    private ValidateManager _validateMgr;

    private RomoteResources _remoteRes;

    public GameManager()
    {
        _showSplash = true;
        _loadingLevelId = -1;
        _curGameStatus = Game_Status.Ready;
        _startActions = new UnityScript.Lang.Array();
    }

    static GameManager()
    {
    }

    public virtual void Awake()
    {
        _singleton = this;
        // GetMI creates the mobile interface lazily, so it is already usable here, before Start.
        GameConfigs.TargetCountry = GetMI().getCountry();
    }

    public virtual void Start()
    {
        _validateMgr = new ValidateManager(this);
        // On an invalid package the app quits, and none of the setup below runs.
        if (!_validateMgr.isValidPackage())
        {
            Application.Quit();
        }
        else
        {
            if (_useForScreenShot)
            {
                PlayerPrefs.DeleteAll();
                Scores.savePoints(3000, 0);
            }
            LevelDefs.initializeData();
            ThrowObjDefs.initializeData();
            // Listeners are registered once here; events raised through Evt elsewhere are
            // dispatched to them.
            Evt.getInstance().subscribe(Evt.PLAY_SOUND_EVENT, new GameEvtListener.PlaySound());
            Evt.getInstance().subscribe(Evt.UPDATE_BEST_SCORE_EVENT, new GameEvtListener.UpdateBestScore());
            Evt.getInstance().subscribe(Evt.UPDATE_SCORE_EVENT, new GameEvtListener.UpdateScore());
            Evt.getInstance().subscribe(Evt.DESTROY_ON_COLLISION, new GameEvtListener.DestroyOnCollision());
            Evt.getInstance().subscribe(Evt.BOUNCE_WATER_SPLASH, new GameEvtListener.BounceWaterSplash());
            Evt.getInstance().subscribe(Evt.START_NEW_TURN, new GameEvtListener.StartNewTurn());
            Evt.getInstance().subscribe(Evt.END_FLIGHT, new GameEvtListener.EndFlight());
            Evt.getInstance().subscribe(Evt.RECORD_UPDATED, new GameEvtListener.RecordUpdated());
            Evt.getInstance().subscribe(Evt.HALF_DUR_PASSED, new GameEvtListener.HalfDurPassed());
            // Queues the startup sequence that Update steps while the status stays Ready.
            initStartActions();
            _validateMgr.CheckValidate();
            _remoteRes = new RomoteResources();
            _remoteRes.LoadResources();
        }
    }

    public virtual void Update()
    {
        // Home takes the same back path as Escape and also saves prefs below.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Home))
        {
            if (_curGameStatus == Game_Status.MainMenu)
            {
                onBackPressed();
            }
            else if (_curGameStatus == Game_Status.PlayLevel)
            {
                // In a screenshot pause, back only unpauses instead of leaving the level.
                if (_isScreenPausing)
                {
                    Time.timeScale = 1f;
                    _isScreenPausing = false;
                }
                else
                {
                    BackToMainView();
                }
            }
            else if (_curGameStatus == Game_Status.PauseScene)
            {
                ResumeInGameView();
            }
        }
        if (Input.GetKeyDown(KeyCode.Home))
        {
            PlayerPrefs.Save();
        }
        if (_curGameStatus == Game_Status.Ready)
        {
            // Frame delta is passed so the action delays count in game time; StartGame leaving
            // Ready ends this stepping.
            ObjectActions.IteratorActionArray(_startActions, Time.deltaTime);
        }
        _remoteRes.UpdateLoading();
        _validateMgr.UpdateValidate();
    }

    public virtual void LateUpdate()
    {
        // The level is built here, after the frame's Update calls, and _loadingLevelId is reset so
        // it is built only once.
        if (_curGameStatus == Game_Status.StartLevel && _loadingLevelId >= 0)
        {
            GetMI().setBannerVisible(false);
            createLevelScene(_loadingLevelId);
            UIManager.GetInstance().ShowWindow(UIWndConfigs.Main_Window, false);
            UIManager.GetInstance().OpenWindow(UIWndConfigs.In_Game_Window, true);
            _curGameStatus = Game_Status.PlayLevel;
            _loadingLevelId = -1;
        }
    }

    private Texture2D getSplashTexture()
    {
        return _splashTexture;
    }

    public virtual void OnGUI()
    {
        if (_showSplash)
        {
            GUI.DrawTexture(new Rect(0f, 0f, (float)Screen.width, (float)Screen.height), getSplashTexture(), ScaleMode.ScaleAndCrop);
        }
        // The button is evaluated only when the earlier terms hold. For an 800x480 screen it sits
        // at x=(800-100)*0.05=35, y=(480-50)*0.05=21.5.
        if ((_useForScreenShot && !_isScreenPausing) && _curGameStatus == Game_Status.PlayLevel && GUI.Button(new Rect((float)(Screen.width - 100) * 0.05f, (float)(Screen.height - 50) * 0.05f, 100f, 50f), "Pause"))
        {
            _isScreenPausing = true;
            Time.timeScale = 0f;
        }
    }

    public virtual void onBackPressed()
    {
        // If the mobile side returns true, a quit prompt is shown with the country check result;
        // otherwise prefs are only saved.
        if (GetMI().onUnityBackPressed())
        {
            GetMI().showQuitNotify(_validateMgr.isValidCountry());
        }
        else
        {
            PlayerPrefs.Save();
        }
    }

    public static GameManager GetSingleton()
    {
        return _singleton;
    }

    public virtual SceneManager GetSceneManager()
    {
        return _sceneManager;
    }

    public virtual Level GetCurLevel()
    {
        return _curLevel;
    }

    public virtual int GetCurLevelId()
    {
        // -1 when no level has been created yet.
        return (_curLevel == null) ? -1 : _curLevel.L_ID;
    }

    public virtual int GetGameStatue()
    {
        return (int)_curGameStatus;
    }

    public virtual ValidateManager GetValidateMgr()
    {
        return _validateMgr;
    }

    /// <summary>
    /// Nothing is built here; LateUpdate creates the level and switches the status to PlayLevel.
    /// </summary>
    public virtual void StartLevel(int levelId)
    {
        _loadingLevelId = levelId;
        _curGameStatus = Game_Status.StartLevel;
    }

    private void createLevelScene(int levelId)
    {
        _curLevel = new Level(levelId);
        // The level starts with the saved current and best scores for its id.
        _curLevel.create(LevelDefs.level_info[levelId], Scores.readCurrent(levelId), Scores.readBest(levelId));
        // When a multiplier score is saved, the last stored wind speed and direction are restored
        // for this level.
        if (Scores.readMultiplierScore(levelId) > 0)
        {
            float windSpeed = Settings.readLastWindSpeed(levelId);
            int windDir = Settings.readLastWindDir(levelId);
            _curLevel.setWind(windSpeed, windDir);
        }
        PowerupDef.ResetPowerupStatus();
        GetSceneManager().InitialScene(_curLevel);
    }

    private bool isLevelRunning()
    {
        bool result;
        // A level counts as running unless it is absent or waiting for input; BackToMainView
        // refuses to leave while it runs.
        if (_curLevel == null || _curLevel.isWaitingInput())
        {
            result = false;
        }
        else
        {
            result = true;
        }
        return result;
    }

    private void initStartActions()
    {
        _startActions.Clear();
        // Order matters: level 0 is built, its scene destroyed, then the main menu shown, each
        // after its own delay argument.
        CallableAction fact = new CallableAction(CreateDefaultLevel);
        ObjectActions.LuaAction ac = new ObjectActions.LuaAction(0.2f, fact);
        _startActions.Add(ac);
        fact = new CallableAction(DestroyDefaultScene);
        ac = new ObjectActions.LuaAction(0.5f, fact);
        _startActions.Add(ac);
        fact = new CallableAction(ShowMainMenu);
        ac = new ObjectActions.LuaAction(0.3f, fact);
        _startActions.Add(ac);
    }

    public virtual I_Mobile GetMI()
    {
        if (_mi == null)
        {
            // Created on first use and reused afterwards.
            _mi = new I_Android();
        }
        return _mi;
    }

    private void StartGame()
    {
        GameObject go = UIManager.GetInstance().CreateWindow(UIWndConfigs.Main_Window);
        // If window creation returns null, the splash stays and the status stays Ready.
        if (go != null)
        {
            _showSplash = false;
            _curGameStatus = Game_Status.MainMenu;
        }
    }

    public virtual void BackToMainView()
    {
        // A back request is ignored while the level is running.
        if (isLevelRunning())
        {
            return;
        }
        PlayerPrefs.Save();
        GetMI().setBannerVisible(false);
        UIManager.GetInstance().ShowWindow(UIWndConfigs.In_Game_Window, false);
        UIManager.GetInstance().ShowWindow(UIWndConfigs.Main_Window, true);
        GetSceneManager().DestroyScene();
        _curGameStatus = Game_Status.MainMenu;
    }

    public virtual void ResumeInGameView()
    {
        UIManager.GetInstance().ShowWindow(UIWndConfigs.Store_Window, false);
        // The in-game window opened in LateUpdate is resumed together with the scene.
        GameObject inGameObj = UIManager.GetInstance().GetWindow(UIWndConfigs.In_Game_Window);
        UIInGameWnd inGameWnd = (UIInGameWnd)inGameObj.GetComponent(typeof(UIInGameWnd));
        inGameWnd.Resume();
        GetSceneManager().ResumeScene();
        _curGameStatus = Game_Status.PlayLevel;
    }

    /// <summary>
    /// Pausing opens the store window; ResumeInGameView, also reached by the back key in this
    /// state, hides it again.
    /// </summary>
    public virtual void PausePlayScene()
    {
        GetSceneManager().PauseScene();
        _curGameStatus = Game_Status.PauseScene;
        UIManager.GetInstance().OpenWindow(UIWndConfigs.Store_Window, true);
    }

    public virtual void Main()
    {
    }

    /// <summary>
    /// Target of the first start action: builds level 0.
    /// </summary>
    internal void CreateDefaultLevel()
    {
        createLevelScene(0);
    }

    /// <summary>
    /// Target of the second start action: removes that default scene.
    /// </summary>
    internal void DestroyDefaultScene()
    {
        GetSceneManager().DestroyScene();
    }

    /// <summary>
    /// Target of the last start action: shows the main menu.
    /// </summary>
    internal void ShowMainMenu()
    {
        StartGame();
    }
}
