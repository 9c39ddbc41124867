/*
 * Runs a ball-shooting game on a 7-by-10 grid. Rows of zombies, extra-ball pickups, coins and
 * bombs spawn in row 1, slide down one cell after each volley, and the run fails when a zombie
 * reaches row 9. Awake caches prefabs and scene objects, and Start builds the aim markers and a
 * pool of 1000 balls. A volley flows from OnShoot through FixedUpdate, which launches one ball
 * every 0.15 s, to RemoveBall; when the last ball is counted back, addBlock spawns a row and sets
 * bDownBlock. FixedUpdate then scrolls the blocks and calls DownBlock to shift the array. g_Blocks
 * holds the live objects and iBlocks a saved code per cell, written by SaveBlockLine and restored
 * by OnLoadGame, while Update runs the coin count-up animations and consumes rewarded-video
 * results.
 */
using System.Collections;
using UnityEngine;

public class GameManager : MonoBehaviour {
    /// <summary>
    /// Set to the most recently awakened instance in Awake; the rest of the game reaches the
    /// manager through this static.
    /// </summary>
    public static GameManager _Instantiate = null;

    /// <summary>
    /// Grid width in columns. Every per-cell array is sized from this and MAX_HEIGHT_CELL, and a
    /// cell [x, y] sits at local position (-300 + 100x, 552 - 100y). Rows 1, 2, 7, 8 and 9 are also
    /// written out literally in the spawn, warning and fail logic.
    /// </summary>
    public static int MAX_WIDTH_CELL  = 7;
    public static int MAX_HEIGHT_CELL = 10;

    private Vector2 nor = new Vector2();
    public GameObject g_BallParent = null;
    public GameObject g_BlocksParent = null;
    public GameObject g_LineParent = null;

    public GameObject g_Line     = null;
    public GameObject g_Ball     = null;
    public GameObject g_Player   = null;
    public GameObject g_AddBall  = null;
    public GameObject g_Block    = null;
    public GameObject g_Bomb     = null;
    public GameObject g_Coin     = null;

    public GameObject g_Fast     = null;

    public GameObject[] g_Lines  = null;
    /// <summary>
    /// Live grid objects indexed [column, row]; row 1 is where addBlock spawns and row 9 is the
    /// fail row. A null entry means an empty cell.
    /// </summary>
    public GameObject[,] g_Blocks = null;

    public GameObject g_NextBall  = null;

    public UILabel Label_Wave = null;
    public UILabel Label_BallCount = null;
    public UILabel Label_BestWave  = null;
    public UILabel Label_Coin      = null;

    public UISprite U_HeadSkin     = null;

    /// <summary>
    /// Balls earned but not yet usable; SetBalls folds this into iBallCount and zeroes it, so the
    /// visible total is iBallCount + iAddBallCount between volleys.
    /// </summary>
    public int iAddBallCount    = 0;
    public int iCoin = 0;
    public int iBallCount = 0;
    public int iGameWave = 1;
    public int iBestWave = 0;
    /// <summary>
    /// Pool index of the next ball FixedUpdate will launch; launching stops once it reaches
    /// iBallCount.
    /// </summary>
    private int iShootCount = 0;
    /// <summary>
    /// Balls still out in the current volley: SetBalls sets it to iBallCount and RemoveBall
    /// decrements it, and the volley ends when it drops to zero or below.
    /// </summary>
    private int iRemoveCount = 0;
    public int iBlockCount = 0;

    /// <summary>
    /// Selected ball skin. init also derives the starting wave from it, so changing its range
    /// changes where a new game begins.
    /// </summary>
    public int iBallSkinIDX = 3;

    public bool bShoot = false;
    public Vector2 shootVelocity = new Vector2();
    /// <summary>
    /// Pool of ball GameObjects; each ball's setIdx value equals its position in this list, and
    /// entries are only appended, never removed.
    /// </summary>
    public ArrayList balls = null;

    /// <summary>
    /// Time since the last launch; a new ball leaves once it reaches 0.15 s.
    /// </summary>
    private float fShootTimer = 0.0f;
    /// <summary>
    /// Distance the blocks have scrolled in the current descent; one full cell is 100 units.
    /// </summary>
    private float fScrollShift = 0.0f;

    /// <summary>
    /// Set once a volley has lasted over 2 s, after FastButton is shown, so it is shown only once;
    /// cleared when the descent ends.
    /// </summary>
    private bool bShootLong = false;
    private float fShootLongTime = 0.0f;

    /// <summary>
    /// True while blocks are sliding down. OnShoot, ShootAiming and RemoveBall ignore input while
    /// it is set.
    /// </summary>
    public bool bDownBlock = false;

    public float fBallRadius = 0.0f;

    /// <summary>
    /// False on a fresh game and set by DownBlock once the shown wave passes 1; OnLoadGame restores
    /// a saved board only when it is true.
    /// </summary>
    public bool bPlaying = false;

    /// <summary>
    /// Saved code per cell: a value above 0 is a zombie's HP, -1 an extra-ball pickup, -2 a bomb,
    /// and 0 anything else or empty. GetSaveBlock produces these codes and OnLoadGame reads them.
    /// </summary>
    public int[,] iBlocks = null;
    /// <summary>
    /// Zombie skin index per cell, applied through setZombieSkin when OnLoadGame rebuilds zombies.
    /// </summary>
    public int[,] iBlockSkins = null;

    #region Fade_BallCoiling
    /// <summary>
    /// Set by RemoveBall when balls keep flying without hitting zombies; FixedUpdate then fades the
    /// ball panel and ends the volley when alpha reaches zero.
    /// </summary>
    public bool bFadeBall = false;
    /// <summary>
    /// Balls in flight that are counted as having hit a block, adjusted by OnCollisionBallCounting
    /// and RemoveBall; reset in SetBalls.
    /// </summary>
    public int iCollisionBlockCount = 0;
    /// <summary>
    /// Number of RemoveBall calls that found no colliding balls left; the fade starts when it
    /// reaches 3.
    /// </summary>
    public int iMoreCollisionCount = 0;
    #endregion

    #region Kill_Animation
    /// <summary>
    /// Zombies killed in the current volley, reset by SetBalls; DeathBlockSound turns 2 or more
    /// into a kill banner and bonus coins.
    /// </summary>
    public int iDeathBlockCount = 0;
    public Animation ani_Kill = null;
    public UILabel UL_Kill = null;
    public UILabel UL_KillScore = null;
    #endregion

    #region Fail_Animation
    /// <summary>
    /// Set at the end of Fail; it drives the fail-screen coin count-up in Update and stops
    /// DownBlock from recording a best wave.
    /// </summary>
    public bool bFail = false;
    private float fFailTime = 0.0f;
    public int iFailPrevCoin = 0;
    /// <summary>
    /// Value shown on the fail screen as it counts up from the pre-bonus total toward iCoin.
    /// </summary>
    public int iFailCoin = 0;
    public UILabel UL_FailBest = null;
    public UILabel UL_FailCoin = null;
    public UILabel UL_FailNowWave = null;
    public GameObject g_Fail_MyCoin = null;
    public GameObject g_Fail_MyCoinText = null;
    public GameObject g_Fail_AddCoin = null;

    public ParticleSystem[] P_smoke = null;
    public GameObject g_KillScore = null;
    public GameObject g_Danger = null;
    #endregion

    #region COIN_ANIMATION
    /// <summary>
    /// While set, Update steps the shown coin count from iAddCoinPrevCount toward iCoin, one tick
    /// per 0.1 s.
    /// </summary>
    public bool bAddCoin = false;
    public float fAddCoinAniTime = 0;
    public int iAddCoinPrevCount = 0;
    public int iFailAddCoinCount=0;
    public GameObject g_AddCoin = null;
    #endregion

    #region Pause
    public UILabel UL_Pause_Best = null;
    public UILabel UL_Pause_Wave = null;
    #endregion

    #region Shop
    public GameObject g_Shop_CoinLabel = null;
    public GameObject g_Shop_Coin      = null;
    /// <summary>
    /// Value shown in the shop as it counts up toward iCoin after a rewarded video.
    /// </summary>
    public int iShopCoin = 0;

    public bool bShopWatchVideo = false;
    public float fShopWatchTime = 0.0f;
    #endregion

    public bool[] bBallSkins = null;
    public string[] st_BallSkins = null;

    #region AddCoin Option

    /// <summary>
    /// Grows by 1 for each completed wave and is paid out as bonus coins in Fail; init and
    /// WatchVideoContinue reset it to 0.
    /// </summary>
    public int iLastAddCoin                 = 0;
    #endregion

    #region ACHIEVMENTS_COUNTING

    /// <summary>
    /// Per-zombie-type kill totals; AchievementsMonsterCheck unlocks an achievement when one
    /// reaches 100.
    /// </summary>
    public int Acvs_Kill_RedHat = 0;
    public int Acvs_Kill_YellowHat = 0;
    public int Acvs_Kill_Mummy = 0;
    public int Acvs_Kill_Skull = 0;

    #endregion

    public bool bNewRecord = false;

    /// <summary>
    /// Snapshot of ball counts, player x, wave and coins, refreshed after every row shift.
    /// </summary>
    public int prevBallCount = 0;
    public int prevAddBallCount = 0;
    public float prevPosX = 0.0f;
    public int prevGameWave = 0;
    public int prevCoin = 0;

    /// <summary>
    /// Step sizes for the three coin count-ups, each one tenth of the gain. A gap of 10 or less
    /// steps by 1 per tick instead.
    /// </summary>
    public float fFailCoinGap = 0.0f;
    public float fShopCoinGap = 0.0f;
    public float fCoinGap = 0.0f;

    /// <summary>
    /// Caches prefabs from Resources and scene objects by name. Each Find whose result is
    /// dereferenced must find its object, or Awake throws a NullReferenceException.
    /// </summary>
    private void Awake() {
        _Instantiate = this;
        Application.targetFrameRate = 60;

        g_Ball       = Resources.Load("Prefeb/Ball") as GameObject;
        g_Block      = Resources.Load("Prefeb/Zombie") as GameObject;
        g_AddBall    = Resources.Load("Prefeb/AddBall") as GameObject;
        g_Line       = Resources.Load("Prefeb/Line") as GameObject;
        g_Bomb       = Resources.Load("Prefeb/Bomb") as GameObject;
        g_Coin       = Resources.Load("Prefeb/Coin") as GameObject;
        g_Fail_AddCoin = GameObject.Find("FA_Coin");
        g_AddCoin      = GameObject.Find("Coin_Play");
        g_NextBall   = GameObject.Find("NextBall");
        g_Player     = GameObject.Find("Player");
        g_BallParent = GameObject.Find("Balls");
        g_BlocksParent = GameObject.Find("Blocks");
        g_LineParent = GameObject.Find("Lines");
        Label_Wave   = GameObject.Find("Wave").GetComponent<UILabel>();
        Label_BallCount = GameObject.Find("BallCount").GetComponent<UILabel>();
        Label_BestWave = GameObject.Find("BestText").GetComponent<UILabel>();
        Label_Coin     = GameObject.Find("CoinText").GetComponent<UILabel>();

        // All per-cell arrays are sized from the grid constants, so g_Blocks, iBlocks and
        // iBlockSkins share the same indices.
        g_Blocks = new GameObject[MAX_WIDTH_CELL, MAX_HEIGHT_CELL];

        g_Fast = GameObject.Find("FastButton");

        iBlocks = new int[MAX_WIDTH_CELL, MAX_HEIGHT_CELL];
        iBlockSkins = new int[MAX_WIDTH_CELL, MAX_HEIGHT_CELL];
        balls = new ArrayList();

        // Twenty skin-ownership flags; only entry 0 is granted here.
        bBallSkins = new bool[20];

        U_HeadSkin = GameObject.Find("HeadSkin").GetComponent<UISprite>();

        ani_Kill  = GameObject.Find("KillScore").GetComponent<Animation>();
        UL_Kill = GameObject.Find("KillFont").GetComponent<UILabel>();
        UL_KillScore = GameObject.Find("KillCount").GetComponent<UILabel>();

        UL_FailBest = GameObject.Find("Label_Best").GetComponent<UILabel>();
        UL_FailCoin = GameObject.Find("Label_Coin").GetComponent<UILabel>();
        UL_FailNowWave = GameObject.Find("NowWave_Label").GetComponent<UILabel>();
        
        // One smoke effect per column, so DownBlock can play P_smoke[i] for column i.
        P_smoke = new ParticleSystem[MAX_WIDTH_CELL];
        P_smoke[0] = GameObject.Find("Smoke1").GetComponent<ParticleSystem>();
        P_smoke[1] = GameObject.Find("Smoke2").GetComponent<ParticleSystem>();
        P_smoke[2] = GameObject.Find("Smoke3").GetComponent<ParticleSystem>();
        P_smoke[3] = GameObject.Find("Smoke4").GetComponent<ParticleSystem>();
        P_smoke[4] = GameObject.Find("Smoke5").GetComponent<ParticleSystem>();
        P_smoke[5] = GameObject.Find("Smoke6").GetComponent<ParticleSystem>();
        P_smoke[6] = GameObject.Find("Smoke7").GetComponent<ParticleSystem>();

        g_KillScore = GameObject.Find("Kill");
        g_Danger    = GameObject.Find("Warnnings");

        g_Fail_MyCoin = GameObject.Find("F_Coin");
        g_Fail_MyCoinText = GameObject.Find("F_CoinText");

        UL_Pause_Wave = GameObject.Find("PNow_Text").GetComponent<UILabel>();
        UL_Pause_Best = GameObject.Find("PBest_Text").GetComponent<UILabel>();

        g_Shop_CoinLabel = GameObject.Find("ShopCoin");
        g_Shop_Coin = GameObject.Find("CoinSprite");

        st_BallSkins = new string[20];
        bBallSkins[0] = true;
        bPlaying = false;
        // Sprite names use a 1-based suffix, so skin index i maps to "bullet" + (i + 1).
        for (int i = 0; i < st_BallSkins.Length; ++i) {
            int k = i + 1;
            st_BallSkins[i] = "bullet" + k;
        }

        // FastButton stays hidden until a volley runs longer than 2 s.
        NGUITools.SetActive(g_Fast, false);
        refresh_ShopCoin();
        
    }

    /// <summary>
    /// Each kill counter at 100 or more unlocks its achievement once and grants 100 coins through
    /// getCoin. The saved flag is set only when UnlockAchievement returns true, so an unlock that
    /// fails is retried on the next call.
    /// </summary>
    public void AchievementsMonsterCheck() {
        // 몬스터 100마리 잡기 .. 
        if (MultiPlayMenuManager._instance.mProgress.data.bAcvs_Kill_Mummy == false && Acvs_Kill_Mummy>=100 ) {
            if (MultiPlayMenuManager._instance.UnlockAchievement(Ids.achievement_mummy_zombie_100_kill)) {

                MultiPlayMenuManager._instance.mProgress.data.bAcvs_Kill_Mummy = true;
                getCoin(100);
            }
        }

        if (MultiPlayMenuManager._instance.mProgress.data.bAcvs_Kill_RedHat == false && Acvs_Kill_RedHat >= 100) {
            if (MultiPlayMenuManager._instance.UnlockAchievement(Ids.achievement_redcap_zombie_100_kill)) {
                MultiPlayMenuManager._instance.mProgress.data.bAcvs_Kill_RedHat = true;
                getCoin(100);
            }
        }

        if (MultiPlayMenuManager._instance.mProgress.data.bAcvs_Kill_Skull == false && Acvs_Kill_Skull >= 100) {
            if (MultiPlayMenuManager._instance.UnlockAchievement(Ids.achievement_skeleton_zombie_100_kill)) {
                MultiPlayMenuManager._instance.mProgress.data.bAcvs_Kill_Skull = true;
                getCoin(100);
            }
        }

        if (MultiPlayMenuManager._instance.mProgress.data.bAcvs_Kill_YellowHat == false && Acvs_Kill_YellowHat >= 100) {
            if (MultiPlayMenuManager._instance.UnlockAchievement(Ids.achievement_yellowcap_zombie_100_kill)) {
                MultiPlayMenuManager._instance.mProgress.data.bAcvs_Kill_YellowHat = true;
                getCoin(100);
            }
        }
    }

    /// <summary>
    /// iGameWave runs one ahead of the shown wave, so iGameWave &gt; 10 means the player sees wave
    /// 10 or higher. Each milestone, like the kill achievements, grants 100 coins once and sets its
    /// flag only after a successful unlock.
    /// </summary>
    public void AchievementsStageCheck() {
        // 스테이지 10만들기 ..
        if (MultiPlayMenuManager._instance.mProgress.data.Acvs_stage_ten == false && iGameWave>10) {
            if (MultiPlayMenuManager._instance.UnlockAchievement(Ids.achievement_10_stage_clear)) {
                getCoin(100);
                MultiPlayMenuManager._instance.mProgress.data.Acvs_stage_ten = true;
            }
        }
        if (MultiPlayMenuManager._instance.mProgress.data.Acvs_stage_fifty == false && iGameWave > 50) {
            if (MultiPlayMenuManager._instance.UnlockAchievement(Ids.achievement_50_stage_clear)) {
                MultiPlayMenuManager._instance.mProgress.data.Acvs_stage_fifty = true;
                getCoin(100);
            }
        }
        if (MultiPlayMenuManager._instance.mProgress.data.Acvs_stage_hundred == false && iGameWave > 100) {
            if (MultiPlayMenuManager._instance.UnlockAchievement(Ids.achievement_100_stage_clear)) {
                getCoin(100);
                MultiPlayMenuManager._instance.mProgress.data.Acvs_stage_hundred = true;
            }
        }
        if (MultiPlayMenuManager._instance.mProgress.data.Acvs_stage_thousand == false && iGameWave > 1000) {
            if (MultiPlayMenuManager._instance.UnlockAchievement(Ids.achievement_1000_stage_clear)) {
                getCoin(100);
                MultiPlayMenuManager._instance.mProgress.data.Acvs_stage_thousand = true;
            }
        }
    }


    /// <summary>
    /// Shows iGameWave - 1, the same shown-wave convention as the in-game label.
    /// </summary>
    public void OnPauseWaveTextUpdate() {
        int iWave = iGameWave-1;
        UL_Pause_Best.text = "" +iBestWave;
        UL_Pause_Wave.text = "" + iWave;
    }

    /// <summary>
    /// Starts the coin count-up from the old total, stepping a tenth of the gain, unless one is
    /// already running.
    /// </summary>
    public void getCoin(int addCoin) {
        iAddCoinPrevCount = iCoin;
        iCoin += addCoin;
        if(bAddCoin==false) {
            bAddCoin = true;
            // fCoinGap is fixed only when an animation starts. If one is already running,
            // iAddCoinPrevCount restarts from the old total but keeps the earlier step size.
            // Example: iCoin 50, getCoin(200) gives a start of 50, a total of 250 and a gap of 20,
            // so each tick adds 20; getCoin(100) gives a gap of 10, which is not above 10, so each
            // tick adds 1.
            fCoinGap = iCoin - iAddCoinPrevCount;
            fCoinGap *= 0.1f;
        }
    }

    /// <summary>
    /// Resumes a saved run when bPlaying is set, otherwise starts fresh with init. The board is
    /// rebuilt from the iBlocks codes, and iGameWave and ball counts are taken as already restored.
    /// </summary>
    public void OnLoadGame() {
        prevCoin = iCoin;
        Label_Coin.text = "" + iCoin;
        Label_BestWave.text = "" + iBestWave;
        setSkin();
        if (bPlaying == false) {
            init();
        } else {
            // Row 9 is handled first. A saved zombie there means the run had already failed, so a
            // new game starts; a pickup in row 9 is collected, with -1 adding a ball, and a bomb
            // there is cleared.
            for(int i=0; i<MAX_WIDTH_CELL; ++i) {
                if (iBlocks[i, 9] > 0) {
                    init();
                    return;
                } else if(iBlocks[i,9]==-1) {
                    // 추가볼
                    iAddBallCount++;
                    iBlocks[i, 9] = 0;
                } else if(iBlocks[i,9]==-2) {
                    iBlocks[i, 9] = 0;
                }
            }
            for (int x = 0; x < MAX_WIDTH_CELL; ++x) {
                for (int y = 0; y < MAX_HEIGHT_CELL; ++y) {
                    if (iBlocks[x, y] > 0) {
                        // Same cell-to-position rule as the rest of the grid, e.g. cell (3, 2) is
                        // placed at (0, 352).
                        Vector2 v = new Vector2(-300 + 100 * x, 552 - 100 * y);
                        g_Blocks[x, y] = Instantiate(g_Block, Vector2.zero, Quaternion.identity, g_BlocksParent.transform);
                        g_Blocks[x, y].transform.localPosition = v;
                        // SetHp gets the saved HP as is; the true flag differs from the false used
                        // when addBlock spawns fresh zombies.
                        g_Blocks[x, y].GetComponent<Block>().SetHp(iBlocks[x, y], true);
                        g_Blocks[x, y].GetComponent<Block>().setIdx(x, y);
                        g_Blocks[x, y].GetComponent<Block>().setZombieSkin(iBlockSkins[x, y]);
                    } else if (iBlocks[x, y]==-1) {
                        // addball
                        Vector2 v = new Vector2(-300 + 100 * x, 552f - 100 * y);
                        g_Blocks[x, y] = Instantiate(g_AddBall, Vector2.zero, Quaternion.identity, g_BlocksParent.transform);
                        g_Blocks[x, y].transform.localPosition = v;
                    } else if (iBlocks[x, y]==-2) {
                        Vector2 v = new Vector2(-300 + 100 * x, 552f - 100 * y);
                        g_Blocks[x, y] = Instantiate(g_Bomb, Vector2.zero, Quaternion.identity, g_BlocksParent.transform);
                        g_Blocks[x, y].transform.localPosition = v;
                        g_Blocks[x, y].GetComponent<Bomb>().SetIDX(x, y);
                    }
                }
            }

            // SetBalls moves iAddBallCount into iBallCount and zeroes it, so count ends up equal
            // to iBallCount.
            iShootCount = 0;
            iRemoveCount = 0;
            SetBalls();
            int count = iBallCount + iAddBallCount;
            Label_BallCount.text = "" + count;

            bShoot = false;
            int k = iGameWave - 1;
            Label_Wave.text = "" + k;
        }
        
    }

    /// <summary>
    /// Returns -1 for any cell hasBlock rejects, including out-of-range cells and cells that hold a
    /// pickup, coin or bomb.
    /// </summary>
    public int BlockSkinIdx(int _x, int _y) {
        if (hasBlock(_x, _y)) {
            return g_Blocks[_x, _y].GetComponent<Block>().iBlockSkinIdx;
           
        }
        return -1;
    }

    /// <summary>
    /// Builds 58 aim markers, each offset from the last by the player's current shot direction plus
    /// 50 units upward, then fills the ball pool with 1000 hidden balls. ShootAiming later moves
    /// the markers.
    /// </summary>
    void Start () {
        Vector2 v = g_LineParent.transform.localPosition;
        Vector2 sv = g_Player.GetComponent<Player>().ShootVelo();
        v.x += sv.x;

        v.y += 50.0f;
        g_Lines = new GameObject[58];
        GameObject g = null;
        for (int i = 0; i < g_Lines.Length; ++i) {
            v.y += 50.0f + sv.y;
            v.x += sv.x;
            g = Instantiate(g_Line, v, Quaternion.identity, g_LineParent.transform);
            g.transform.localPosition = v;
            g_Lines[i] = g;
        }
        NGUITools.SetActive(g_NextBall, false);
        NGUITools.SetActive(g_LineParent, false);
        NGUITools.SetActive(g_Danger, false);
        NGUITools.SetActive(g_KillScore, false);
        // Each pooled ball's index is set to its list position, which RemoveBall and SetBalls rely
        // on.
        for (int i=0; i<1000;++i) {
            balls.Add(Instantiate(g_Ball, Vector3.zero, Quaternion.identity, g_BallParent.transform));
            g = balls[i] as GameObject;
            g.GetComponent<Ball>().setIdx(i);
            g.GetComponent<Ball>().setSkinIdx(iBallSkinIDX);
        }

        // Keeps the screen awake during play.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    public void OnDeathBlockCounting() {
        iDeathBlockCount++;
    }

    public void OnCollisionBallCounting() {
        iCollisionBlockCount++;
    }

    /// <summary>
    /// Cancels a fade in progress and restores full ball opacity, clearing the stall counter so
    /// detection starts over.
    /// </summary>
    public void OffFadeBall() {
        bFadeBall = false;
        g_BallParent.GetComponent<UIPanel>().alpha = 1.0f;
        iMoreCollisionCount = 0;
    }

    /// <summary>
    /// Destroys every grid object and ends every pooled ball; iBlocks is left alone, so callers
    /// save afterwards.
    /// </summary>
    public void ClearBlocks() {

        
        for (int x = 0; x < MAX_WIDTH_CELL; ++x) {
            for (int y = 0; y < MAX_HEIGHT_CELL; ++y) {
                if (g_Blocks[x, y] != null) {
                    Destroy(g_Blocks[x, y]);
                    g_Blocks[x, y] = null;
                }
            }
        }

        for (int i = 0; i < balls.Count; ++i) {
            
            if (balls[i] != null) {
                GameObject g = balls[i] as GameObject;
                g.GetComponent<Ball>().onEndBall();
            }
        }
                   
        
        
    }

    /// <summary>
    /// Skin index is 0-based and the sprite name 1-based, so index 3 shows "skin4".
    /// </summary>
    private void setSkin() {
        int _Sk = iBallSkinIDX + 1;
        U_HeadSkin.spriteName = "skin" + _Sk;
    }

    /// <summary>
    /// Starts a new game: clears the board and balls, resets animations and flags, starts at a wave
    /// chosen from the skin, spawns the first row and saves.
    /// </summary>
    public void init() {

        iLastAddCoin = 0;

        prevCoin = iCoin;
        ClearBlocks();
        bFail = false;
        bAddCoin = false;
        fAddCoinAniTime = 0.0f;
        Label_Coin.gameObject.transform.localScale = new Vector2(1.0f,1.0f);
        g_AddCoin.transform.localScale = Label_Coin.gameObject.transform.localScale;
        CGame._Instantiate.bSawVideo = false;
        setSkin();
        Label_Coin.text = "" + iCoin;
        Label_BestWave.text = "" + iBestWave;

        // Skin 0 starts at wave 1, and skin k starts at wave (k + 1) * 10, e.g. skin 2 at wave 30.
        // A result of 210 or more, which needs skin index 20 or higher, falls back to wave 1.
        int startWave = iBallSkinIDX + 1; 
        if (startWave <= 1) {
            startWave = 1;
        } else {
            startWave *= 10;
        }
        if(startWave>=210) {
            startWave = 1;
        }

        bPlaying = false;
        
        NGUITools.SetActive(g_LineParent, false);        
        NGUITools.SetActive(g_NextBall, false);
        fShootLongTime = 0.0f;
        fScrollShift = 0.0f;

        bDownBlock = false;
        bShoot = false;

        g_Player.GetComponent<Player>().init();

        iRemoveCount = 0;
        iShootCount = 0;
        iBallCount = 0;
        // The starting wave also sets the starting ball count: SetBalls moves iAddBallCount into
        // iBallCount, so skin 2 begins with 30 balls.
        iAddBallCount = startWave;
        SetBalls();

        iGameWave = startWave;
        // addBlock spawns the first row in row 1 and sets bDownBlock, so FixedUpdate scrolls it
        // into place before the first shot is accepted.
        addBlock();
        Label_Wave.text = "" + iGameWave;
        Label_BallCount.text = "" + iBallCount;
        Label_BestWave.text = "" + iBestWave;

        ClearSaveBlock();
        SaveBlockLine();

        CGame._Instantiate.OnSaveData();

        // Rewinds the warning animation and hides the warning and kill banners left over from a
        // previous run.
        ani_Kill.Rewind("Danger");
        NGUITools.SetActive(g_Danger, false);
        NGUITools.SetActive(g_KillScore, false);
    }

    /// <summary>
    /// Checks components in order Block, AddBall, Bomb and returns HP, -1 or -2. Any other object,
    /// or an empty cell, gives 0, so it is not restored on load.
    /// </summary>
    public int GetSaveBlock(int _x, int _y) {
        if (g_Blocks[_x, _y] != null) {
            if (g_Blocks[_x, _y].GetComponent<Block>() != null) {
                return g_Blocks[_x, _y].GetComponent<Block>().GetHp();
            } else if (g_Blocks[_x, _y].GetComponent<AddBall>() != null) {
                return -1;
            } else if (g_Blocks[_x, _y].GetComponent<Bomb>() != null) {
                return -2;
            }
        }
        return 0;
    }

    /// <summary>
    /// Right-aligns the shop coin icon to the label's new width: the icon goes at x = 300 - width,
    /// e.g. a 120-wide label puts it at 180.
    /// </summary>
    public void refresh_ShopCoin() {
        g_Shop_CoinLabel.GetComponent<UILabel>().AssumeNaturalSize();
        float _width = 300 - g_Shop_CoinLabel.GetComponent<UILabel>().width;
        Vector3 _pos = g_Shop_CoinLabel.transform.localPosition;
        _pos.x = _width;
        g_Shop_Coin.transform.localPosition = _pos;
    }

    /// <summary>
    /// Same alignment for the fail screen. The coin icon goes at 200 - width, and the added-coin
    /// marker at (-50 - width) + 80, i.e. 30 minus the bonus label's width.
    /// </summary>
    public void refresh_FailCoin() {
        g_Fail_MyCoinText.GetComponent<UILabel>().AssumeNaturalSize();
        float _width = 200 - g_Fail_MyCoinText.GetComponent<UILabel>().width;

        Vector3 _pos = g_Fail_MyCoinText.transform.localPosition;
        _pos.x = _width;
        g_Fail_MyCoin.transform.localPosition = _pos;

        UL_FailCoin.AssumeNaturalSize();
        _width = -50 - UL_FailCoin.width;

        _pos = UL_FailCoin.transform.localPosition;
        _pos.x = _width + 80;
        g_Fail_AddCoin.transform.localPosition = _pos;
    }

    public void addBlock() {

        

        int i;
        int[] columns = new int[MAX_WIDTH_CELL];
        // columns becomes a shuffled list of the column indices. Its last entry always takes the
        // extra-ball pickup, and the leading entries take the zombies.
        for(i = 0; i < columns.Length; ++i) {
            columns[i] = i;
        }
        // 셔플링

        for(i = 0; i < columns.Length; ++i) {
            // Swaps each position with a randomly chosen one; swapping keeps every column index
            // exactly once, so later slots never collide.
            int rand = Random.Range(0, MAX_WIDTH_CELL);
            int temp = columns[rand];
            columns[rand] = columns[i];
            columns[i] = temp;
        }
        
        // Example: if the shuffle leaves columns[6] = 2, the pickup goes to cell (2, 1) at x =
        // -100, y = 452, the row-1 position.
        int count = columns.Length - 1;
        Vector2 v = new Vector2(-300.0f + (100.0f * columns[count]), 452.0f);
        g_Blocks[columns[count], 1] = Instantiate(g_AddBall, Vector2.zero, Quaternion.identity, g_BlocksParent.transform);
        g_Blocks[columns[count], 1].transform.localPosition = v;


        // Number of zombies in the new row. Random.Range with int bounds excludes the max, so this
        // is at most 6 and never reaches the pickup's slot, columns[6]. From wave 700 the minimum
        // rises to 2, 3 or 4.
        int zombieCount = 0;
        if (iGameWave >= 900) {
            zombieCount = Random.Range(4, MAX_WIDTH_CELL);
        } else if (iGameWave >= 800) {
            zombieCount = Random.Range(3, MAX_WIDTH_CELL);
        } else if (iGameWave >= 700) {
            zombieCount = Random.Range(2, MAX_WIDTH_CELL);
        } else {
            zombieCount = Random.Range(1, MAX_WIDTH_CELL);
        }
        // 블럭 crush 방지 ..
        
        int j;
        // Counts zombies already on the board, before this row's zombies are placed. Three or
        // fewer forces a full row of 6 zombies.
        int blockCount = 0;
        for(i=0; i<MAX_WIDTH_CELL; ++i) {
            for(j=0; j<MAX_HEIGHT_CELL; ++j) {
                if (g_Blocks[i, j] != null) {
                    if (g_Blocks[i, j].tag == "BLOCK") {
                        blockCount++;
                    }
                }
            }
        }
        
        if(blockCount <= 3) {
            zombieCount = MAX_WIDTH_CELL - 1;
        }

        int limitZombie = 0;

        // Each zombie has HP iGameWave, or double that when a roll succeeds. Every else-if draws a
        // fresh roll, and a branch can only fire from its wave. Below wave 200 only the last
        // branch applies: Random.Range(1, 100) yields 1 to 99, so 9 of 99 values double the HP,
        // e.g. wave 50 gives 100 HP.
        for(i=0; i<zombieCount; ++i) {
            // 좀비 증식..
            if (Random.Range(1, 100) > 10 && iGameWave >= 900) {
                limitZombie = iGameWave;
            } else if (Random.Range(1, 100) > 20 && iGameWave >= 800) {
                limitZombie = iGameWave;
            } else if (Random.Range(1, 100) > 30 && iGameWave >= 700) {
                limitZombie = iGameWave;
            } else if (Random.Range(1, 100) > 40 && iGameWave >= 600) {
                limitZombie = iGameWave;
            } else if (Random.Range(1, 100) > 50 && iGameWave >= 500) {
                limitZombie = iGameWave;
            } else if (Random.Range(1, 100) > 60 && iGameWave >= 400) {
                limitZombie = iGameWave;
            } else if (Random.Range(1, 100) > 70 && iGameWave >= 300) {
                limitZombie = iGameWave;
            } else if (Random.Range(1, 100) > 80 && iGameWave >= 200) {
                limitZombie = iGameWave;
            } else if (Random.Range(1, 100) > 90) {
                limitZombie = iGameWave;
            } else {
                limitZombie = 0;
            }


            v = new Vector2(-300.0f + (100 * columns[i]), 452.0f);
            g_Blocks[columns[i], 1] = Instantiate(g_Block, Vector2.zero, Quaternion.identity, g_BlocksParent.transform);
            g_Blocks[columns[i], 1].transform.localPosition = v;
            g_Blocks[columns[i], 1].GetComponent<Block>().setIdx(columns[i], 1);
            g_Blocks[columns[i], 1].GetComponent<Block>().SetHp(iGameWave + limitZombie,false);
        }

        // The coin uses slot zombieCount+2, which stays at or below 5 when zombieCount < 4, so it
        // never overwrites a zombie or the pickup.
        if (zombieCount < 4) {
            int randomCoin = Random.RandomRange(0, 100);
            if (randomCoin > 50) {
                // 행운의 동전
                v = new Vector2(-300.0f + (100.0f * columns[zombieCount + 2]), 452.0f);
                g_Blocks[columns[zombieCount + 2], 1] = Instantiate(g_Coin, Vector2.zero, Quaternion.identity, g_BlocksParent.transform);
                g_Blocks[columns[zombieCount + 2], 1].transform.localPosition = v;
            }
        }

        // Removes each bomb that has no zombie among its eight neighbours or has reached row 6 or
        // lower, then counts the bombs that remain.
        int bombCount = 0;

        for (i = 0; i < MAX_WIDTH_CELL; ++i) {
            for (j = 0; j < MAX_HEIGHT_CELL; ++j) {
                if (g_Blocks[i, j] != null) {
                    if (g_Blocks[i, j].tag == "BOMB") {
                        bombCount++;
                        if(BombNearBlock(i,j)==false) {
                            Destroy(g_Blocks[i, j]);
                            bombCount--;
                        } else if(j>=6) {
                            Destroy(g_Blocks[i, j]);
                            bombCount--;
                        }

                    }
                }
            }
        }

        // A new bomb is added only when none remain. It uses slot zombieCount+1, between the
        // zombies and a possible coin.
        if (zombieCount < 5 && bombCount <=0) {
            // Random.RandomRange(0, 100) yields 0 to 99, so values 51 to 99, 49 of 100, place a
            // bomb; the same rule decides the coin above.
            int randomBomb = Random.RandomRange(0, 100);
            if (randomBomb > 50) {
                // 폭탄
                v = new Vector2(-300.0f + (100 * columns[zombieCount + 1]), 452.0f);
                g_Blocks[columns[zombieCount + 1], 1] = Instantiate(g_Bomb, Vector2.zero, Quaternion.identity, g_BlocksParent.transform);
                g_Blocks[columns[zombieCount + 1], 1].transform.localPosition = v;
                g_Blocks[columns[zombieCount + 1], 1].GetComponent<Bomb>().SetIDX(columns[zombieCount + 1], 1);
            }

        }
        // Starts the descent animation, which FixedUpdate finishes by calling DownBlock.
        bDownBlock = true;
    }

    /// <summary>
    /// True if any of the eight surrounding cells holds a zombie. hasBlock returns false outside
    /// the grid, so edge and corner cells need no special case.
    /// </summary>
    bool BombNearBlock(int _x, int _y) {
        //0,0을 기준으로 8가

        int xIdx = _x - 1;
        int yIdx = _y - 1;

        if (hasBlock(xIdx, yIdx)) {
            return true;
        }

        xIdx = _x;
        yIdx = _y - 1;

        if (hasBlock(xIdx, yIdx)) {
            return true;
        }

        xIdx = _x + 1;
        yIdx = _y - 1;

        if (hasBlock(xIdx, yIdx)) {
            return true;
        }

        xIdx = _x - 1;
        yIdx = _y;

        if (hasBlock(xIdx, yIdx)) {
            return true;
        }

        xIdx = _x + 1;
        yIdx = _y;

        if (hasBlock(xIdx, yIdx)) {
            return true;
        }

        xIdx = _x - 1;
        yIdx = _y + 1;

        if (hasBlock(xIdx, yIdx)) {
            return true;
        }

        xIdx = _x;
        yIdx = _y + 1;

        if (hasBlock(xIdx, yIdx)) {
            return true;
        }

        xIdx = _x + 1;
        yIdx = _y + 1;

        if (hasBlock(xIdx, yIdx)) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Acts only while iRemoveCount still equals iBallCount, before RemoveBall has counted any ball
    /// this volley. It moves the next-ball marker to x at the player's height and tells Player
    /// where to move.
    /// </summary>
    public void SetRemovePoint(float x) {
        
        if (iRemoveCount == iBallCount) {
            NGUITools.SetActive(g_NextBall, true);           
            Vector2 v = g_NextBall.transform.localPosition;
            v.x = x;
            v.y = g_Player.transform.localPosition.y;
            g_NextBall.transform.localPosition = v;
            g_Player.GetComponent<Player>().SetNextMovePos(x);
        }
    }

    /// <summary>
    /// Runs three independent phases each physics step: the stall fade, timed ball launches, and
    /// the block descent. More than one can be active in the same step.
    /// </summary>
    private void FixedUpdate() {
        if (bFadeBall) {
            // 투명도 조절..)
            UIPanel panel = g_BallParent.GetComponent<UIPanel>();
            // Alpha drops by fixedDeltaTime, so a fade from full opacity takes about one second.
            panel.alpha -= Time.fixedDeltaTime;
            if(panel.alpha<=0.0f) {
                bShoot = false;
                g_Player.GetComponent<Player>().OnMove();
                panel.alpha = 0.0f;
                iRemoveCount = 0;
                // Setting iShootCount to iBallCount stops any further launches; every still-active
                // ball is then ended and the next row spawned, as RemoveBall does at the normal
                // end of a volley.
                iShootCount = iBallCount;
                bFadeBall = false;
                for (int i = 0; i < balls.Count; ++i) {                    
                    
                    GameObject g = balls[i] as GameObject;
                    if(g.active) {
                        g.GetComponent<Ball>().onEndBall();
                    } 
                }
                addBlock();
            }
        }

        if (bShoot) {
            fShootLongTime += Time.fixedDeltaTime;  // 벽이 내려오는 시간
            fShootTimer += Time.fixedDeltaTime;     // 발사 타이머.

            // One ball leaves every 0.15 s, taken from the pool in index order, e.g. 20 balls take
            // about 3 s to launch.
            if(iShootCount<iBallCount && fShootTimer>=0.15f) {
                GameObject g = balls[iShootCount] as GameObject;
                SoundManager._Instantiate.playShootSound();
                g_Player.GetComponent<Player>().ShootAnimation();
                Vector2 v = g_Player.transform.localPosition;
                // The ball starts 150 units along the shot direction from the player, plus 20
                // units up.
                v += (shootVelocity * 150.0f);

                v.y += 20.0f;
                NGUITools.SetActive(g, true);
                g.GetComponent<Ball>().Shoot(shootVelocity, v);

                iShootCount++;
                int ballCount = iBallCount - iShootCount;
                Label_BallCount.text = "" + ballCount;
                fShootTimer = 0.0f; // 타이머 초기화
            }


            // After 2 s of shooting, FastButton appears; the descent hides it again.
            if(fShootLongTime>2.0f && bShootLong==false) {
                NGUITools.SetActive(g_Fast, true);
                bShootLong = true;
            }
        }  

        if (bDownBlock) {
            // Blocks move 200 units per second, so one 100-unit cell takes about half a second.
            fScrollShift += Time.fixedDeltaTime * 200.0f;

            for(int i=0; i<MAX_WIDTH_CELL; ++i) {
                for(int j=0; j<MAX_HEIGHT_CELL; ++j) {
                    if(g_Blocks[i,j]!=null) {
                        Vector2 v = g_Blocks[i, j].transform.localPosition;
                        v.y -= Time.fixedDeltaTime * 200;
                        g_Blocks[i, j].transform.localPosition = v;
                    }
                }
            }

            if (fScrollShift > 100f) {

                // DeathBlockSound runs before DownBlock, so it checks rows 7 and 8 before the
                // array shift. A zombie in row 8 there is one about to reach the fail row.
                DeathBlockSound();
                SoundManager._Instantiate.playSound(7,1.0f);
                fScrollShift = 0.0f;
                int ballCount = iBallCount + iAddBallCount;
                Label_BallCount.text = "" + ballCount;
                bDownBlock = false;
                DownBlock();
                NGUITools.SetActive(g_Fast, false);
                bShootLong = false;
                fShootLongTime = 0.0f;
                AchievementsStageCheck();
                AchievementsMonsterCheck();
                prevCoin = iCoin;
            }
        }
    }

    /// <summary>
    /// Shifts every column down one row, working from the bottom so each object moves exactly once,
    /// then updates the stored indices of zombies and bombs.
    /// </summary>
    private void DownBlock() {
        int i, j;
        for(i=0; i<MAX_WIDTH_CELL; ++i) {
            for(j=MAX_HEIGHT_CELL; j>0; --j) {
                if(g_Blocks[i,j-1]!=null) {
                    g_Blocks[i, j] = g_Blocks[i, j - 1];
                    g_Blocks[i, j - 1] = null;

                    if (g_Blocks[i, j].GetComponent<Block>() != null) {
                        g_Blocks[i, j].GetComponent<Block>().setIdx(i, j);
                    }
                    if (g_Blocks[i, j].GetComponent<Bomb>() != null) {
                        g_Blocks[i, j].GetComponent<Bomb>().SetIDX(i, j);
                    }                   
                }
            }
        }

        // Fail 상태인지 체크
        for (i = 0; i < MAX_WIDTH_CELL; ++i) {
            // Any zombie that lands in row 9 ends the run through Fail.
            if(g_Blocks[i,9]!=null) {
                if(g_Blocks[i,9].tag=="BLOCK") {
                    Fail();                 
                    break;
                }
            }
        }

        // Pickups that reach row 9 are collected: an extra-ball pickup adds one ball and a coin
        // adds one coin. Bombs there are removed.
        for (i = 0; i < MAX_WIDTH_CELL; ++i) {
            if (g_Blocks[i, 9] != null) {
                if (g_Blocks[i, 9].tag=="ADDBALL") {
                    iAddBallCount++;
                    Destroy(g_Blocks[i, 9]);
                }
                if(g_Blocks[i,9].tag=="COIN") {
                    iCoin += 1;
                    Destroy(g_Blocks[i, 9]);
                }

                if (g_Blocks[i, 9].tag=="BOMB") {
                    Destroy(g_Blocks[i, 9]);
                }
            }
        }
       
        
        // Each completed wave adds one to the bonus that Fail pays out.
        iLastAddCoin ++;
        iGameWave++;

        // The shown wave is iGameWave - 1. A best wave is recorded only while the run has not
        // failed; Fail does its own check.
        int iGW = (iGameWave - 1);
        Label_Wave.text = "" + iGW;
        if (iGW > iBestWave && bFail == false) {
            bNewRecord = true;
            iBestWave = iGW;
            Label_BestWave.text = "" + iGW;
        }
        int ballCount = iBallCount + iAddBallCount;
        Label_BallCount.text = "" + ballCount;

        // From shown wave 2 on, the board counts as a run in progress that OnLoadGame will resume.
        if(iGW > 1) {
            bPlaying = true;
        }

        NGUITools.SetActive(g_NextBall, false);

        

        AchievementsStageCheck();

        // Saves the board after every shift so a reload resumes at this wave.
        SaveBlockLine();
                
        Time.timeScale = 1.0f;

        // The row spawned this turn is now in row 2, so smoke plays in each column where a new
        // zombie just arrived.
        for (i = 0; i < P_smoke.Length; ++i) {
            if(g_Blocks[i,2]!=null) {
                if(g_Blocks[i,2].tag=="BLOCK") {
                    P_smoke[i].Play();
                }
            }
        }

        prevBallCount = iBallCount;
        prevAddBallCount = iAddBallCount;
        prevPosX = g_Player.transform.localPosition.x;
        prevGameWave = iGameWave;
        prevCoin = iCoin;
        Label_Coin.text = "" + iCoin;
        Label_BestWave.text = "" + iBestWave;

    }

    /// <summary>
    /// Ends the run. It updates the best wave, posts to the leaderboard if a record was set,
    /// switches CGame to the Ending mode and freezes time, then saves and starts the fail-screen
    /// coin count-up.
    /// </summary>
    public void Fail() {
        int k = iGameWave-1;
        Label_Wave.text = "" + k;

        if(k>iBestWave) {
            bNewRecord = true;
            iBestWave = k;
            Label_BestWave.text = "" + k;            
        }

        Label_Coin.text = "" + iCoin;
        fAddCoinAniTime = 0.0f;
        bAddCoin = false;
        iAddCoinPrevCount = 0;
        // iFailCoin takes the total before the wave bonus is added, so the fail screen counts up
        // from the old total to the new one.
        iFailCoin = iCoin;
        if (bNewRecord) {
            MultiPlayMenuManager._instance.PostToLeaderboard(iBestWave, MultiPlayMenuManager._instance.getCountryNumber());
        }

        bNewRecord = false;

        g_Fail_MyCoinText.GetComponent<UILabel>().text = "" + iFailCoin;

        if (SoundManager._Instantiate.bVolum) {
            CGame._Instantiate.U_Fail_Sound.spriteName = "sound on"; // On;
        } else {
            CGame._Instantiate.U_Fail_Sound.spriteName = "sound off"; // Off;
        }

        UL_FailNowWave.text = "" + iGameWave;
        UL_FailCoin.text = "+" + iLastAddCoin;
        UL_FailBest.text = "" + iBestWave;
        iCoin+=iLastAddCoin;
        SoundManager._Instantiate.playSound(13, 1.0f);
        CGame._Instantiate.ChangeGameMode(CGame.GameMode.Ending);
        CGame._Instantiate.ChangeGameModeSetting();
        Time.timeScale = 0.0f;
        
        bPlaying = false;
        ClearSaveBlock();
        SaveBlockLine();
        
        CGame._Instantiate.OnSaveData();

        bFail = true;
        refresh_FailCoin();
        // Example: a bonus of 30 gives a gap of 3, which is 10 or less, so the fail screen adds 1
        // per tick for 30 ticks.
        fFailCoinGap = iCoin - iFailCoin;
        fFailCoinGap *= 0.1f;


    }

    /// <summary>
    /// Revives after a rewarded video: zombies in rows 5 to 9 are killed through OnDeath and their
    /// cells cleared, play resumes and the board is saved.
    /// </summary>
    public void WatchVideoContinue() {

        iLastAddCoin = 0;

        bFail = false;
        bPlaying = true;

        Label_Coin.text = "" + iCoin;

        int count = iBallCount+iAddBallCount;
        Label_BallCount.text = "" + count;

        for (int i=0; i< MAX_WIDTH_CELL;++i) {
            for(int j=5; j<MAX_HEIGHT_CELL; ++j) {
                if(g_Blocks[i,j]!=null) {
                    if(g_Blocks[i,j].GetComponent<Block>()!=null) {
                        g_Blocks[i, j].GetComponent<Block>().OnDeath();
                        g_Blocks[i, j] = null;
                    }
                }
            }            
        }

        bPlaying = true;

        ClearSaveBlock();
        SaveBlockLine();
        CGame._Instantiate.OnSaveData();
    }

    /// <summary>
    /// Grants 100 coins and starts the shop count-up with a step of 10, which takes ten ticks.
    /// </summary>
    public void OnShopWatchVideoCoinAdd() {
        iShopCoin = iCoin;
        iCoin += 100;    
        prevCoin = iCoin;
        bShopWatchVideo = true;

        fShopCoinGap = iCoin - iShopCoin;
        fShopCoinGap *= 0.1f;

    }

    /// <summary>
    /// Reacts to a rewarded video once per reward. In the shop it grants coins; elsewhere it
    /// revives, but only while bSawVideo is false, and init clears that flag each game. The reward
    /// flag is cleared in both cases.
    /// </summary>
    void Update() {

        if(MultiPlayMenuManager._instance.RewardBasedVideoRewarded == true) {
            if(CGame._Instantiate.mode == CGame.GameMode.Shop) {
                OnShopWatchVideoCoinAdd();
                bShopWatchVideo = true;                
                CGame._Instantiate.OnSaveInvenData();
            } else {
                if(CGame._Instantiate.bSawVideo==false) {
                    WatchVideoContinue();
                    CGame._Instantiate.ChangeGameMode(CGame.GameMode.Play);
                    CGame._Instantiate.ChangeGameModeSetting();
                    CGame._Instantiate.bSawVideo = true;
                    Time.timeScale = 1.0f;
                    CGame._Instantiate.OnSaveInvenData();
                    bFail = false;
                }
            }
            
            MultiPlayMenuManager._instance.RewardBasedVideoRewarded = false;
        }



        if(bShopWatchVideo) {
            // The tick advances at 20 per second, about 0.05 s per step. Each frame pulls the
            // scale toward 1.2 for the icon and 1.3 for the label by the tick fraction, since x -
            // (x - 1.2) * t moves x toward 1.2.
            fShopWatchTime += Time.deltaTime * 20;
            Vector2 shop_scale = g_Shop_Coin.transform.localScale;
            Vector2 coin_scale = g_Shop_CoinLabel.transform.localScale;
            Vector2 th_shop_scale = shop_scale;
            Vector2 th_coin_scale = coin_scale;
            th_coin_scale.x = coin_scale.x - 1.3f;
            th_coin_scale.y = coin_scale.y - 1.3f;
            th_shop_scale.x = shop_scale.x - 1.2f;
            th_shop_scale.y = shop_scale.y - 1.2f;

            shop_scale -= th_shop_scale * fShopWatchTime;
            coin_scale -= th_coin_scale * fShopWatchTime;

            g_Shop_Coin.transform.localScale 
                = shop_scale;
            g_Shop_CoinLabel.transform.localScale
                = coin_scale;

            // At each tick end the scales snap back to 1 and the shown value grows by the full
            // gap, with no step-of-1 case as in the other count-ups.
            if(fShopWatchTime>1f) {
                iShopCoin += (int)fShopCoinGap;
                fShopWatchTime = 0.0f;
                SoundManager._Instantiate.playCoinSound();
                // 최종 수치값
                g_Shop_Coin.transform.localScale = new Vector2(1.0f, 1.0f);
                g_Shop_CoinLabel.transform.localScale
                = g_Shop_Coin.transform.localScale;
                g_Shop_CoinLabel.GetComponent<UILabel>().text = "" + iShopCoin;
                // Once the shown value reaches the total, the label shows the exact iCoin and the
                // animation stops.
                if(iCoin<=iShopCoin)
                {
                    iShopCoin = 0;
                    g_Shop_CoinLabel.GetComponent<UILabel>().text = "" + iCoin;
                    bShopWatchVideo = false;
                }
               
            }
        }



        // 코인 추가 애니메이션..
        if(bAddCoin) {
            // Ticks at 10 per second, about 0.1 s each, with the same pulse toward scales 1.2 and
            // 1.3 as the shop animation.
            fAddCoinAniTime += Time.deltaTime * 10;

            Vector2 scale = Label_Coin.gameObject.transform.localScale;
            Vector2 ADD_scale = g_AddCoin.transform.localScale;

            Vector2 th_scale = scale;
            Vector2 th_ADD_scale = ADD_scale;
            th_ADD_scale.x = ADD_scale.x - 1.3f;
            th_ADD_scale.y = ADD_scale.y - 1.3f;
            th_scale.x = scale.x - 1.2f;
            th_scale.y = scale.y - 1.2f;

            
            scale -= th_scale * fAddCoinAniTime;
            ADD_scale -= th_ADD_scale * fAddCoinAniTime;
            
            
            g_AddCoin.transform.localScale = ADD_scale;
            Label_Coin.gameObject.transform.localScale = scale;

            if (fAddCoinAniTime>1.0f) {

               

                // Gaps of 10 or less step by 1, larger ones by the whole gap, as traced in
                // getCoin.
                if(fCoinGap<=10) {
                    iAddCoinPrevCount++;
                } else {
                    iAddCoinPrevCount += (int)fCoinGap;
                }
                
                Label_Coin.gameObject.transform.localScale = new Vector2(1f, 1f);
                g_AddCoin.transform.localScale = Label_Coin.gameObject.transform.localScale;

                SoundManager._Instantiate.playCoinSound();
                fAddCoinAniTime = 0.0f;
                Label_Coin.text = "" + iAddCoinPrevCount;

                // Stops once the shown value reaches or passes iCoin and shows the exact total.
                if(iCoin<=iAddCoinPrevCount) {
                    Label_Coin.text = "" + iCoin;
                    fAddCoinAniTime = 0;
                    bAddCoin = false;
                    iAddCoinPrevCount = 0;
                }
            }
        }

        if (bFail) {
            // Same pulse and step rule as the other count-ups, ticking at 20 per second.
            fFailTime += Time.deltaTime*20;
            Vector2 coin_scale = g_Fail_MyCoin.transform.localScale;
            Vector2 text_scale = g_Fail_MyCoinText.transform.localScale;
            Vector2 th_coin_scale = coin_scale;
            Vector2 th_text_scale = text_scale;

            th_text_scale.x = text_scale.x - 1.3f;
            th_text_scale.y = text_scale.y - 1.3f;
            th_coin_scale.x = coin_scale.x - 1.2f;
            th_coin_scale.y = coin_scale.y - 1.2f;

            coin_scale -= th_coin_scale * fFailTime;
            text_scale -= th_text_scale * fFailTime;

            g_Fail_MyCoin.transform.localScale = coin_scale;
            g_Fail_MyCoinText.transform.localScale = text_scale;

            if (fFailTime>1.0f) {
                g_Fail_MyCoin.transform.localScale = new Vector2(1.0f,1.0f);
                g_Fail_MyCoinText.transform.localScale = g_Fail_MyCoin.transform.localScale;

                SoundManager._Instantiate.playCoinSound();
                fFailTime = 0.0f;

                if(fFailCoinGap<=10) {
                    iFailCoin += 1;
                } else {
                    iFailCoin += (int)fFailCoinGap;
                }
                g_Fail_MyCoinText.GetComponent<UILabel>().text = "" + iFailCoin;

                // When the count reaches the total, the animation ends, and if the revive video
                // was already used this game, ShowRewardVideo is called.
                if (iFailCoin >= iCoin) {
                    Label_Coin.text = "" + iCoin;
                    iFailCoin = 0;
                    bFail = false;
                    if(CGame._Instantiate.bSawVideo) {
                        MultiPlayMenuManager._instance.ShowRewardVideo();
                    }
                }
            }
        }

    }

    /// <summary>
    /// Counts one ball out of play and ends the volley when none remain. During a descent or a
    /// fade, calls are ignored. Otherwise, once no counted ball is colliding, each call while
    /// launches are still pending adds to iMoreCollisionCount. At 3 a fade starts, unless an active
    /// pool ball with index at or above iBallCount and below idx exists, or this ball had collided.
    /// </summary>
    public void RemoveBall(bool bColl,int idx) {
        if (bDownBlock) return;
        if (bFadeBall) return;

        iRemoveCount--;

        if (bColl) {
            iCollisionBlockCount--;
        }

        if(isShootEnd()) {
            bShoot = false;
            g_Player.GetComponent<Player>().OnMove();
            // Ending a volley always spawns the next row, which in turn starts the descent.
            addBlock();
        } else {
            if(iCollisionBlockCount<=0) {
                if(iBallCount>0) {
                    if(iShootCount<iBallCount) {
                        iMoreCollisionCount++;
                    }                    
                }
               

                if(iMoreCollisionCount>=3) {
                    for(int i=0; i<idx; ++i) {
                        if(i>=iBallCount) {
                            if (balls[i] != null) {
                                GameObject gg = balls[i] as GameObject;
                                if(gg.active) {
                                    return;
                                }
                            }
                        }
                    }

                    if(bColl) {
                        // 발사 중일 때.
                        return;
                    }
                    bFadeBall = true;
                }
                return;
            }

        }

    }

    /// <summary>
    /// Calls Hit once on each zombie among the eight cells around the bomb. Pickups, coins, other
    /// bombs and cells outside the grid are skipped by hasBlock.
    /// </summary>
    public void OnBomb(int xIdx, int yIdx) {
        int x_Idx = xIdx-1;
        int y_Idx = yIdx-1;

        if(hasBlock(x_Idx,y_Idx)) {
            g_Blocks[x_Idx, y_Idx].GetComponent<Block>().Hit();
        }

        x_Idx = xIdx;
        y_Idx = yIdx - 1;

        if (hasBlock(x_Idx, y_Idx)) {
            g_Blocks[x_Idx, y_Idx].GetComponent<Block>().Hit();
        }

        x_Idx = xIdx + 1;
        y_Idx = yIdx - 1;

        if (hasBlock(x_Idx, y_Idx)) {
            g_Blocks[x_Idx, y_Idx].GetComponent<Block>().Hit();
        }

        x_Idx = xIdx - 1;
        y_Idx = yIdx;

        if (hasBlock(x_Idx, y_Idx)) {
            g_Blocks[x_Idx, y_Idx].GetComponent<Block>().Hit();
        }

        x_Idx = xIdx + 1;
        y_Idx = yIdx;

        if (hasBlock(x_Idx, y_Idx)) {
            g_Blocks[x_Idx, y_Idx].GetComponent<Block>().Hit();
        }

        x_Idx = xIdx - 1;
        y_Idx = yIdx+1;

        if (hasBlock(x_Idx, y_Idx)) {
            g_Blocks[x_Idx, y_Idx].GetComponent<Block>().Hit();
        }

        x_Idx = xIdx;
        y_Idx = yIdx + 1;

        if (hasBlock(x_Idx, y_Idx)) {
            g_Blocks[x_Idx, y_Idx].GetComponent<Block>().Hit();
        }

        x_Idx = xIdx + 1;
        y_Idx = yIdx + 1;

        if (hasBlock(x_Idx, y_Idx)) {
            g_Blocks[x_Idx, y_Idx].GetComponent<Block>().Hit();
        }

    }

    /// <summary>
    /// True when no ball is left out; the volley is over at zero or below.
    /// </summary>
    private bool isShootEnd() {
      
        if(iRemoveCount>0) {
            return false;
        }

       
        return true;
    }

    /// <summary>
    /// Starts a volley unless blocks are descending or one is already running. SetBalls first adds
    /// earned balls and resets the counters; FixedUpdate then does the launching.
    /// </summary>
    public void OnShoot() {

        if (bDownBlock) return;
        if (bShoot) return;

        shootVelocity = g_Player.GetComponent<Player>().ShootVelo();
        SetBalls();
        iShootCount = 0;
        bShoot = true;
    }

    /// <summary>
    /// Checks the board before the shift. A zombie in row 8 ends the check with no reward;
    /// otherwise a zombie in row 7 plays the Danger warning. With neither, kills this volley pay
    /// coins: 6 or more give kills + 3, 4 or 5 give kills + 2, and 2 or 3 give kills, e.g. 5 kills
    /// give 7 coins.
    /// </summary>
    public void DeathBlockSound() {
        if (bFail) return;
        Time.timeScale = 1.0f;
        for (int i = 0; i < MAX_WIDTH_CELL; ++i) {
            if (g_Blocks[i,8] != null) {
                if(g_Blocks[i,8].tag == "BLOCK") {
                    return;
                }
            }
        }

        for(int i=0; i<MAX_WIDTH_CELL; ++i) {
            if(g_Blocks[i,7]!=null) {
                if(g_Blocks[i,7].tag=="BLOCK") {

                    ani_Kill.Play("Danger");
                    SoundManager._Instantiate.playSound(12,0.5f);
                    return;
                }
            }
        }        

        // add pay
        iAddCoinPrevCount = iCoin;
        // Unlike getCoin, fCoinGap keeps its earlier value here, so the count-up step comes from
        // the last gap set.
        if (iDeathBlockCount >= 6) {
            iCoin += iDeathBlockCount + 3;
            bAddCoin = true;

            UL_Kill.color = new Color(97.0f / 255.0f, 206.0f / 255.0f, 111.0f / 255.0f);
            UL_Kill.text = "ULTRA KILL";
            UL_KillScore.text = "" + iDeathBlockCount;
            ani_Kill.Play("Kill");

            SoundManager._Instantiate.playSound(4,1.0f);

        }else if (iDeathBlockCount >= 4) {
            iCoin += iDeathBlockCount + 2;
            bAddCoin = true;

            UL_Kill.color = new Color(97.0f/255.0f, 206.0f/255.0f, 111.0f / 255.0f);
            UL_Kill.text = "SUPER KILL";
            UL_KillScore.text = "" + iDeathBlockCount;
            ani_Kill.Play("Kill");

            SoundManager._Instantiate.playSound(3,1.0f);
        } else if(iDeathBlockCount==3) {
            iCoin += iDeathBlockCount;
            bAddCoin = true;

            UL_Kill.color = new Color(97.0f / 255.0f, 206.0f / 255.0f, 111.0f / 255.0f);
            UL_Kill.text = "TRIPLE KILL";
            UL_KillScore.text = "" + iDeathBlockCount;
            ani_Kill.Play("Kill");

            SoundManager._Instantiate.playSound(2,1.0f);
        } else if(iDeathBlockCount==2) {
            iCoin += iDeathBlockCount;
            bAddCoin = true;

            UL_Kill.color = new Color(97.0f / 255.0f, 206.0f / 255.0f, 111.0f / 255.0f);
            UL_Kill.text = "DOUBLE KILL";
            UL_KillScore.text = "" + iDeathBlockCount;
            ani_Kill.Play("Kill");

            SoundManager._Instantiate.playSound(1,1.0f);

        }
    }

    /// <summary>
    /// Prepares a volley: grows the pool if needed, moves earned balls into iBallCount, resets the
    /// per-volley counters and matches the next-ball marker to the first ball's sprite.
    /// </summary>
    public void SetBalls() {
        Time.timeScale = 1.0f;
        iShootCount = 0;
        
        // The pool grows when the total comes within 100 of its size, adding twice the total. E.g.
        // 950 balls with a pool of 1000 adds 1900, for 2900.
        if (iBallCount+iAddBallCount >= balls.Count-100) {
            int i, count = iBallCount + iAddBallCount;
            for (i=0; i<count*2; ++i) {
                balls.Add(Instantiate(g_Ball, Vector3.zero, Quaternion.identity, g_BallParent.transform));
                GameObject g = balls[balls.Count - 1] as GameObject;
                g.GetComponent<Ball>().setIdx(balls.Count - 1);
                g.GetComponent<Ball>().setSkinIdx(iBallSkinIDX);
            }
        }
        iBallCount += iAddBallCount;
        // Every ball is counted as out at the start, and RemoveBall counts them back.
        iRemoveCount = iBallCount;
        iAddBallCount = 0;
        Label_BallCount.text = "" + iBallCount;

        iMoreCollisionCount = 0;
        iCollisionBlockCount = 0;
        iDeathBlockCount = 0;

        int s;
        for (s = 0; s < iBallCount; ++s) {
            GameObject balls_temps = balls[s] as GameObject;
            balls_temps.GetComponent<Ball>().setSkinIdx(iBallSkinIDX);
        }

        GameObject g2 = balls[0] as GameObject;
        g_NextBall.GetComponent<UISprite>().spriteName= g2.GetComponent<UISprite>().spriteName;
        g_NextBall.GetComponent<UISprite>().width = g2.GetComponent<UISprite>().width;
        g_NextBall.GetComponent<UISprite>().height = g2.GetComponent<UISprite>().height;

        // Restores full opacity in case the last volley ended with a fade.
        g_BallParent.GetComponent<UIPanel>().alpha = 1.0f;
    }

    public void ShootLine(bool bOn) {
        NGUITools.SetActive(g_LineParent, bOn);
    }

    /// <summary>
    /// Rotates the player to velX and re-spaces the aim markers vertically by touchDist * 0.1 from
    /// y = 101 up. E.g. touchDist 200 puts them 20 units apart, the first at y = 121.
    /// </summary>
    public void ShootAiming(float velX,float touchDist) {
        if (bDownBlock) return;
        Player player = g_Player.GetComponent<Player>();

        player.PlayerRotate(velX);

        

        
        Vector2 vec2 = g_Player.transform.localPosition;
        vec2.y = 101.0f;

        int i = 0;
        for (i = 0; i < g_Lines.Length; ++i) {
            vec2.x = 0;
            vec2.y += touchDist * 0.1f;
            g_Lines[i].transform.localPosition = vec2;
        }
    }

    /// <summary>
    /// Rebuilds iBlocks from the live grid through GetSaveBlock; this is what OnLoadGame restores.
    /// </summary>
    public void SaveBlockLine() {
        ClearSaveBlock();
        for(int i=0; i<MAX_WIDTH_CELL; ++i) {
            for(int j=0; j<MAX_HEIGHT_CELL; ++j) {
                iBlocks[i, j] = GetSaveBlock(i, j);
                
            }
        }
    }

    public void ClearSaveBlock() {
        for (int i = 0; i < MAX_WIDTH_CELL; ++i) {
            for (int j = 0; j < MAX_HEIGHT_CELL; ++j) {
                iBlocks[i, j] = 0;
            }
        }
    }

    /// <summary>
    /// True only for an in-range cell holding an object with a Block component. Pickups, coins and
    /// bombs count as empty, which the bomb, neighbour and corner-bounce checks rely on.
    /// </summary>
    public bool hasBlock(int _xIdx, int _yIdx) {
        if (_xIdx < 0) {
            return false;
        } else if (_yIdx < 0) {
            return false;
        } else if (_xIdx >= MAX_WIDTH_CELL) {
            return false;
        } else if (_yIdx >= MAX_HEIGHT_CELL) {
            return false;
        } else if (g_Blocks[_xIdx, _yIdx] == null) {
            return false;
        } else if(g_Blocks[_xIdx,_yIdx].GetComponent<Block>()==null) {
            return false;
        } 
        return true;
    }

    /// <summary>
    /// Corner hit on zombie b (corner 5..8). A diagonal neighbour reverses the ball,
    /// a side neighbour flips y, and a vertical neighbour flips x, so the ball does not slip into
    /// the seam. Speed is reset to BALL_SPEED. Returns false when no neighbour applies, leaving the
    /// bounce to the caller.
    /// </summary>
    public bool reflectionBallfromRectangle(Block b, Ball c,int corner) {
        c.FrameCheck = false;
        int xIdx;
        int yIdx;
        Vector2 vec;

        // Corner 5 checks neighbours toward higher x and y indices, 6 lower x and higher y, 7
        // higher x and lower y, 8 lower x and lower y. Each checks the diagonal first, then the
        // side, then the vertical neighbour.
        if(corner==5) {
            xIdx = b.xIdx + 1;
            yIdx = b.yIdx + 1;

            if(hasBlock(xIdx,yIdx)) {
                vec = c.Velo;
                vec.x = vec.x * -1;
                vec.y = vec.y * -1;
                // The reflected direction is normalized and scaled to BALL_SPEED, so every corner
                // bounce leaves at the same speed.
                c.rg.velocity = vec.normalized * BALL_SPEED;
                return true;
            }

            xIdx = b.xIdx + 1;
            yIdx = b.yIdx;

            if (hasBlock(xIdx, yIdx)) {
                vec = c.Velo;
                vec.y = vec.y * -1;
                c.rg.velocity = vec.normalized * BALL_SPEED;
                return true;
            }

            xIdx = b.xIdx;
            yIdx = b.yIdx + 1;

            if(hasBlock(xIdx,yIdx)) {
                vec = c.Velo;
                vec.x = vec.x * -1;
                c.rg.velocity = vec.normalized * BALL_SPEED;
                return true;
            }
        } else if(corner==6) {
            xIdx = b.xIdx - 1;
            yIdx = b.yIdx + 1;

            if (hasBlock(xIdx, yIdx)) {
                vec = c.Velo;
                vec.x = vec.x * -1;
                vec.y = vec.y * -1;
                c.rg.velocity = vec.normalized * BALL_SPEED;
                return true;
            }

            xIdx = b.xIdx - 1;
            yIdx = b.yIdx;
            if (hasBlock(xIdx, yIdx)) {
                vec = c.Velo;
                vec.y = vec.y * -1;
                c.rg.velocity = vec.normalized * BALL_SPEED;
                return true;
            }

            xIdx = b.xIdx;
            yIdx = b.yIdx + 1;
            if (hasBlock(xIdx, yIdx)) {
                vec = c.Velo;
                vec.x = vec.x * -1;
                c.rg.velocity = vec.normalized * BALL_SPEED;
                return true;
            }
        } else if(corner==7) {
            xIdx = b.xIdx + 1;
            yIdx = b.yIdx - 1;
            if (hasBlock(xIdx, yIdx)) {
                vec = c.Velo;
                vec.x = vec.x * -1;
                vec.y = vec.y * -1;
                c.rg.velocity = vec.normalized * BALL_SPEED;
                return true;
            }

            xIdx = b.xIdx + 1;
            yIdx = b.yIdx;
            if (hasBlock(xIdx, yIdx)) {
                vec = c.Velo;
                vec.y = vec.y * -1;
                c.rg.velocity = vec.normalized * BALL_SPEED;
                return true;
            }
            xIdx = b.xIdx;
            yIdx = b.yIdx - 1;
            if (hasBlock(xIdx, yIdx)) {
                vec = c.Velo;
                vec.x = vec.x * -1;
                c.rg.velocity = vec.normalized * BALL_SPEED;
                return true;
            }
        } else if(corner==8) {
            xIdx = b.xIdx - 1;
            yIdx = b.yIdx - 1;
            if (hasBlock(xIdx, yIdx)) {
                vec = c.Velo;
                vec.x = vec.x * -1;
                vec.y = vec.y * -1;
                c.rg.velocity = vec.normalized * BALL_SPEED;
                return true;
            }
            xIdx = b.xIdx - 1;
            yIdx = b.yIdx;
            if (hasBlock(xIdx, yIdx)) {
                vec = c.Velo;
                vec.y = vec.y * -1;
                c.rg.velocity = vec.normalized * BALL_SPEED;
                return true;
            }
            xIdx = b.xIdx;
            yIdx = b.yIdx - 1;
            if (hasBlock(xIdx, yIdx)) {
                vec = c.Velo;
                vec.x = vec.x * -1;
                c.rg.velocity = vec.normalized * BALL_SPEED;
                return true;
            }
        }

        return false;
    }


    /// <summary>
    /// Speed applied to balls after a corner bounce. It is public and static, so any code can
    /// change it for every ball at once.
    /// </summary>
    public static int BALL_SPEED = 2;

}
