/*
 * Drives the game from outside: each input helper sets a click, key or touch and then advances
 * whole frames through Engine.Frame, so its effect has been processed by the time the call
 * returns. ScreenText reads the result back as text. It prints every visible panel under the UI
 * root with its labels and buttons, then the board grid when Play is active, then the animations
 * played since the previous call. Visibility comes from OnScreen, which checks only horizontal
 * position, so panels parked beside the screen count as hidden even when active.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The host's side of the engine: runs frames, feeds clicks, drags and keys, and prints the screen.
/// </summary>
public static class Host {
    public static void Wait(float seconds) {
        // Sixty frames a second, rounded: 0.5 s gives 30 frames and 0.01 s gives one.
        int frames = (int)Math.Round(seconds * 60);
        for (int i = 0; i < frames; i++) Engine.Frame();
    }

    /// <summary>Clicks the visible button of that name; false when there is none or it is disabled.</summary>
    public static bool Click(string name) {
        GameObject g = GameObject.Find(name);
        UIButton button = g == null || !OnScreen(g) ? null : g.GetComponent<UIButton>();
        bool bClicked = button != null && button.Click();
        // The frame runs even when nothing was clicked, so time advances either way.
        Engine.Frame();
        return bClicked;
    }

    public static void Key(KeyCode key) {
        // The key is queued for the frame that runs next.
        Input.PressKey(key);
        Engine.Frame();
    }

    /// <summary>
    /// A drag in screen pixels from the bottom left: on a visible list it scrolls the list, else it
    /// is a touch pressed at the start, moved over ten frames and released at the end.
    /// </summary>
    public static void Drag(float x1, float y1, float x2, float y2) {
        UIDragScrollView entry = Visible<UIDragScrollView>();
        UIScrollView list = entry != null ? entry.scrollView : Visible<UIScrollView>();
        if (list != null) {
            // Converts pixels to UI units on a 1280-tall scale, split into ten steps: on a
            // 1280-pixel screen a 200-pixel drag up moves 20 units a step.
            float fStep = (y2 - y1) * 1280f / UnityEngine.Screen.height / 10;
            for (int i = 0; i < 10; i++) {
                list.Drag(fStep);
                Engine.Frame();
            }
            // Release leaves the list where the drag ended rather than springing back.
            list.Release();
            Engine.Frame();
            return;
        }
        // The first held call after a release counts as a press.
        Input.SetMouse(true, new Vector3(x1, y1, 0));
        Engine.Frame();
        for (int i = 1; i <= 10; i++) {
            // At i = 10 the touch reaches (x2, y2) exactly, so the release below happens where the
            // last move ended.
            Input.SetMouse(true, new Vector3(x1 + (x2 - x1) * i / 10, y1 + (y2 - y1) * i / 10, 0));
            Engine.Frame();
        }
        Input.SetMouse(false, new Vector3(x2, y2, 0));
        Engine.Frame();
    }

    static T Visible<T>() where T : Component {
        GameObject g = Engine.Find(o => o.GetComponent<T>() != null && OnScreen(o));
        return g == null ? null : g.GetComponent<T>();
    }

    /// <summary>Whether the object lies within the screen's width (panels wait beside it).</summary>
    public static bool OnScreen(GameObject g) {
        // Only world x is checked: objects with |x| below 0.5625 count, and y is ignored.
        return Math.Abs(g.transform.position.x) < 360f / 640f;
    }

    /// <summary>The board as 7 columns x 10 rows: HP, + extra ball, $ coin, * bomb, . empty.</summary>
    public static string[,] Board() {
        string[,] cells = new string[GameManager.MAX_WIDTH_CELL, GameManager.MAX_HEIGHT_CELL];
        for (int x = 0; x < cells.GetLength(0); x++) {
            for (int y = 0; y < cells.GetLength(1); y++) cells[x, y] = ".";
        }
        Transform blocks = GameManager._Instantiate.g_BlocksParent.transform;
        for (int i = 0; i < blocks.childCount; i++) {
            GameObject g = blocks.GetChild(i).gameObject;
            // Maps local x from -300 to 300 onto columns 0 to 6, and local y from 552 down to -348
            // onto rows 0 to 9; positions off the grid are skipped. A zombie wins over any tag.
            int x = (int)Math.Round((g.transform.localPosition.x + 300) / 100);
            int y = (int)Math.Round((552 - g.transform.localPosition.y) / 100);
            if (x < 0 || y < 0 || x >= cells.GetLength(0) || y >= cells.GetLength(1)) continue;
            Block b = g.GetComponent<Block>();
            if (b != null) cells[x, y] = "" + b.GetHp();
            else if (g.tag == "ADDBALL") cells[x, y] = "+";
            else if (g.tag == "COIN") cells[x, y] = "$";
            else if (g.tag == "BOMB") cells[x, y] = "*";
        }
        return cells;
    }

    /// <summary>
    /// Marker objects are printed by name alone; objects in hidden are skipped together with all of
    /// their children.
    /// </summary>
    static readonly HashSet<string> markers = new HashSet<string> { "HandGuide", "FastButton", "NextBall" };
    static readonly HashSet<string> hidden = new HashSet<string> { "Blocks", "Balls", "Player" };

    /// <summary>The visible panels with their labels, buttons and markers, the animations played since the last call, and in Play the board.</summary>
    public static string ScreenText() {
        StringBuilder sb = new StringBuilder();
        foreach (Transform panel in Scene.uiRoot.transform) PrintPanel(panel.gameObject, sb);
        if (CGame._Instantiate.g_Play.activeInHierarchy) {
            string[,] cells = Board();
            for (int y = 0; y < cells.GetLength(1); y++) {
                // Each cell is padded to four characters and printed row by row, top row first.
                for (int x = 0; x < cells.GetLength(0); x++) sb.Append(cells[x, y].PadLeft(4));
                sb.AppendLine();
            }
            sb.AppendLine("Player x=" + Math.Round(GameManager._Instantiate.g_Player.transform.localPosition.x));
        }
        StringBuilder played = new StringBuilder();
        foreach (Transform panel in Scene.uiRoot.transform) CollectAnimations(panel.gameObject, played);
        // Reading the played lists also clears them, so each call reports only the animations that
        // are new since the previous call.
        CollectAnimations(GameManager._Instantiate.g_Player, played);
        if (played.Length > 0) sb.AppendLine("animations:" + played);
        return sb.ToString();
    }

    static void PrintPanel(GameObject panel, StringBuilder sb) {
        // Inactive, off-screen or childless panels print nothing.
        if (!panel.activeInHierarchy || !OnScreen(panel) || panel.transform.childCount == 0) return;
        StringBuilder line = new StringBuilder("[" + panel.name + "]");
        List<GameObject> subPanels = new List<GameObject>();
        foreach (Transform t in panel.transform) PrintWidgets(t.gameObject, line, subPanels);
        sb.AppendLine(line.ToString());
        // Pause and Fail subtrees print as their own lines after the parent panel's line, and they
        // go through the same checks.
        foreach (GameObject sub in subPanels) PrintPanel(sub, sb);
    }

    static void PrintWidgets(GameObject g, StringBuilder line, List<GameObject> subPanels) {
        if (!g.activeInHierarchy || hidden.Contains(g.name)) return;
        if (g.name == "Pause" || g.name == "Fail") { subPanels.Add(g); return; }
        UILabel label = g.GetComponent<UILabel>();
        UISprite sprite = g.GetComponent<UISprite>();
        // Only the first matching kind is printed, in this order: label text, button with its
        // sprite, marker, scroll view with its rounded y.
        if (label != null) line.Append("  " + g.name + "=" + label.text);
        else if (g.GetComponent<UIButton>() != null) line.Append("  " + g.name + (sprite != null ? "(" + sprite.spriteName + ")" : ""));
        else if (markers.Contains(g.name)) line.Append("  " + g.name);
        else if (g.GetComponent<UIScrollView>() != null) line.Append("  " + g.name + "(y=" + Math.Round(g.transform.localPosition.y) + ")");
        // Children are searched whatever kind their parent was.
        foreach (Transform t in g.transform) PrintWidgets(t.gameObject, line, subPanels);
    }

    static void CollectAnimations(GameObject g, StringBuilder played) {
        Animation ani = g.GetComponent<Animation>();
        if (ani != null) {
            // Each clip appears as " object.clip". The search also visits inactive children.
            foreach (string clip in ani.played) played.Append(" " + g.name + "." + clip);
            ani.played.Clear();
        }
        foreach (Transform t in g.transform) CollectAnimations(t.gameObject, played);
    }
}
