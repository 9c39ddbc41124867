/*
 * Achievement, game-over and leaderboard checks that play real turns through G and Host. They then
 * read UI labels, saved progress and the leaderboard.txt file in the test's data folder. Several
 * tests restart on the same folder to check what was saved.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class ScoreTests {
    /// <summary>
    /// Owning and selecting skin 1 makes the next game start at wave 20, as ShopTests also expects,
    /// so the wave-ten achievement is already due.
    /// </summary>
    static void PlayFromWaveTwenty() {
        G.GM.bBallSkins[1] = true;
        G.GM.iBallSkinIDX = 1;
        G.Play();
    }

    [Fact]
    public void Achievement_PastWaveTenPaysAHundredAndShowsClear() {
        G.Start();
        PlayFromWaveTwenty();
        // Reaching it pays 100 coins, and the achievement screen then shows the first slot Clear
        // and the second still Lock.
        Assert.Equal(100, G.GM.iCoin);
        Host.Click("PauseButton");
        Host.Click("P_ExitButton");
        Assert.True(Host.Click("AchivementButton"));
        Assert.Equal("Clear", G.Text("Achivement1"));
        Assert.Equal("Lock", G.Text("Achivement2"));
        Assert.True(Host.Click("AchivementExitButton"));
        Assert.Equal(CGame.GameMode.Menu, G.Game.mode);
    }

    [Fact]
    public void Achievement_SignedOutPaysNothingUntilSignedInAgain() {
        G.Start();
        // The first LoginButton click in the shop signs the player out. The achievement is then
        // neither paid nor recorded until SignIn and one more turn.
        Host.Click("ShopButton");
        Host.Click("LoginButton");
        Host.Click("ShopExitButton");
        PlayFromWaveTwenty();
        Assert.Equal(0, G.GM.iCoin);
        Assert.False(MultiPlayMenuManager._instance.mProgress.data.mUnlockedAchievement[0]);
        MultiPlayMenuManager._instance.SignIn();
        G.Turn();
        Assert.Equal(100, G.GM.iCoin);
        Assert.True(MultiPlayMenuManager._instance.mProgress.data.mUnlockedAchievement[0]);
    }

    [Fact]
    public void Achievement_KillCoinsAreInThePauseSaveAfterTheTurn() {
        G.Start();
        G.Play();
        // A mummy kill count of 100 earns its achievement at the end of the turn. The pause event
        // must save those coins so a restart on the same folder shows them.
        G.GM.Acvs_Kill_Mummy = 100;
        G.Turn();
        int coins = G.GM.iCoin;
        Assert.True(coins >= 100);
        Engine.SendMessageAll("OnApplicationPause", true);
        G.Start(G.Dir);
        Assert.Equal("" + coins, G.Text("CoinText"));
    }

    [Fact]
    public void GameOver_StoresTheWaveReachedAndTheLostTurnIsNoNewBest() {
        G.Start();
        G.Play();
        G.Turn();
        // With the best at 1, losing at wave 2 to a 500 hp zombie in row 8 stores 2 as the best
        // and writes a Player entry scoring 2. After a restart, a second loss must change neither
        // the label nor the file.
        G.GM.iBestWave = 1;
        G.Put("Zombie", 0, 8, 500);
        G.Turn();
        string best = G.Text("Label_Best");
        string board = File.ReadAllText(Path.Combine(G.Dir, "leaderboard.txt"));
        Assert.Equal("2", best);
        Assert.Contains(";Player;2;", board);
        Host.Click("F_RestartButton");
        G.Turn();
        G.Put("Zombie", 0, 8, 500);
        G.Turn();
        Assert.Equal(best, G.Text("Label_Best"));
        Assert.Equal(board, File.ReadAllText(Path.Combine(G.Dir, "leaderboard.txt")));
    }

    [Fact]
    public void LeaderBoard_ListsTheNewBestAmongOthersAndSpringsBackToTheTop() {
        G.Start();
        Directory.CreateDirectory(G.Dir);
        // Bob at 0 and Alice at 30 surround the player's score of 2, so the rows must come out
        // highest score first, with the player ranked 2.
        File.WriteAllText(Path.Combine(G.Dir, "leaderboard.txt"), "YOUR_LEADERBOARD_ID;Bob;0;1\nYOUR_LEADERBOARD_ID;Alice;30;1\n");
        G.Play();
        G.Turn();
        G.Put("Zombie", 0, 8, 500);
        G.Turn();
        Host.Click("F_ExitButton");
        Assert.True(Host.Click("LeaderBoardButton"));
        Host.Click("LeaderBoardExitButton");
        // The board is opened a second time to check it still builds after being closed.
        Host.Click("LeaderBoardButton");
        Transform bar = GameObject.Find("LeaderBoard_Bar").transform;
        List<string> names = new List<string>();
        foreach (Transform entry in bar) names.Add(entry.Find("name").GetComponent<UILabel>().text);
        Assert.Equal(new[] { "Alice", "Player", "Bob" }, names);
        Assert.Equal("2", bar.GetChild(1).Find("rank").GetComponent<UILabel>().text);
        Assert.Equal("2", bar.GetChild(1).Find("score").GetComponent<UILabel>().text);

        // Each drag is followed by a second of frames so the bar has finished moving before its
        // position is read.
        Host.Drag(300, 800, 300, 500);
        Host.Wait(1);
        Assert.Equal(0, bar.localPosition.y, 1);
        Host.Drag(300, 500, 300, 800);
        Host.Wait(1);
        Assert.Equal(300, bar.localPosition.y, 1);
        Assert.True(Host.Click("LeaderBoardExitButton"));
        Assert.Equal(CGame.GameMode.Menu, G.Game.mode);
    }
}
