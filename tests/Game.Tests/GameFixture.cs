// The game as the start runs it, shared by every test: the server stand-in, the engine stand-in pointed at it,
// the first scene loaded and the player's way in to the main page. Helpers stand for the host (frames, taps).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture> { }

    public class GameFixture : IDisposable
    {
        public readonly GameServer.Server Server = new GameServer.Server();

        public GameFixture()
        {
            Host.ResourcesPath = Path.GetFullPath(Path.Combine(SourceDir(), "../../001_UI/Resources"));
            Host.DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Host.ServerUrl = Server.Start();
            Launch();
        }

        /// <summary>The first scene loaded (as at a restart), the log-in, the notice closed, the first server entered.</summary>
        public void Launch()
        {
            Restart();
            Until(() => UnityEngine.Object.FindObjectsOfType(typeof(UI.Login.ServerInfoController)).Length > 0, 2000);
            CloseNotice();
            Tap("Login/ControllerServerInfo/ButtonEnterGame");
            Until(() => MainPageController.Instance != null, 2000);
        }

        /// <summary>The first scene loaded again, as after a restart (which also clears what the statics remember).</summary>
        public void Restart()
        {
            foreach (TouchEffect t in UnityEngine.Object.FindObjectsOfType(typeof(TouchEffect))) UnityEngine.Object.Destroy(t.gameObject);
            Navigation.currentPageName = string.Empty;
            Application.LoadLevel("GameLoader");
            Host.Frame();
        }

        static string SourceDir([System.Runtime.CompilerServices.CallerFilePath] string file = "") => Path.GetDirectoryName(file);

        /// <summary>Runs frames until the condition holds (at most max frames); true if it held.</summary>
        public bool Until(Func<bool> condition, int max = 400)
        {
            for (int i = 0; i < max && !condition(); i++) Host.Frame();
            return condition();
        }

        /// <summary>Back to the main page with nothing over it, whatever an earlier test left: each test class starts here.</summary>
        public void Home()
        {
            Time.timeScale = 1;
            PopupSystemConfirm.Dispose();
            PopupInfo.RemoveAll();
            foreach (var r in Host.Roots.ToArray())
            {
                if (r == null) continue;
                if (r.GetComponent<Battle.BattleController>() != null) UnityEngine.Object.DestroyImmediate(r);
                else foreach (var w in r.GetComponentsInChildren<PopupWindow>(true)) UnityEngine.Object.Destroy(w.gameObject);
            }
            Frames(4);
            var nav = Find("Navigation");
            if (nav != null && !nav.activeSelf) nav.SetActive(true);
            if (Navigation.Instance == null) { Launch(); return; }
            Navigation.Instance.DisplayMainPage();
            Until(() => MainPageController.Instance != null, 200);
        }

        /// <summary>The player closes the system notice the log-in shows.</summary>
        public void CloseNotice()
        {
            Until(() => UnityEngine.Object.FindObjectsOfType(typeof(UI.SystemNotice.SystemNoticeMainController)).Length > 0, 60);
            foreach (UI.SystemNotice.SystemNoticeMainController n in UnityEngine.Object.FindObjectsOfType(typeof(UI.SystemNotice.SystemNoticeMainController)))
                Tap(n.transform.Find("CloseBtn").gameObject, 4);
        }

        public void Frames(int n = 40) => Host.RunFrames(n);

        /// <summary>A tap on the object, as UICamera delivers it, then frames.</summary>
        public void Tap(GameObject go, int frames = 40) { UICamera.Click(go); Frames(frames); }

        /// <summary>A tap on the object at the path (as Play's click takes it), then frames.</summary>
        public void Tap(string path, int frames = 40) => Tap(Find(path) ?? throw new ArgumentException("no object at " + path), frames);

        /// <summary>From the main page, the activity hub opened by the bottom bar, then its entry (e.g. "TowerBtn") if given.</summary>
        public void OpenActivity(string entry)
        {
            Tap("Navigation/BottomBtns/BtnHome");
            Tap("Navigation/BottomBtns/BtnActivity");
            if (entry != null) Tap("Navigation/ContentPanel/ActivityMainPage(Clone)/ActivityList/" + entry);
        }

        /// <summary>An object by its path from a root, e.g. "Navigation/ContentPanel".</summary>
        public GameObject Find(string path) => Host.Find(path);

        /// <summary>The requests the server got from mark on (mark = Server.Requests.Count before the action).</summary>
        public List<GameServer.Request> Sent(int mark, string service = null) =>
            Server.Requests.Skip(mark).Where(r => service == null || r.Service + "." + r.Method == service).ToList();

        /// <summary>Every active label text under the object.</summary>
        public string Texts(GameObject go) =>
            string.Join("|", go.GetComponentsInChildren<UILabel>().Select(l => l.text));

        /// <summary>How many of the item the player's bag holds (0 when none).</summary>
        public static int Held(string itemId) => Common.GlobalData.Player.BackpackItem.TryGetValue(itemId, out var b) ? b.Num : 0;

        public void Dispose() => Server.Stop();
    }
}
