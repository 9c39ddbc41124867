/*
 * Runs the game screen as a Unity component reached through the static _Instantiate reference,
 * which Awake sets. Awake finds UI objects by name. Start loads saved inventory and any saved game
 * into GameManager, then enters Play or Menu. Each mode change takes two calls: ChangeGameMode
 * stores the mode and sets which buttons respond, then ChangeGameModeSetting shows that mode's
 * panels. In Play, Update turns a held press into aiming and a release into a shot, and saves copy
 * GameManager and SoundManager state into MultiPlayMenuManager's mProgress.data. CSaveGame holds
 * that serializable record, stores it as encrypted JSON in PlayerPrefs, and tracks play time
 * across sessions.
 */
using System;
using UnityEngine;

public class CGame : MonoBehaviour
{
    /// <summary>
    /// The current mode decides everything else here: touch aiming and the hand guide run only in
    /// Play, the Escape key does something different in each mode, and both switch methods branch
    /// on it.
    /// </summary>
    public enum GameMode
    {
        Menu,
        Play,
        Pause,
        Ending,
        Shop,
        Acivement,
        LeaderBoard
    };

    public GameObject g_Title;
    public GameObject g_PlayButton;    
    public GameObject g_AcivementButton;    
    public GameObject g_ShopButton;
    public GameObject g_LeaderBoardButton;
    public GameObject g_f_WatchVideoAlpha;

    public GameObject g_Play;
    public GameObject g_Menu;
    public GameObject g_Shop;
    public GameObject g_Pause;    
    public GameObject g_Fail;
    public GameObject g_Achivement;
    public GameObject g_LeaderBoard;
    public GameObject g_Hand;
    public GameObject g_WatchVideo;
    public GameObject g_Login;

    public UISprite U_Pause_Sound;
    public UISprite U_Fail_Sound;

    public UIButton Btn_Acivement;
    public UIButton Btn_LeaderBoard;
    public UIButton Btn_Shop;
    public UIButton Btn_Pause;
    public UIButton Btn_Continue;
    public UIButton Btn_Reset;
    public UIButton Btn_Play;

    public UIButton Btn_Pause_Continue;
    public UIButton Btn_Pause_Reset;
    public UIButton Btn_Pause_Sound;
    public UIButton Btn_Pause_Exit;

    public UIButton Btn_Fail_Continue;
    public UIButton Btn_Fail_Reset;
    public UIButton Btn_Fail_Sound;
    public UIButton Btn_Fail_Exit;

    public bool bShowBanner;
    public bool bSawVideo;

    /// <summary>
    /// Set in Awake, so if more than one CGame awakens, the last one wins.
    /// </summary>
    public static CGame _Instantiate;

    public GameMode mode;

    public Animation ani_Door;

    /// <summary>
    /// Size of the virtual UI space that calculateTargetPos maps screen pixels into, centred on the
    /// origin so x runs from -360 to 360 and y from -640 to 640.
    /// </summary>
    private float mUIWidth = 720;
    private float mUIHeight = 1280;

    private float mScreenWidth;
    private float mScreenHeight;

    /// <summary>
    /// UI-space point where the current press began; OnTouchEvent compares later positions against
    /// its y to decide when aiming starts.
    /// </summary>
    public Vector2 touch_Began;
    public Vector2 ShootVelo;

    /// <summary>
    /// Distance from the UI centre to the finger, not from touch_Began; it is passed to ShootAiming
    /// as the aim length.
    /// </summary>
    public float fTouchDist;
    /// <summary>
    /// Becomes true once a drag has gone far enough down, and stays true until release. While true,
    /// aiming follows the finger, release fires, and the hand guide stays hidden.
    /// </summary>
    private bool bShootReady;

    public GameObject g_Began;
    public GameObject g_Drag;
    /// <summary>
    /// Seconds counted while the hand guide is hidden; above 3 the guide appears, and hiding it
    /// resets the count to 0.
    /// </summary>
    private float fHandGuideTimer;

    /// <summary>
    /// True only on an exact 1440 by 2880 screen; Play mode then leaves the banner alone instead of
    /// hiding it.
    /// </summary>
    private bool bBigScreen;

    void Awake()
    {
        // Assigned first so other components reading CGame._Instantiate find it before the lookups
        // below finish.
        CGame._Instantiate = this;        

        // The screen size is taken once here. calculateTargetPos keeps using these values even if
        // the resolution changes later.
        mScreenWidth = Screen.width;
        mScreenHeight = Screen.height;

        // GameObject.Find returns only active objects, so every object named here must be active
        // in the scene when Awake runs; Start hides several of them afterwards.
        g_Began = GameObject.Find("Began");
        g_Drag = GameObject.Find("Drag");

        ani_Door = GameObject.Find("Door").GetComponent<Animation>();

        g_Play = GameObject.Find("Play");
        g_Menu = GameObject.Find("Menu");
        g_Shop = GameObject.Find("Shop");
        g_Pause = GameObject.Find("Pause");
        g_Achivement = GameObject.Find("Achivement");
        g_Hand = GameObject.Find("HandGuide");
        g_LeaderBoard = GameObject.Find("LeaderBoard");

        U_Pause_Sound = GameObject.Find("P_SoundButton").GetComponent<UISprite>();
        U_Fail_Sound = GameObject.Find("F_SoundButton").GetComponent<UISprite>();

        U_Pause_Sound.GetComponent<UIButton>().tweenTarget = null;
        U_Fail_Sound.GetComponent<UIButton>().tweenTarget = null;

        g_WatchVideo = GameObject.Find("WatchContinueButton");
        Btn_Pause = GameObject.Find("PauseButton").GetComponent<UIButton>();

        Btn_Acivement = GameObject.Find("AchivementButton").GetComponent<UIButton>();
        Btn_LeaderBoard = GameObject.Find("LeaderBoardButton").GetComponent<UIButton>();
        Btn_Shop = GameObject.Find("ShopButton").GetComponent<UIButton>();
        Btn_Play = GameObject.Find("PlayButton").GetComponent<UIButton>();

        g_Fail = GameObject.Find("Fail");

        Btn_Pause_Continue = GameObject.Find("P_ContinueButton").GetComponent<UIButton>();
        Btn_Pause_Exit = GameObject.Find("P_ExitButton").GetComponent<UIButton>();
        Btn_Pause_Reset = GameObject.Find("P_RestartButton").GetComponent<UIButton>();
        Btn_Pause_Sound = GameObject.Find("P_SoundButton").GetComponent<UIButton>();

        Btn_Fail_Continue = GameObject.Find("F_WatchContinueButton").GetComponent<UIButton>();
        Btn_Fail_Reset = GameObject.Find("F_RestartButton").GetComponent<UIButton>();
        Btn_Fail_Sound = GameObject.Find("F_SoundButton").GetComponent<UIButton>();
        Btn_Fail_Exit = GameObject.Find("F_ExitButton").GetComponent<UIButton>();

        // Centres the pause and fail panels on their parents so they open in place when activated
        // later.
        g_Pause.transform.localPosition = Vector2.zero;
        g_Fail.transform.localPosition = Vector2.zero;

        g_Title = GameObject.Find("MainTitle");
        g_PlayButton = GameObject.Find("PlayButton");
        g_AcivementButton = GameObject.Find("AchivementButton");
        g_LeaderBoardButton = GameObject.Find("LeaderBoardButton");
        g_ShopButton = GameObject.Find("ShopButton");
        g_Login = GameObject.Find("LoginButton");

        g_f_WatchVideoAlpha = GameObject.Find("g_f_WatchVideoAlpha");

        NGUITools.SetActive(g_Login, false);
        NGUITools.SetActive(g_f_WatchVideoAlpha, false);
        NGUITools.SetActive(g_Login, true);
        mode = GameMode.Menu;

        // Only this one exact resolution raises the camera by 80 units; any other size keeps the
        // scene's camera position.
        if (Screen.width.Equals(1440))
        {
            if (Screen.height.Equals(2880))
            {
                Camera.main.transform.localPosition = new Vector3(0, 80, 0);
                bBigScreen = true;
            }
        }
    }

    // Use this for initialization
    void Start()
    {

        // Hides the play and menu panels, the hand guide and the drag markers;
        // ChangeGameModeSetting below turns back on whichever the chosen mode needs.
        NGUITools.SetActive(g_Play, false);
        NGUITools.SetActive(g_Menu, false);
        NGUITools.SetActive(g_Hand, false);

        bSawVideo = false;
       
        NGUITools.SetActive(g_Began, false);
        NGUITools.SetActive(g_Drag, false);

        // Check Inventory Save Data
        OnLoadInvenData();
        // The order matters. OnLoadInvenData copies inventory first. OnLoadData then returns early
        // unless the save holds a game in progress; if one is held, it restores the board and sets
        // GameManager.bPlaying to true, which the branch below reads.
        OnLoadData();

        // Both branches call ChangeGameMode before ChangeGameModeSetting, because the second reads
        // the mode the first stores.
        if (GameManager._Instantiate.bPlaying)
        {
            GameManager._Instantiate.OnLoadGame();
            ChangeGameMode(GameMode.Play);
            ChangeGameModeSetting();
        }
        else
        {
            ChangeGameMode(GameMode.Menu);
            ChangeGameModeSetting();
        }
    }

    /// <summary>
    /// Copies only inventory fields into the in-memory save record. It never calls SaveProgress, so
    /// nothing is written to storage here. Coins come from the live iCoin, while OnSaveData uses
    /// prevCoin.
    /// </summary>
    public void OnSaveInvenData()
    {
        MultiPlayMenuManager._instance.mProgress.data.Acvs_Kill_Mummy = GameManager._Instantiate.Acvs_Kill_Mummy;
        MultiPlayMenuManager._instance.mProgress.data.Acvs_Kill_RedHat = GameManager._Instantiate.Acvs_Kill_RedHat;
        MultiPlayMenuManager._instance.mProgress.data.Acvs_Kill_Skull = GameManager._Instantiate.Acvs_Kill_Skull;
        MultiPlayMenuManager._instance.mProgress.data.Acvs_Kill_YellowHat = GameManager._Instantiate.Acvs_Kill_YellowHat;

        MultiPlayMenuManager._instance.mProgress.data.iCoin = GameManager._Instantiate.iCoin;
        MultiPlayMenuManager._instance.mProgress.data.iBallSkinIdx = GameManager._Instantiate.iBallSkinIDX;
        MultiPlayMenuManager._instance.mProgress.data.iBestWave = GameManager._Instantiate.iBestWave;

        MultiPlayMenuManager._instance.mProgress.data.bVolum = SoundManager._Instantiate.bVolum;

        // The loop runs over GameManager's skin array, so that array must not be longer than the
        // save's ballSkin array (20 in a new SaveData), or the index goes out of range.
        for (int i = 0; i < GameManager._Instantiate.bBallSkins.Length; i++)
        {
            MultiPlayMenuManager._instance.mProgress.data.ballSkin[i] = GameManager._Instantiate.bBallSkins[i];
        }
    }

    // 인벤토리 저장 불러오기
    public void OnLoadInvenData()
    {
        GameManager._Instantiate.Acvs_Kill_Mummy = MultiPlayMenuManager._instance.mProgress.data.Acvs_Kill_Mummy;
        GameManager._Instantiate.Acvs_Kill_RedHat = MultiPlayMenuManager._instance.mProgress.data.Acvs_Kill_RedHat;
        GameManager._Instantiate.Acvs_Kill_Skull = MultiPlayMenuManager._instance.mProgress.data.Acvs_Kill_Skull;
        GameManager._Instantiate.Acvs_Kill_YellowHat = MultiPlayMenuManager._instance.mProgress.data.Acvs_Kill_YellowHat;

        GameManager._Instantiate.iCoin = MultiPlayMenuManager._instance.mProgress.data.iCoin;
        GameManager._Instantiate.iBallSkinIDX = MultiPlayMenuManager._instance.mProgress.data.iBallSkinIdx;
        GameManager._Instantiate.iBestWave = MultiPlayMenuManager._instance.mProgress.data.iBestWave;
        SoundManager._Instantiate.bVolum = MultiPlayMenuManager._instance.mProgress.data.bVolum;

        GameManager._Instantiate.prevCoin = MultiPlayMenuManager._instance.mProgress.data.iCoin;

        for (int i = 0; i < GameManager._Instantiate.bBallSkins.Length; i++)
        {
            GameManager._Instantiate.bBallSkins[i] = MultiPlayMenuManager._instance.mProgress.data.ballSkin[i];
        }
    }

    /// <summary>
    /// Flattens the board and writes the previous-turn snapshot fields, inventory and flags into
    /// mProgress.data, then persists it through SaveProgress. GameManager's cell counts must not
    /// exceed the 70 slots of the save's block arrays.
    /// </summary>
    public void OnSaveData()
    {
        int cont = 0;

        for (int x = 0; x < GameManager.MAX_WIDTH_CELL; x++)
        {
            for (int y = 0; y < GameManager.MAX_HEIGHT_CELL; y++)
            {
                MultiPlayMenuManager._instance.mProgress.data.iBlocks[cont] = 0;
                cont++;
            }
        }

        cont = 0;

        for (int x = 0; x < GameManager.MAX_WIDTH_CELL; x++)
        {
            for (int y = 0; y < GameManager.MAX_HEIGHT_CELL; y++)
            {
                // Blocks go into the flat arrays column by column, one slot per cell, with the
                // counter advancing once per cell.
                MultiPlayMenuManager._instance.mProgress.data.iBlocks[cont] = GameManager._Instantiate.iBlocks[x, y];
                MultiPlayMenuManager._instance.mProgress.data.iBlockSkin[cont] = GameManager._Instantiate.BlockSkinIdx(x, y);
                cont++;
            }
        }

        // Derives a wave from the ball skin index: index 0 gives 1; index 2 gives (2 + 1) * 10 =
        // 30; index 20 gives 210, which the check below turns back into 1.
        int startWave = GameManager._Instantiate.iBallSkinIDX + 1;
        if (startWave <= 1)
        {
            startWave = 1;
        }
        else
        {
            startWave *= 10;
        }

        if (startWave >= 210)
        {
            startWave = 1;
        }

        // A game whose current wave is exactly one past this derived wave is stored as not in
        // progress. For example, skin index 2 with iGameWave 31 saves isPlaying false, so the next
        // OnLoadData skips restoring the board.
        if (startWave == GameManager._Instantiate.iGameWave - 1)
        {
            MultiPlayMenuManager._instance.mProgress.data.isPlaying = false;
        }
        else
        {
            MultiPlayMenuManager._instance.mProgress.data.isPlaying = GameManager._Instantiate.bPlaying;
        }

        // Wave, ball count and position come from the prev* snapshot, not the live values. The
        // ball count is stored as a sum: prevBallCount 5 plus prevAddBallCount 2 saves 7.
        MultiPlayMenuManager._instance.mProgress.data.iGameWave = GameManager._Instantiate.prevGameWave;
        MultiPlayMenuManager._instance.mProgress.data.iBallCount = GameManager._Instantiate.prevBallCount + GameManager._Instantiate.prevAddBallCount;
        MultiPlayMenuManager._instance.mProgress.data.fPlayerPos = GameManager._Instantiate.prevPosX;

        // Coins are saved from prevCoin, not iCoin. OnLoadInvenData and OnLoadData both set
        // prevCoin from the saved coins so the two stay in step.
        MultiPlayMenuManager._instance.mProgress.data.iCoin = GameManager._Instantiate.prevCoin;

        for (int i = 0; i < GameManager._Instantiate.bBallSkins.Length; i++)
        {
            MultiPlayMenuManager._instance.mProgress.data.ballSkin[i] = GameManager._Instantiate.bBallSkins[i];
        }

        MultiPlayMenuManager._instance.mProgress.data.iBallSkinIdx = GameManager._Instantiate.iBallSkinIDX;
        MultiPlayMenuManager._instance.mProgress.data.iBestWave = GameManager._Instantiate.iBestWave;

        MultiPlayMenuManager._instance.mProgress.data.bWatChVideo = bSawVideo;

        MultiPlayMenuManager._instance.mProgress.data.bVolum = SoundManager._Instantiate.bVolum;

        MultiPlayMenuManager._instance.mProgress.data.Acvs_Kill_Mummy = GameManager._Instantiate.Acvs_Kill_Mummy;
        MultiPlayMenuManager._instance.mProgress.data.Acvs_Kill_RedHat = GameManager._Instantiate.Acvs_Kill_RedHat;
        MultiPlayMenuManager._instance.mProgress.data.Acvs_Kill_Skull = GameManager._Instantiate.Acvs_Kill_Skull;
        MultiPlayMenuManager._instance.mProgress.data.Acvs_Kill_YellowHat = GameManager._Instantiate.Acvs_Kill_YellowHat;

        MultiPlayMenuManager._instance.mProgress.data.iAddLastCoin = GameManager._Instantiate.iLastAddCoin;

        for (int i = 0; i < GameManager._Instantiate.bBallSkins.Length; i++)
        {
            MultiPlayMenuManager._instance.mProgress.data.ballSkin[i] = GameManager._Instantiate.bBallSkins[i];
        }

        // Only this call persists the record; every assignment above changes memory alone.
        MultiPlayMenuManager._instance.SaveProgress();
    }

    public void OnLoadData()
    {
        // With no game in progress, the board, wave and position are left as they are. The
        // inventory values were already loaded by OnLoadInvenData.
        if (MultiPlayMenuManager._instance.mProgress.data.isPlaying == false)
        {
            return;
        }

        // At this point isPlaying is true, so the assignment to bPlaying below always sets it to
        // true.
        for (int i = 0; i < GameManager._Instantiate.bBallSkins.Length; i++)
        {
            GameManager._Instantiate.bBallSkins[i] = MultiPlayMenuManager._instance.mProgress.data.ballSkin[i];
        }

        int x, y;
        for (x = 0; x < GameManager.MAX_WIDTH_CELL; x++)
        {
            for (y = 0; y < GameManager.MAX_HEIGHT_CELL; y++)
            {
                // Each block and its skin are read from the flat save arrays at
                // x * MAX_HEIGHT_CELL + y, so cell (2, 3) comes from slot 23.
                GameManager._Instantiate.iBlocks[x, y] = MultiPlayMenuManager._instance.mProgress.data.iBlocks[x * GameManager.MAX_HEIGHT_CELL + y];
                GameManager._Instantiate.iBlockSkins[x, y] = MultiPlayMenuManager._instance.mProgress.data.iBlockSkin[x * GameManager.MAX_HEIGHT_CELL + y];
            }
        }

        GameManager._Instantiate.bPlaying = MultiPlayMenuManager._instance.mProgress.data.isPlaying;
        GameManager._Instantiate.iGameWave = MultiPlayMenuManager._instance.mProgress.data.iGameWave;
        // The saved combined ball count goes into iAddBallCount, and below also into
        // prevBallCount, so a saved 7 restores as 7 in both.
        GameManager._Instantiate.iAddBallCount = MultiPlayMenuManager._instance.mProgress.data.iBallCount;
        // Only x is restored; the player keeps the y coordinate it already has in the scene.
        Vector2 playerPos = GameManager._Instantiate.g_Player.transform.localPosition;
        playerPos.x = MultiPlayMenuManager._instance.mProgress.data.fPlayerPos;
        GameManager._Instantiate.g_Player.transform.localPosition = playerPos;

        GameManager._Instantiate.iBestWave = MultiPlayMenuManager._instance.mProgress.data.iBestWave;
        GameManager._Instantiate.iBallSkinIDX = MultiPlayMenuManager._instance.mProgress.data.iBallSkinIdx;
        GameManager._Instantiate.iCoin = MultiPlayMenuManager._instance.mProgress.data.iCoin;
        GameManager._Instantiate.iBestWave = MultiPlayMenuManager._instance.mProgress.data.iBestWave;

        // The snapshot fields are set to the loaded values, so a save made right after loading
        // writes the same wave, position and coins back.
        GameManager._Instantiate.prevGameWave = MultiPlayMenuManager._instance.mProgress.data.iGameWave;
        GameManager._Instantiate.prevBallCount = MultiPlayMenuManager._instance.mProgress.data.iBallCount;
        GameManager._Instantiate.prevPosX = MultiPlayMenuManager._instance.mProgress.data.fPlayerPos;
        GameManager._Instantiate.prevCoin = MultiPlayMenuManager._instance.mProgress.data.iCoin;

        GameManager._Instantiate.iLastAddCoin = MultiPlayMenuManager._instance.mProgress.data.iAddLastCoin;
        bSawVideo = MultiPlayMenuManager._instance.mProgress.data.bWatChVideo;
                                
    }

    // Update is called once per frame
    void Update()
    {
        // The flag is cleared right after the sound is turned back on, so each closed reward video
        // triggers onSound once.
        if(MultiPlayMenuManager._instance.onRewardVideoClose == true)
        {
            SoundManager._Instantiate.onSound();
            MultiPlayMenuManager._instance.onRewardVideoClose = false;
        }

        // Touch Controll
        OnTouchEvent();
        // handguide
        OnHandGuide();

        // Escape is handled only on Android. Shop, achievement and leaderboard screens all close
        // through OnShopExit, Pause resumes, and Play pauses.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (mode == GameMode.Play)
                {
                    ButtonManager._Instantiate.OnPause();
                }
                else if (mode == GameMode.Ending)
                {
                    ButtonManager._Instantiate.OnExit();
                }
                else if (mode == GameMode.Shop)
                {
                    ButtonManager._Instantiate.OnShopExit();
                }
                else if (mode == GameMode.Acivement)
                {
                    ButtonManager._Instantiate.OnShopExit();
                }
                else if (mode == GameMode.LeaderBoard)
                {
                    ButtonManager._Instantiate.OnShopExit();
                }
                else if (mode == GameMode.Pause)
                {
                    ButtonManager._Instantiate.OnContinue();
                }
                else
                {
                    OnSaveData();
                    Application.Quit();
                }
            }
        }
    }

    // Hand Guide Texture
    // Hide and Show
    void OnHandGuide()
    {
        // The guide runs only during Play, and not while blocks are dropping.
        if (GameManager._Instantiate == null) { return; }
        if (mode != GameMode.Play){ return;}
        if (GameManager._Instantiate.bDownBlock == true) { return; }

        // 핸드모션안보이는 중일때 
        if (g_Hand.activeInHierarchy == false)
        {
            // Time counts while the guide is hidden, unless the player is aiming while a shot is
            // running. The guide then appears only when the player is not aiming, after more than
            // 3 seconds, so a press that starts aiming keeps it away.
            if (bShootReady == false || GameManager._Instantiate.bShoot == false){ fHandGuideTimer += Time.deltaTime; }

            if(bShootReady == false)
            {
                if (fHandGuideTimer > 3)
                {
                    NGUITools.SetActive(g_Hand, true);
                }
            }           
        }

        // 핸드모션 보이는 중일때
        if (g_Hand.activeInHierarchy == true)
        {
            // 슛 이펙트중일때는 핸드모션안보이게
            if (GameManager._Instantiate.bShoot == true)
            {
                fHandGuideTimer = 0;
                NGUITools.SetActive(g_Hand, false);
            }

            // 슛 대기중일때 핸드모션 안보이게
            if (bShootReady == true)
            {
                fHandGuideTimer = 0;
                NGUITools.SetActive(g_Hand, false);
            }
        }
    }

    /// <summary>
    /// Saves only when the app is being suspended during Play; resuming, or suspending from any
    /// other mode, saves nothing.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (mode != GameMode.Play) { return; }

        if (!pause)
        {
            return;
        }

        OnSaveData();
    }

    /// <summary>
    /// Unlike pausing, quitting saves in every mode.
    /// </summary>
    void OnApplicationQuit()
    {
        OnSaveData();
    }

    // 터치 이벤트
    void OnTouchEvent()
    {
        // 모바일 OR PC에서 터치 버튼을 누른 상태로 움직이면
        // 슛대 에이밍 및 볼슛
        // 플레이 상태 아니면 리턴
        // 슛을 한 상태(슛이펙트)가 종료가 아니면 리턴
        if (GameManager._Instantiate == null) { return; }
        // A press is ignored while a shot is running, outside Play, or while blocks drop;
        // bShootReady keeps its value through these early returns.
        if (GameManager._Instantiate.bShoot == true) { return; }
        if (mode != GameMode.Play) { return; }
        if(GameManager._Instantiate.bDownBlock == true) { return; }

        // 슛대 위치 셋팅할 변수들
        if (Input.GetMouseButtonDown(0))
        {
            touch_Began = calculateTargetPos(Input.mousePosition);
        }

        if (Input.GetMouseButton(0))
        {
            Vector2 touch_target = calculateTargetPos(Input.mousePosition);
            ShootVelo = touch_target - Vector2.zero;
            fTouchDist = Vector2.Distance(Vector2.zero, touch_target);

            // Aiming starts only once the finger is more than 100 UI units below where the press
            // began. For example, starting at y = 0, the drag must reach y = -101.
            if (touch_Began.y - 100 > touch_target.y)
            {
                if (bShootReady == false)
                {
                    GameManager._Instantiate.ShootLine(true);
                    // The horizontal offset is negated and the length is measured from the screen
                    // centre. A touch at (200, -300) gives ShootAiming(-200, about 360.6).
                    GameManager._Instantiate.ShootAiming(-touch_target.x, fTouchDist);
                    bShootReady = true;
                }
            }

            if (bShootReady == true)
            {
                GameManager._Instantiate.ShootAiming(-touch_target.x, fTouchDist);
            }
        }

        // 볼 발사 함수 호출
        // 슛대 에이밍 및 볼슛
        if (Input.GetMouseButtonUp(0))
        {
            // Releasing before the drag reached the 100-unit threshold fires nothing, so short
            // taps and drags cancel.
            if (bShootReady == true)
            {
                GameManager._Instantiate.OnShoot();
                NGUITools.SetActive(g_Began, false);
                NGUITools.SetActive(g_Drag, false);
                bShootReady = false;                
                GameManager._Instantiate.ShootLine(false);
            }
        }
    }

    // 게임모드를 변경시키는 함수
    public void ChangeGameMode(GameMode _mode)
    {        
        // Stores the mode and switches only which buttons accept input, plus a few visibility and
        // flag changes. Panels for the mode are shown by ChangeGameModeSetting, which must be
        // called next.
        mode = _mode;

        switch (mode)
        {
            case GameMode.Menu:
                {
                    NGUITools.SetActive(this.g_Title, true);
                    NGUITools.SetActive(this.g_PlayButton, true);
                    NGUITools.SetActive(this.g_ShopButton, true);
                    NGUITools.SetActive(this.g_AcivementButton, true);
                    NGUITools.SetActive(this.g_LeaderBoardButton, true);

                    Btn_Acivement.enabled = true;
                    Btn_Shop.enabled = true;
                    Btn_LeaderBoard.enabled = true;
                    Btn_Play.enabled = true;

                    Btn_Pause_Continue.enabled = false;
                    Btn_Pause_Reset.enabled = false;
                    Btn_Pause_Sound.enabled = false;
                    Btn_Pause_Exit.enabled = false;

                    Btn_Fail_Continue.enabled = false;
                    Btn_Fail_Reset.enabled = false;
                    Btn_Fail_Exit.enabled = false;
                    Btn_Fail_Sound.enabled = false;

                    break;
                }

            case GameMode.Shop:
                {
                    // The login button's sprite name follows MultiPlayMenuManager.Authenticated
                    // each time the shop is entered.
                    if(MultiPlayMenuManager._instance.Authenticated == true)
                    {
                        g_Login.GetComponent<UISprite>().spriteName = "log in";                        
                    }
                    else
                    {
                        g_Login.GetComponent<UISprite>().spriteName = "log out";
                    }

                    Btn_Acivement.enabled = false;
                    Btn_Shop.enabled = false;
                    Btn_LeaderBoard.enabled = false;
                    Btn_Play.enabled = false;

                    NGUITools.SetActive(this.g_Title, false);
                    NGUITools.SetActive(this.g_PlayButton, false);
                    NGUITools.SetActive(this.g_ShopButton, false);
                    NGUITools.SetActive(this.g_AcivementButton, false);
                    NGUITools.SetActive(this.g_LeaderBoardButton, false);
                    break;
                }

            case GameMode.LeaderBoard:
                {
                    Btn_Acivement.enabled = false;
                    Btn_Shop.enabled = false;
                    Btn_LeaderBoard.enabled = false;
                    Btn_Play.enabled = false;

                    NGUITools.SetActive(this.g_Title, false);
                    NGUITools.SetActive(this.g_PlayButton, false);
                    NGUITools.SetActive(this.g_ShopButton, false);
                    NGUITools.SetActive(this.g_AcivementButton, false);
                    NGUITools.SetActive(this.g_LeaderBoardButton, false);
                    break;
                }

            case GameMode.Acivement:
                {
                    Btn_Acivement.enabled = false;
                    Btn_Shop.enabled = false;
                    Btn_LeaderBoard.enabled = false;
                    Btn_Play.enabled = false;

                    NGUITools.SetActive(this.g_Title, false);
                    NGUITools.SetActive(this.g_PlayButton, false);
                    NGUITools.SetActive(this.g_ShopButton, false);
                    NGUITools.SetActive(this.g_AcivementButton, false);
                    NGUITools.SetActive(this.g_LeaderBoardButton, false);
                    break;
                }

            // Pause leaves the menu buttons alone and only swaps the pause button for the pause
            // panel's buttons.
            case CGame.GameMode.Pause:
                {
                    Btn_Pause.enabled = false;

                    Btn_Pause_Continue.enabled = true;
                    Btn_Pause_Reset.enabled = true;
                    Btn_Pause_Sound.enabled = true;
                    Btn_Pause_Exit.enabled = true;
                    break;
                }

            // Ending turns off both the pause button and the pause panel's buttons, so only the
            // fail panel's buttons accept input.
            case CGame.GameMode.Ending:
                {
                    Btn_Pause.enabled = false;

                    Btn_Pause_Continue.enabled = false;
                    Btn_Pause_Reset.enabled = false;
                    Btn_Pause_Sound.enabled = false;
                    Btn_Pause_Exit.enabled = false;

                    Btn_Fail_Continue.enabled = true;
                    Btn_Fail_Reset.enabled = true;
                    Btn_Fail_Exit.enabled = true;
                    Btn_Fail_Sound.enabled = true;

                    bShowBanner = false;

                    break;
                }
            case CGame.GameMode.Play:
                {
                    Btn_Pause.enabled = true;

                    Btn_Acivement.enabled = false;
                    Btn_Shop.enabled = false;
                    Btn_LeaderBoard.enabled = false;
                    Btn_Play.enabled = false;

                    bShowBanner = false;

                    break;
                }
        }
    }

    /// <summary>
    /// Reads the mode that ChangeGameMode stored and activates that mode's panels. Shop,
    /// leaderboard and achievement panels also start an animation clip by name, so those clips must
    /// exist on each panel's Animation component.
    /// </summary>
    public void ChangeGameModeSetting()
    {
        switch (mode)
        {
            case CGame.GameMode.Menu:
                {
                    NGUITools.SetActive(this.g_Title, true);
                    NGUITools.SetActive(this.g_PlayButton, true);
                    NGUITools.SetActive(this.g_ShopButton, true);
                    NGUITools.SetActive(this.g_AcivementButton, true);
                    NGUITools.SetActive(this.g_LeaderBoardButton, true);

                    NGUITools.SetActive(this.g_Play, false);
                    NGUITools.SetActive(this.g_Menu, true);
                    NGUITools.SetActive(this.g_Shop, false);
                    NGUITools.SetActive(this.g_Achivement, false);
                    NGUITools.SetActive(this.g_LeaderBoard, false);

                    break;

                }
            case CGame.GameMode.Shop:
                {
                    NGUITools.SetActive(this.g_Shop, true);
                    this.g_Shop.GetComponent<Animation>().Play("Open");
                    break;
                }
            case GameMode.LeaderBoard:
                {
                    NGUITools.SetActive(this.g_LeaderBoard, true);
                    this.g_LeaderBoard.GetComponent<Animation>().Play("play");
                    break;
                }
            case GameMode.Acivement:
                {
                    NGUITools.SetActive(this.g_Achivement, true);
                    this.g_Achivement.GetComponent<Animation>().Play("play");
                    break;
                }
            case CGame.GameMode.Pause:
                {
                    NGUITools.SetActive(this.g_Pause, true);
                    break;
                }
            case CGame.GameMode.Ending:
                {
                    NGUITools.SetActive(this.g_Fail, true);
                    // Once bSawVideo is true, the fail screen hides the continue-by-video button
                    // and shows the overlay instead. Start clears the flag, and OnLoadData
                    // restores it from the save.
                    if(bSawVideo == true)
                    {
                        NGUITools.SetActive(this.g_f_WatchVideoAlpha, true);
                        NGUITools.SetActive(Btn_Fail_Continue.gameObject, false);
                    }
                    else
                    {
                        NGUITools.SetActive(this.g_f_WatchVideoAlpha, false);
                        NGUITools.SetActive(Btn_Fail_Continue.gameObject, true);
                    }                  
                    break;
                }
            case CGame.GameMode.Play:
                {
                    NGUITools.SetActive(this.g_Fail, false);

                    NGUITools.SetActive(g_Began, false);
                    NGUITools.SetActive(g_Drag, false);

                    NGUITools.SetActive(g_Pause, false);
                    NGUITools.SetActive(g_Play, true);
                    NGUITools.SetActive(g_Menu, false);
                                        
                    // The banner is hidden on entering Play except on the 1440 by 2880 screen.
                    if(bBigScreen == false)
                        MultiPlayMenuManager._instance.HideBanner();
                    break;
                }
        }
    }

    // UI좌표계로 변경
    public Vector2 calculateTargetPos(Vector2 mousePos)
    {
        Vector2 tempPos = Vector2.zero;

        tempPos.x = Mathf.Lerp((-mUIWidth * 0.5f), (mUIWidth * 0.5f), mousePos.x / mScreenWidth);
        tempPos.y = Mathf.Lerp((-mUIHeight * 0.5f), (mUIHeight * 0.5f), mousePos.y / mScreenHeight);        

        return tempPos;
    }
}

/// <summary>
/// Wraps one save record together with play-time tracking. Conversion in both directions goes
/// through Etc's encryption with the same key, and the result is stored in PlayerPrefs.
/// </summary>
public class CSaveGame
{
    /// <summary>
    /// Marked Serializable so JsonUtility writes and reads its public fields. Array lengths fix how
    /// much the game can store: 20 ball skins and 70 board cells.
    /// </summary>
    [Serializable]
    public class SaveData
    {
        public bool[] ballSkin = new bool[20];

        public int[] iBlocks = new int[70];
        public int[] iBlockSkin = new int[70];

        public int iCoin;
        public int iBallSkinIdx;
        public int iBestWave;

        public bool isPlaying;
        public int iGameWave;
        public int iBallCount;
        public float fPlayerPos;

        public bool bWatChVideo;
        /// <summary>
        /// A new record starts with sound on and with only ball skin 0 unlocked, which the
        /// constructor sets.
        /// </summary>
        public bool bVolum = true;

        public bool bAcvs_Kill_RedHat;
        public bool bAcvs_Kill_YellowHat;
        public bool bAcvs_Kill_Skull;
        public bool bAcvs_Kill_Mummy;

        public int Acvs_Kill_RedHat;
        public int Acvs_Kill_YellowHat;
        public int Acvs_Kill_Skull;
        public int Acvs_Kill_Mummy;

        /// <summary>
        /// Total play time in milliseconds. SaveToDisk writes it, and FromString turns it back into
        /// mPlayingTime.
        /// </summary>
        public double TotalMilliseconds;
        public int iAddLastCoin;

        ///
        /// Google Play services
        /// 
        public string playerID = "playerID";

        // Achievements 
        public bool[] mUnlockedAchievement = new bool[8];

        public bool Acvs_stage_ten;
        public bool Acvs_stage_fifty;
        public bool Acvs_stage_hundred;
        public bool Acvs_stage_thousand;

        public SaveData() // 생성자
        {
            ballSkin[0] = true;
            for(int i = 1; i < ballSkin.Length; i++)
            {
                ballSkin[i] = false;
            }
            TotalMilliseconds = 0;
        }
    }

    public SaveData data = new SaveData();
    /// <summary>
    /// Set only by SaveToDisk, so it stays null until the first save.
    /// </summary>
    public string json;
    /// <summary>
    /// mPlayingTime holds time from earlier sessions; mLoadedTime marks when this instance was
    /// created or loaded.
    /// </summary>
    TimeSpan mPlayingTime;
    DateTime mLoadedTime;

    // 생성자
    public CSaveGame()
    {
        mLoadedTime = DateTime.Now;
    }

    /// <summary>
    /// Bytes are decoded with the platform's default encoding, so they must come from ToBytes on a
    /// platform with the same encoding.
    /// </summary>
    public static CSaveGame FromBytes(byte[] b)
    {
        return CSaveGame.FromString(System.Text.Encoding.Default.GetString(b));
    }

    public byte[] ToBytes()
    {
        return System.Text.Encoding.Default.GetBytes(ToString());
    }

    /// <summary>
    /// Returns the string stored by the last SaveToDisk. Encoding.GetBytes throws on null, so
    /// SaveToDisk must run before this is called.
    /// </summary>
    public byte[] ToBytesFromDiskString()
    {
        return System.Text.Encoding.Default.GetBytes(json);
    }

    /// <summary>
    /// Returns encrypted JSON rather than readable text; ToBytes and SaveToDisk both rely on this.
    /// </summary>
    public override string ToString()
    {
        return Etc.EncryptText(JsonUtility.ToJson(data), key);
    }

    // 게임 플레이 시간
    public TimeSpan TotalPlayingTime
    {
        // Adds earlier sessions to the time since loading. For example, a saved 60,000 ms loaded
        // 30 seconds ago gives 90 seconds.
        get
        {
            TimeSpan playingTime = DateTime.Now.Subtract(mLoadedTime);
            return mPlayingTime.Add(playingTime);
        }
    }

    /// <summary>
    /// The same key encrypts in ToString and decrypts in FromString, so saves written with one key
    /// cannot be read with another.
    /// </summary>
    static string key = "YOUR_SAVE_ENCRYPTION_KEY";
    public static string PlayerPrefsKey = "gamestate";

    // 세이브 데이터를 로드한다
    public static CSaveGame LoadFromDisk()
    {
        var json = PlayerPrefs.GetString(PlayerPrefsKey, string.Empty);
        if (string.IsNullOrEmpty(json))
        {
            return new CSaveGame();
        }

        try
        {
            return FromString(json);
        }
        catch (Exception)
        {
            return new CSaveGame();
        }
    }

    /// <summary>
    /// Decrypts and parses the string. A stored time of zero or less becomes a zero TimeSpan, and
    /// mLoadedTime is reset so time counting starts from this load.
    /// </summary>
    public static CSaveGame FromString(string s)
    {
        CSaveGame loaded = new CSaveGame();
        loaded.data = JsonUtility.FromJson<SaveData>(Etc.DecryptText(s, key));

        if (loaded.data.TotalMilliseconds > 0)
        {
            loaded.mPlayingTime = TimeSpan.FromMilliseconds(loaded.data.TotalMilliseconds);
        }
        else
        {
            loaded.mPlayingTime = new TimeSpan(0);
        }

        loaded.mLoadedTime = DateTime.Now;
        return loaded;
    }

    // 게임 데이터를 저장한다
    public void SaveToDisk()
    {
        // Play time is stored before encrypting so it goes into the payload. mLoadedTime is not
        // reset, so repeated saves each store earlier sessions plus time since load, and none of
        // the time is counted twice.
        data.TotalMilliseconds = TotalPlayingTime.TotalMilliseconds;
        json = ToString();
        PlayerPrefs.SetString(PlayerPrefsKey, json);
    }
}
