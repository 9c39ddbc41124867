/*
 * xUnit tests that play the game through the stub engine and check what a player would see. Each
 * test starts with G.Start(), and most then call G.Play(). The tests drive the game with
 * Input.SetMouse and Engine.Frame or with Host calls. They then check the game mode, label texts
 * and the board from Host.Board(). The board is indexed [column, row], 7 by 10 as the loops show.
 * Engine, Input, Time and PlayerPrefs are static, so state lives across calls; xUnit runs the
 * tests of one class one at a time, not in parallel.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class PlayTests {
    [Fact]
    public void Start_FreshSaveShowsTheMenu() {
        G.Start();
        Assert.Equal(CGame.GameMode.Menu, G.Game.mode);
        Assert.True(G.Shown("PlayButton"));
        Assert.False(G.Shown("Wave"));
    }

    [Fact]
    public void PlayButton_StartsARunFromTheSelectedSkin() {
        G.Start();
        G.Play();
        Assert.Equal(CGame.GameMode.Play, G.Game.mode);
        Assert.Equal("1", G.Text("Wave"));
        Assert.Equal("1", G.Text("BallCount"));
        string[,] board = Host.Board();
        Assert.Equal(1, G.Count(board, 2, c => c == "+"));
        Assert.True(G.Count(board, 2, c => c == "1") >= 1);

        // The restart reads the skin index set here: the test expects index 1 to begin at wave 20
        // with 20 balls, where the default run began at 1.
        G.GM.iBallSkinIDX = 1;
        Host.Click("PauseButton");
        Host.Click("P_RestartButton");
        Host.Wait(1);
        Assert.Equal("20", G.Text("Wave"));
        Assert.Equal("20", G.Text("BallCount"));
    }

    [Fact]
    public void Drag_AimsFiresOneBallEveryStepAndMovesThePlayerToTheFirstLanding() {
        G.Start();
        G.Play();
        G.GM.iAddBallCount = 4;
        string[,] before = Host.Board();
        // Screen pixels count from the bottom left, so this drag goes left and down, and the check
        // below expects the shot to go right, against the drag.
        Input.SetMouse(true, new Vector3(360, 900, 0));
        Engine.Frame();
        Input.SetMouse(true, new Vector3(250, 300, 0));
        Engine.Frame();
        Assert.True(G.GM.g_LineParent.activeSelf);
        Assert.True(G.GM.g_Player.GetComponent<Player>().ShootVelo().x > 0);
        Input.SetMouse(false, new Vector3(250, 300, 0));
        Engine.Frame();

        // A launch shows as a frame where the BallCount text changes. With iAddBallCount at 4 the
        // test expects five of them.
        List<int> launches = new List<int>();
        string count = G.Text("BallCount");
        for (int f = 0; f < 60; f++) {
            Engine.Frame();
            if (G.Text("BallCount") != count) launches.Add(f);
            count = G.Text("BallCount");
        }
        Assert.Equal(5, launches.Count);
        // Each frame adds 1/60 s against fixed steps of 0.02 s, so a fixed step runs on 50 of
        // every 60 frames. A launch every few fixed steps therefore lands a frame early or late,
        // which the 8 to 11 frame range allows.
        for (int i = 1; i < launches.Count; i++) Assert.InRange(launches[i] - launches[i - 1], 8, 11);

        // This allows up to 6000 frames, 100 s of game time, for the volley to end. The player
        // must then stand at the next ball's x, which is not 0.
        for (int i = 0; i < 6000 && G.GM.bShoot; i++) Engine.Frame();
        Assert.True(G.Count(Host.Board(), 2, G.IsZombie) < G.Count(before, 2, G.IsZombie));
        float x = G.GM.g_Player.transform.localPosition.x;
        Assert.NotEqual(0, x);
        Assert.Equal(G.GM.g_NextBall.transform.localPosition.x, x);
    }

    [Fact]
    public void CoinTakenByABall_CountsUpOnCoinTextAtOnce() {
        G.Start();
        G.Play();
        G.Put("Coin", 3, 7);
        Host.Drag(360, 900, 360, 300);
        // This allows up to 600 frames, 10 s, for the coin to be taken. A quarter second later the
        // volley is still going, yet CoinText already reads 1.
        for (int i = 0; i < 600 && G.GM.iCoin == 0; i++) Engine.Frame();
        Host.Wait(0.25f);
        Assert.True(G.GM.bShoot);
        Assert.Equal("1", G.Text("CoinText"));
    }

    [Fact]
    public void TurnEnd_SpawnsARowAndStepsTheRowsDown() {
        G.Start();
        G.Play();
        string[,] before = Host.Board();
        G.Turn();
        string[,] after = Host.Board();
        // Rows step down by one as y grows: a filled cell on row 3 after the turn needs a filled
        // cell above it on row 2 before. Row 2 then holds the new row, with one "+".
        for (int x = 0; x < 7; x++) {
            if (after[x, 3] != ".") Assert.NotEqual(".", before[x, 2]);
        }
        Assert.Equal(1, G.Count(after, 2, c => c == "+"));
        Assert.Equal("2", G.Text("Wave"));
        Assert.Equal("2", G.Text("BestText"));
    }

    [Fact]
    public void GameOver_PaysOnceCountsUpPostsAndContinuesOnceByVideo() {
        G.Start();
        G.Play();
        G.Put("Zombie", 0, 8, 500);
        G.Put("Zombie", 1, 8, 500);
        int coins = G.GM.iCoin;
        // The zombies on row 8 end the run. The ending shows the wave and "+1" while F_CoinText
        // still holds the old count until the count-up second has passed.
        G.Turn(100);
        Assert.Equal(CGame.GameMode.Ending, G.Game.mode);
        Assert.Equal("2", G.Text("NowWave_Label"));
        Assert.Equal("+1", G.Text("Label_Coin"));
        Assert.Equal("" + coins, G.Text("F_CoinText"));
        Host.Wait(1);
        Assert.Equal(coins + 1, G.GM.iCoin);
        Assert.Equal("" + G.GM.iCoin, G.Text("F_CoinText"));
        Assert.Contains(";Player;", File.ReadAllText(Path.Combine(G.Dir, "leaderboard.txt")));

        // The first ending offers a continue by video, which clears rows 5 to 9 of zombies. The
        // second ending of the same run hides that button.
        Assert.True(Host.Click("F_WatchContinueButton"));
        Assert.Equal(CGame.GameMode.Play, G.Game.mode);
        for (int y = 5; y < 10; y++) Assert.Equal(0, G.Count(Host.Board(), y, G.IsZombie));

        G.Put("Zombie", 3, 8, 500);
        G.Turn(100);
        Assert.Equal(CGame.GameMode.Ending, G.Game.mode);
        Assert.False(G.Shown("F_WatchContinueButton"));
        Assert.True(Host.Click("F_RestartButton"));
        Assert.Equal(CGame.GameMode.Play, G.Game.mode);

        G.Put("Zombie", 3, 8, 500);
        G.Turn(100);
        Assert.True(Host.Click("F_ExitButton"));
        Assert.Equal(CGame.GameMode.Menu, G.Game.mode);
    }

    [Fact]
    public void VideoContinue_IsSavedWithoutTheZombiesItKilled() {
        G.Start();
        G.Play();
        G.Put("Zombie", 0, 8, 500);
        G.Turn(100);
        string wave = G.Text("Wave");
        Host.Click("F_WatchContinueButton");
        // The pause message saves the game, and G.Start(G.Dir) reloads it. The continue must stay
        // spent after the reload, with rows 5 to 9 still clear.
        Engine.SendMessageAll("OnApplicationPause", true);

        G.Start(G.Dir);
        Assert.Equal(CGame.GameMode.Play, G.Game.mode);
        Assert.Equal(wave, G.Text("Wave"));
        for (int y = 5; y < 10; y++) Assert.Equal(0, G.Count(Host.Board(), y, G.IsZombie));
        G.Put("Zombie", 3, 8, 500);
        G.Turn(100);
        Assert.Equal(CGame.GameMode.Ending, G.Game.mode);
        Assert.False(G.Shown("F_WatchContinueButton"));
    }

    [Fact]
    public void Pause_ShowsLabelsFlipsSoundContinuesRestartsAndExits() {
        G.Start();
        G.Play();
        G.Turn();
        Assert.True(Host.Click("PauseButton"));
        // With timeScale 0, Engine.Frame runs no fixed steps and sets deltaTime to 0.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("2", G.Text("PNow_Text"));
        Assert.Equal("2", G.Text("PBest_Text"));
        Assert.True(Host.Click("P_SoundButton"));
        Assert.False(SoundManager._Instantiate.bVolum);
        Assert.Equal("sound off", G.Game.U_Pause_Sound.spriteName);
        Assert.True(Host.Click("P_ContinueButton"));
        Assert.Equal(CGame.GameMode.Play, G.Game.mode);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(G.Shown("P_ContinueButton"));

        Host.Click("PauseButton");
        Assert.True(Host.Click("P_RestartButton"));
        Host.Wait(1);
        Assert.Equal("1", G.Text("Wave"));

        Host.Click("PauseButton");
        Assert.True(Host.Click("P_ExitButton"));
        Assert.Equal(CGame.GameMode.Menu, G.Game.mode);
        // The sound turned off in the pause screen is kept in the saved progress after exit.
        Assert.False(MultiPlayMenuManager._instance.mProgress.data.bVolum);
    }

    [Fact]
    public void FastButton_ShowsAfterTwoSecondsOfShootingAndSpeedsTheVolleyUp() {
        G.Start();
        G.Play();
        G.GM.iAddBallCount = 29;
        Host.Drag(360, 900, 250, 300);
        // At 1.5 s of shooting FastButton is still hidden; by 2.5 s it shows. Clicking it sets
        // timeScale to 2, so each frame adds 2/60 s and about 100 fixed steps run per 60 frames.
        Host.Wait(1.5f);
        Assert.False(G.Shown("FastButton"));
        Host.Wait(1);
        Assert.True(Host.Click("FastButton"));
        Assert.Equal(2f, Time.timeScale);
        // This waits out the volley and the block drop, after which the speed-up must be undone
        // and the button hidden.
        for (int i = 0; i < 6000 && (G.GM.bShoot || G.GM.bDownBlock); i++) Engine.Frame();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(G.Shown("FastButton"));
    }

    [Fact]
    public void PauseInPlay_SavesAndTheNextStartResumesAtTheTurnStart() {
        G.Start();
        G.Play();
        G.Turn();
        G.Turn(300);
        string[,] board = Host.Board();
        for (int cx = 0; cx < 7; cx++) {
            for (int cy = 0; cy < 10; cy++) {
                // Cells shown as "$" are blanked in the expected board: the resumed board must
                // have "." there.
                if (board[cx, cy] == "$") board[cx, cy] = ".";
            }
        }
        string wave = G.Text("Wave");
        float x = G.GM.g_Player.transform.localPosition.x;
        Host.Drag(360, 900, 250, 300);
        // The save is made mid-drag, yet the reload must match the wave, player x and board taken
        // before the drag, that is, the turn start.
        Engine.SendMessageAll("OnApplicationPause", true);

        G.Start(G.Dir);
        Assert.Equal(CGame.GameMode.Play, G.Game.mode);
        Assert.Equal(wave, G.Text("Wave"));
        Assert.Equal(x, G.GM.g_Player.transform.localPosition.x);
        Assert.Equal(board, Host.Board());
    }

    [Fact]
    public void BackKey_ClosesEachScreenAndQuitsFromTheMenu() {
        G.Start();
        Host.Click("ShopButton");
        Host.Key(KeyCode.Escape);
        Assert.Equal(CGame.GameMode.Menu, G.Game.mode);
        G.Play();
        Host.Key(KeyCode.Escape);
        Assert.Equal(CGame.GameMode.Pause, G.Game.mode);
        Host.Key(KeyCode.Escape);
        Assert.Equal(CGame.GameMode.Play, G.Game.mode);
        G.Put("Zombie", 0, 8, 500);
        G.Turn();
        Host.Key(KeyCode.Escape);
        Assert.Equal(CGame.GameMode.Menu, G.Game.mode);
        // The file is removed first, so its presence after the Escape from the menu shows that
        // quitting writes prefs.json again.
        File.Delete(Path.Combine(G.Dir, "prefs.json"));
        Host.Key(KeyCode.Escape);
        Assert.True(Application.bQuit);
        Assert.True(File.Exists(Path.Combine(G.Dir, "prefs.json")));
    }

    [Fact]
    public void HandGuide_ShowsAfterThreeSecondsIdleAndHidesOnAim() {
        G.Start();
        G.Play();
        // The guide stays hidden at 2 s of idle and shows by 3.5 s. A press and a drag then hide
        // it within the following frames.
        Host.Wait(2);
        Assert.False(G.Shown("HandGuide"));
        Host.Wait(1.5f);
        Assert.True(G.Shown("HandGuide"));
        Input.SetMouse(true, new Vector3(360, 900, 0));
        Engine.Frame();
        Input.SetMouse(true, new Vector3(250, 300, 0));
        Engine.Frame();
        Engine.Frame();
        Assert.False(G.Shown("HandGuide"));
    }
}
