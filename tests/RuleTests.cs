/*
 * Rule checks for the brick-breaker game. Each test rebuilds the scene through G and often clears
 * the board. It then places prefabs at grid cells and either calls one GameManager rule directly
 * or runs frames through Host. Coins, the block grid, the ball pool, saved progress, achievement
 * ids, touch mapping, screen-size layout and ball bounces are each compared with fixed expected
 * values. Tests read and change GameManager's public state around a single call, so each one
 * relies on a freshly built scene.
 */
using System;
using UnityEngine;
using Xunit;

public class RuleTests {
    /// <summary>
    /// Play comes before ClearBoard so the game is in its playing state when the grid is emptied,
    /// leaving only the blocks the test places itself.
    /// </summary>
    static void StartOnEmptyBoard() {
        G.Start();
        G.Play();
        G.ClearBoard();
    }

    [Theory]
    [InlineData(1, 0)]
    [InlineData(2, 2)]
    [InlineData(3, 3)]
    [InlineData(4, 6)]
    [InlineData(6, 9)]
    public void KillCombo_PaysByTheNumberOfKills(int kills, int pay) {
        // Pay is measured as a change from the current balance, so the starting coins do not
        // matter.
        StartOnEmptyBoard();
        int coins = G.GM.iCoin;
        G.GM.iDeathBlockCount = kills;
        G.GM.DeathBlockSound();
        Assert.Equal(coins + pay, G.GM.iCoin);
    }

    [Theory]
    [InlineData(7, true)]
    [InlineData(8, false)]
    public void KillCombo_AZombieLowDownWarnsOrSilencesAndPaysNothing(int row, bool bWarns) {
        // A zombie in row 7 should start the Danger animation and one in row 8 should not. Either
        // way, a six-kill combo that pays 9 on an empty board pays nothing here.
        StartOnEmptyBoard();
        G.Put("Zombie", 2, row);
        // Clearing the played list first means the assert sees only animations started by this
        // call.
        G.GM.ani_Kill.played.Clear();
        int coins = G.GM.iCoin;
        G.GM.iDeathBlockCount = 6;
        G.GM.DeathBlockSound();
        Assert.Equal(coins, G.GM.iCoin);
        Assert.Equal(bWarns, G.GM.ani_Kill.played.Contains("Danger"));
    }

    [Theory]
    [InlineData(5, 1, 1, true, true)]
    [InlineData(5, 1, 0, false, true)]
    [InlineData(5, 0, 1, true, false)]
    [InlineData(6, -1, 1, true, true)]
    [InlineData(6, -1, 0, false, true)]
    [InlineData(6, 0, 1, true, false)]
    [InlineData(7, 1, -1, true, true)]
    [InlineData(7, 1, 0, false, true)]
    [InlineData(7, 0, -1, true, false)]
    [InlineData(8, -1, -1, true, true)]
    [InlineData(8, -1, 0, false, true)]
    [InlineData(8, 0, -1, true, false)]
    public void CornerBounce_FollowsTheNeighbourOfThatCorner(int corner, int dx, int dy, bool bFlipX, bool bFlipY) {
        StartOnEmptyBoard();
        // The zombie at cell (3,4) is the block the ball meets at one of its corners, numbered 5
        // to 8 here.
        Block b = G.Put("Zombie", 3, 4).GetComponent<Block>();
        GameObject g = G.GM.balls[0] as GameObject;
        g.SetActive(true);
        Ball c = g.GetComponent<Ball>();
        // Velo (3,4) has length 5, so the unflipped unit direction is (0.6, 0.8). The asserts
        // divide by BALL_SPEED to compare direction only.
        c.Velo = new Vector2(3, 4);
        // With no neighbour at that corner the call returns false.
        Assert.False(G.GM.reflectionBallfromRectangle(b, c, corner));

        // A neighbour diagonal from the corner flips both axes. One beside it horizontally (dy 0)
        // flips only Y, and one above or below (dx 0) flips only X. For example, corner 5 with a
        // neighbour at (4,4) turns (0.6, 0.8) into (0.6, -0.8).
        G.Put("Zombie", 3 + dx, 4 + dy);
        Assert.True(G.GM.reflectionBallfromRectangle(b, c, corner));
        Assert.Equal(bFlipX ? -0.6f : 0.6f, c.rg.velocity.x / GameManager.BALL_SPEED, 3);
        Assert.Equal(bFlipY ? -0.8f : 0.8f, c.rg.velocity.y / GameManager.BALL_SPEED, 3);
    }

    [Fact]
    public void BallPool_GrowsNearItsSizeAndNumbersEachNewBall() {
        G.Start();
        G.Play();
        // With iAddBallCount at 950, the shot from this drag is expected to leave 1000 + 951 * 2 =
        // 2902 entries in the pool.
        G.GM.iAddBallCount = 950;
        Host.Drag(360, 900, 250, 300);
        Assert.Equal(1000 + 951 * 2, G.GM.balls.Count);
        // Each pooled ball's idx must equal its position in the list, including the newly created
        // balls.
        for (int i = 0; i < G.GM.balls.Count; i++) Assert.Equal(i, ((GameObject)G.GM.balls[i]).GetComponent<Ball>().idx);
    }

    [Fact]
    public void HasBlock_OnlyForAZombieOnTheGrid() {
        StartOnEmptyBoard();
        // Only the Zombie prefab counts. AddBall and Bomb cells, an empty cell and coordinates
        // just outside the grid on each side all give false rather than throwing.
        G.Put("Zombie", 0, 0);
        G.Put("AddBall", 1, 0);
        G.Put("Bomb", 2, 0);
        Assert.True(G.GM.hasBlock(0, 0));
        Assert.False(G.GM.hasBlock(1, 0));
        Assert.False(G.GM.hasBlock(2, 0));
        Assert.False(G.GM.hasBlock(3, 0));
        Assert.False(G.GM.hasBlock(-1, 0));
        Assert.False(G.GM.hasBlock(0, -1));
        Assert.False(G.GM.hasBlock(7, 0));
        Assert.False(G.GM.hasBlock(0, 10));
    }

    [Fact]
    public void Bomb_HitsEachOfItsEightNeighboursOnce() {
        StartOnEmptyBoard();
        // Zombies with 2 hp fill a 4 by 3 area around the bomb cell (3,4). Column 5 is two cells
        // away and must keep its 2 hp, showing the blast reaches only the eight touching cells and
        // hits each exactly once.
        for (int x = 2; x <= 5; x++) {
            for (int y = 3; y <= 5; y++) {
                if (x != 3 || y != 4) G.Put("Zombie", x, y, 2);
            }
        }
        G.GM.OnBomb(3, 4);
        for (int x = 2; x <= 5; x++) {
            for (int y = 3; y <= 5; y++) {
                if (x != 3 || y != 4) Assert.Equal(x == 5 ? 2 : 1, G.GM.g_Blocks[x, y].GetComponent<Block>().GetHp());
            }
        }
    }

    [Fact]
    public void NewRow_OnePickupUpToSixZombiesAndNoCellTakenTwice() {
        // Thirty seeds vary the random layout. Four zombies are placed in row 6 first, so the
        // child count minus 4 gives the objects addBlock created.
        for (int seed = 1; seed <= 30; seed++) {
            StartOnEmptyBoard();
            UnityEngine.Random.InitState(seed);
            for (int x = 0; x < 4; x++) G.Put("Zombie", x, 6);
            // At wave 5, each new zombie must have 5 or 10 hp.
            G.GM.iGameWave = 5;
            G.GM.addBlock();
            int zombies = 0, pickups = 0, cells = 0;
            for (int x = 0; x < 7; x++) {
                GameObject g = G.GM.g_Blocks[x, 1];
                if (g == null) continue;
                cells++;
                if (g.tag == "ADDBALL") pickups++;
                if (g.tag == "BLOCK") {
                    zombies++;
                    Assert.Contains(g.GetComponent<Block>().GetHp(), new[] { 5, 10 });
                }
            }
            Assert.Equal(1, pickups);
            Assert.InRange(zombies, 1, 6);
            // Comparing created children with filled cells catches a cell written twice, which
            // would leave an extra child with no grid entry.
            Assert.Equal(G.GM.g_BlocksParent.transform.childCount - 4, cells);
        }
        // On a fresh board with the wave left as Play set it, the new row 1 is expected to hold
        // six zombies.
        StartOnEmptyBoard();
        G.GM.addBlock();
        Assert.Equal(6, G.Count(Host.Board(), 1, G.IsZombie));
    }

    [Fact]
    public void Resume_SettlesTheBottomRowOrStartsAfreshOnAZombieThere() {
        G.Start();
        // iBlocks is indexed x * 10 + y, so these entries are cells (1,5), (2,9) and (3,9), and
        // row 9 is the bottom row read back below.
        CSaveGame.SaveData data = MultiPlayMenuManager._instance.mProgress.data;
        data.isPlaying = true;
        data.iGameWave = 4;
        data.iBallCount = 3;
        data.iBlocks[1 * 10 + 5] = 7;
        data.iBlocks[2 * 10 + 9] = -1;
        data.iBlocks[3 * 10 + 9] = -2;
        MultiPlayMenuManager._instance.SaveProgress();
        // Restarting on the same folder reloads the saved progress. The negative entries in row 9
        // must come back as empty cells, while the hp 7 zombie stays.
        G.Start(G.Dir);
        Assert.Equal("4", G.Text("BallCount"));
        Assert.Equal("3", G.Text("Wave"));
        string[,] board = Host.Board();
        Assert.Equal("7", board[1, 5]);
        Assert.Equal(".", board[2, 9]);
        Assert.Equal(".", board[3, 9]);

        // The data is read again after the restart, and a 5 hp zombie now sits in the bottom row
        // at (0,9). After one second of frames the game is expected to be back at wave 1.
        data = MultiPlayMenuManager._instance.mProgress.data;
        data.isPlaying = true;
        data.iGameWave = 4;
        data.iBlocks[0 * 10 + 9] = 5;
        MultiPlayMenuManager._instance.SaveProgress();
        G.Start(G.Dir);
        Host.Wait(1);
        Assert.Equal("1", G.Text("Wave"));
    }

    [Fact]
    public void Save_RoundTripsEncryptedAndACorruptOneGivesAFreshSave() {
        G.Start();
        CSaveGame save = new CSaveGame();
        save.data.iCoin = 42;
        save.data.ballSkin[3] = true;
        save.SaveToDisk();
        // The stored string must not contain a field name in plain form, showing that SaveToDisk
        // writes it encrypted.
        Assert.DoesNotContain("iCoin", PlayerPrefs.GetString(CSaveGame.PlayerPrefsKey, ""));
        CSaveGame loaded = CSaveGame.LoadFromDisk();
        Assert.Equal(42, loaded.data.iCoin);
        Assert.True(loaded.data.ballSkin[3]);

        // Decrypting with another key must throw. A corrupt stored string must instead load as a
        // fresh save with no coins and the first ball skin owned.
        Assert.ThrowsAny<Exception>(() => Etc.DecryptText(save.json, "another key"));
        PlayerPrefs.SetString(CSaveGame.PlayerPrefsKey, "not a save");
        loaded = CSaveGame.LoadFromDisk();
        Assert.Equal(0, loaded.data.iCoin);
        Assert.True(loaded.data.ballSkin[0]);
    }

    [Fact]
    public void Ids_MapEachAchievementToItsSlot() {
        string[] ids = {
            Ids.achievement_10_stage_clear, Ids.achievement_50_stage_clear, Ids.achievement_100_stage_clear,
            Ids.achievement_1000_stage_clear, Ids.achievement_mummy_zombie_100_kill, Ids.achievement_skeleton_zombie_100_kill,
            Ids.achievement_yellowcap_zombie_100_kill, Ids.achievement_redcap_zombie_100_kill
        };
        // The eight ids map to 0 through 7 in this order, and an unknown id falls back to 0, the
        // same slot as the first.
        for (int i = 0; i < ids.Length; i++) Assert.Equal(i, Ids.achievement_Idx(ids[i]));
        Assert.Equal(0, Ids.achievement_Idx("unknown"));
    }

    [Fact]
    public void Touch_MapsScreenPixelsOntoTheUi() {
        G.Start();
        // At the default 720 by 1280 screen, pixel offsets from the centre carry over one to one,
        // with y still growing upward. So the top-left pixel (0,1280) becomes (-360,640).
        Assert.Equal(new Vector2(0, 0), G.Game.calculateTargetPos(new Vector2(360, 640)));
        Assert.Equal(new Vector2(-360, 640), G.Game.calculateTargetPos(new Vector2(0, 1280)));
        Assert.Equal(new Vector2(360, -640), G.Game.calculateTargetPos(new Vector2(720, 0)));
    }

    [Theory]
    [InlineData(1440, 2880, 80, true)]
    [InlineData(720, 1280, 0, false)]
    public void BigScreen_RaisesTheCameraAndKeepsTheBannerInPlay(int width, int height, float cameraY, bool bBanner) {
        // The size is set before Start so the layout reads it. It is restored in finally so a
        // failing Start can't leave later tests on the big screen.
        UnityEngine.Screen.width = width;
        UnityEngine.Screen.height = height;
        try {
            G.Start();
            G.Play();
        } finally {
            UnityEngine.Screen.width = 720;
            UnityEngine.Screen.height = 1280;
        }
        Assert.Equal(cameraY, Camera.main.transform.localPosition.y);
        Assert.Equal(bBanner, MultiPlayMenuManager._instance.bannerView.bShown);
    }

    [Theory]
    [InlineData(-200, 152, 1, 0, -1, 0)]
    [InlineData(0, -20, 0, 1, 0, -1)]
    [InlineData(-400, -300, -1, 0, 1, 0)]
    public void Ball_BouncesOffTheFaceItMeetsAndOutOfAWall(float x, float y, float vx, float vy, float ex, float ey) {
        StartOnEmptyBoard();
        // This 100 hp zombie sits at local (0,152) and survives every hit. A ball at (-200,152)
        // moving right meets its left face. One at (0,-20) moving up meets its bottom face. One at
        // (-400,-300) moving left reaches a wall and should come back right.
        G.Put("Zombie", 3, 4, 100);
        GameObject g = G.GM.balls[0] as GameObject;
        g.SetActive(true);
        g.GetComponent<Ball>().Shoot(new Vector2(vx, vy), new Vector2(x, y));
        Host.Wait(0.2f);
        // Dividing by BALL_SPEED leaves the unit direction, which must match exactly after 0.2 s
        // of frames.
        Vector2 v = g.GetComponent<Rigidbody2D>().velocity / GameManager.BALL_SPEED;
        Assert.Equal(new Vector2(ex, ey), v);
    }
}
