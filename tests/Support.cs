/*
 * Test helpers that start the scene in a data folder, drive clicks, drags and frames through Host
 * and Engine, and place prefabs straight into GameManager's block grid. Parallel runs are turned
 * off because every test shares the static Dir, the game singletons, PlayerPrefs and the screen
 * size.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's scene in a fresh data folder and drives it as a player would.</summary>
static class G {
    /// <summary>
    /// Folder of the current run. Passing it back to Start reloads the progress saved there.
    /// </summary>
    public static string Dir;
    public static GameManager GM { get { return GameManager._Instantiate; } }
    public static CGame Game { get { return CGame._Instantiate; } }

    public static void Start(string dir = null, int seed = 7) {
        // A new GUID folder per run keeps saves and leaderboard files from carrying over between
        // tests.
        Dir = dir ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        // The fixed default seed makes random rows the same on every run.
        UnityEngine.Random.InitState(seed);
        Scene.Build(Dir);
        Engine.Frame();
    }

    public static void Play() {
        Host.Click("PlayButton");
        Host.Wait(1);
    }

    public static string Text(string name) { return GameObject.Find(name).GetComponent<UILabel>().text; }

    public static bool Shown(string name) {
        GameObject g = GameObject.Find(name);
        return g != null && Host.OnScreen(g);
    }

    /// <summary>Fires a volley and runs frames until the turn is over.</summary>
    public static void Turn(float x2 = 250) {
        Host.Drag(360, 900, x2, 300);
        // The 6000-frame cap stops a turn that never settles from hanging the test. Otherwise
        // frames run until nothing is shooting or moving down.
        for (int i = 0; i < 6000 && (GM.bShoot || GM.bDownBlock); i++) Engine.Frame();
    }

    public static GameObject Put(string prefab, int x, int y, int hp = 1) {
        GameObject g = UnityEngine.Object.Instantiate(Resources.Load("Prefeb/" + prefab) as GameObject, Vector3.zero, Quaternion.identity, GM.g_BlocksParent.transform);
        // Cells are 100 units apart and y grows downward, so cell (3,4) lands at (0,152).
        g.transform.localPosition = new Vector2(-300 + 100 * x, 552 - 100 * y);
        GM.g_Blocks[x, y] = g;
        if (g.GetComponent<Block>() != null) {
            g.GetComponent<Block>().setIdx(x, y);
            g.GetComponent<Block>().SetHp(hp, false);
        }
        if (g.GetComponent<Bomb>() != null) g.GetComponent<Bomb>().SetIDX(x, y);
        return g;
    }

    public static void ClearBoard() {
        GM.ClearBlocks();
        // A new array drops references to the cleared blocks, and the frame lets their removal
        // finish.
        GM.g_Blocks = new GameObject[GameManager.MAX_WIDTH_CELL, GameManager.MAX_HEIGHT_CELL];
        Engine.Frame();
    }

    public static int Count(string[,] board, int row, Predicate<string> match) {
        int n = 0;
        for (int x = 0; x < board.GetLength(0); x++) {
            if (match(board[x, row])) n++;
        }
        return n;
    }

    /// <summary>
    /// Board cells hold a number, possibly negative, for a zombie and "." when empty.
    /// </summary>
    public static bool IsZombie(string cell) { return char.IsDigit(cell[0]) || cell[0] == '-'; }
}
