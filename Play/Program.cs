// The start: does Unity's part. It starts the server stand-in, points the engine stand-in at it,
// creates the first scene's root (GLController) and runs frames; typed lines stand in for the
// phone's screen and touch: tree | click <path> | type <path> <text> | frames <n> | quit
using System;
using System.IO;
using System.Linq;
using UnityEngine;

static class Program
{
    static void Main(string[] args)
    {
        var server = new GameServer.Server();
        Host.ServerUrl = server.Start();
        Host.DataPath = Path.Combine(Path.GetTempPath(), "game-play-data");
        Application.LoadLevel("GameLoader"); // the first scene: its root holds GLController
        Host.RunFrames(300);
        Console.WriteLine("ready: tree | click <path> | type <path> <text> | frames <n> | quit");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            var go = w.Length > 1 ? Host.Find(w[1]) : null;
            switch (w[0])
            {
                case "quit": server.Stop(); return;
                case "tree": foreach (var r in Host.Roots) Print(r.transform, ""); break;
                case "frames": Host.RunFrames(int.Parse(w[1])); break;
                case "click" when go == null: case "type" when go == null: Console.WriteLine("no such object"); break;
                case "click": UICamera.Click(go); Host.RunFrames(20); break; // 1.25 s of game time: a 2-second message still shows
                case "type": go.GetComponent<UIInput>().text = w.Length > 2 ? w[2] : ""; break;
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
