// The start: does Unity's part. It starts the server stand-in, points the engine stand-in at it,
// creates the first scene's root (GLController) and runs frames; typed lines stand in for the
// phone's screen, keys and touch: tree | click <path> | type <path> <text> (an input; on a popup list,
// picks that option) | drag <path> <dx> <dy> (a finger drag) | back (the back key) | shake |
// pause | resume (the app to the background and back) | frames <n> | quit.
// Start argument --uc-cancel: the first UC log-in answers cancelled (the player closed the UC window).
using System;
using System.IO;
using System.Linq;
using UnityEngine;

static class Program
{
    static void Main(string[] args)
    {
        if (args.Contains("--uc-cancel")) AndroidJava.UCGameSdkJava.CancelLogins = 1;
        var server = new GameServer.Server();
        Host.ServerUrl = server.Start();
        Host.DataPath = Path.Combine(Path.GetTempPath(), "game-play-data");
        Application.LoadLevel("GameLoader"); // the first scene: its root holds GLController
        Host.RunFrames(300);
        Console.WriteLine("ready: tree | click <path> | type <path> <text> | drag <path> <dx> <dy> | back | shake | pause | resume | frames <n> | quit");
        string line;
        while (!Host.QuitCalled && (line = Console.ReadLine()) != null) // Play ends once the game has quit
        {
            var w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            var go = w.Length > 1 ? Host.Find(w[1]) : null;
            var d = w.Length > 2 ? w[2].Split(' ', StringSplitOptions.RemoveEmptyEntries) : new string[0];
            switch (w[0])
            {
                case "quit": server.Stop(); return;
                case "tree": foreach (var r in Host.Roots) Print(r.transform, ""); break;
                case "frames": Host.RunFrames(int.Parse(w[1])); break;
                case "click" or "type" or "drag" when go == null: Console.WriteLine("no such object"); break;
                case "click": UICamera.Click(go); Host.RunFrames(20); break; // 1.25 s of game time: a 2-second message still shows
                case "type" when go.GetComponent("UIPopupList") is UIPopupList list: // a tap on the open list's row
                    if (w.Length > 2 && list.items.Contains(w[2])) { list.selection = w[2]; Host.RunFrames(20); }
                    else Console.WriteLine("options: " + string.Join(", ", list.items));
                    break;
                case "type": go.GetComponent<UIInput>().text = w.Length > 2 ? w[2] : ""; break;
                case "drag" when d.Length == 2 && float.TryParse(d[0], out var dx) && float.TryParse(d[1], out var dy):
                    UICamera.Drag(go, new Vector2(dx, dy)); Host.RunFrames(20); break;
                case "drag": Console.WriteLine("drag <path> <dx> <dy>"); break;
                case "back": Host.KeysDown.Add(KeyCode.Escape); Host.RunFrames(20); break;
                case "shake": Host.Acceleration = new Vector3(2f, 0, 0); Host.RunFrames(6); Host.Acceleration = Vector3.zero; Host.RunFrames(20); break;
                case "pause": Host.Pause(true); break; // no frames run while the app is in the background
                case "resume": Host.Pause(false); Host.RunFrames(20); break;
                default: Console.WriteLine("unknown command"); break;
            }
        }
        server.Stop();
    }

    static void Print(Transform t, string indent)
    {
        if (!t.gameObject.activeSelf) return;
        var label = t.gameObject.GetComponentsInChildren<UILabel>().FirstOrDefault(l => l.transform == t); // finds, never adds
        Console.WriteLine(indent + t.name + (label != null ? " \"" + label.text + "\"" : ""));
        foreach (Transform c in t) Print(c, indent + "  ");
    }
}
