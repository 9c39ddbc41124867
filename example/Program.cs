/*
 * Reads standard input line by line, drops empty and comment-only lines, echoes each command and
 * hands its words to Run, then prints the screen from Host. When input ends or after quit, every
 * object receives OnApplicationQuit before the program ends.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: builds the scene, then runs one command a line from standard input, printing the
/// screen after each. Every command but wait is followed by one second of frames.
/// </summary>
public static class Program {
    public static void Main(string[] args) {
        Scene.Build(args.Length > 0 ? args[0] : "data");
        Engine.Frame();
        Console.Write(Host.ScreenText());
        string line;
        while ((line = Console.ReadLine()) != null) {
            int hash = line.IndexOf('#');
            // Text from '#' onward is dropped, so "wait 2 # idle" splits to ["wait", "2"].
            string[] w = (hash >= 0 ? line.Substring(0, hash) : line).Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            Console.WriteLine("> " + string.Join(" ", w));
            if (!Run(w)) Console.WriteLine("? commands: click NAME, drag X1 Y1 X2 Y2, key Escape, wait SECONDS, pause, resume, quit");
            // Checked before printing, so quit ends the loop without another screen.
            if (Application.bQuit) break;
            Console.Write(Host.ScreenText());
        }
        Engine.SendMessageAll("OnApplicationQuit");
        Console.WriteLine("quit");
    }

    static bool Run(string[] w) {
        string cmd = w[0];
        // A known command with the wrong word count falls to the final else, which makes Main
        // print the usage line.
        if (cmd == "click" && w.Length == 2) {
            if (!Host.Click(w[1])) Console.WriteLine(w[1] + ": no visible, enabled button of that name");
        } else if (cmd == "drag" && w.Length == 5) {
            Host.Drag(Num(w[1]), Num(w[2]), Num(w[3]), Num(w[4]));
        } else if (cmd == "key" && w.Length == 2 && Enum.TryParse(w[1], out KeyCode key)) {
            Host.Key(key);
        } else if (cmd == "wait" && w.Length == 2) {
            Host.Wait(Num(w[1]));
            // Returns before the shared Host.Wait(1) below, so wait adds no extra second.
            return true;
        } else if (cmd == "pause" || cmd == "resume") {
            Engine.SendMessageAll("OnApplicationPause", cmd == "pause");
        } else if (cmd == "quit") {
            Application.Quit();
            return true;
        } else {
            return false;
        }
        Host.Wait(1);
        return true;
    }

    /// <summary>
    /// The invariant culture makes '.' the decimal mark; text that is not a number throws
    /// FormatException, which nothing here catches.
    /// </summary>
    static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
}
