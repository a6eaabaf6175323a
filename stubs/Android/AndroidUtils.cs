// Stand-in of the Java class com.eldavio.utils.AndroidUtils for running the game's scripts outside Unity (not its code): dialogs answer through UnitySendMessage, the rest is kept as state.
using System.Collections.Generic;
using UnityEngine;

namespace AndroidJava
{
    [JavaClass("com.eldavio.utils.AndroidUtils")]
    public static class AndroidUtils
    {
        public static string Receiver = "_androidutil_";
        public static bool PressConfirm = true;   // the button the "user" presses on a confirm dialog (an alert has only confirm)
        public static string[] LastDialog;        // title, message, confirm label, cancel label
        public static string BundleId = "com.example.game", BundleVersion = "1.0", LaunchedApp, OpenedUrl, InstalledApk;
        public static int BundleVersionCode = 1, RestartCount;
        public static string[] ProgressDialog;    // title, message while shown
        public static readonly List<string[]> Notifications = new List<string[]>();   // title, content, seconds from now

        public static void setReceiveGameobject(string name) { Receiver = name; }
        public static void showDialog(string title, string message, string confirmLabel, string cancelLabel)
        {
            LastDialog = new[] { title, message, confirmLabel, cancelLabel };
            UnityPlayer.UnitySendMessage(Receiver, PressConfirm || cancelLabel == null ? "OnConfirmButtonClick" : "OnCancelButtonClick", "");
        }
        public static void lunchApp(string packageName) { LaunchedApp = packageName; }
        public static void restartApp(int delayMilliSec) { RestartCount++; }
        public static string getBundleId() { return BundleId; }
        public static string getBundleVersion() { return BundleVersion; }
        public static int getBundleVersionCode() { return BundleVersionCode; }
        public static void openUrl(string url) { OpenedUrl = url; }
        public static void showProgressDialog(string title, string message) { ProgressDialog = new[] { title, message }; }
        public static void cancleProgressDialog() { ProgressDialog = null; }
        public static void installApk(string path) { InstalledApk = path; }
        public static void installApp(string path) { InstalledApk = path; }
        public static void registerLocalNotification() { }
        public static void setLocalNotification(string[] titles, string[] contents, int[] seconds)
        {
            for (int i = 0; i < titles.Length; i++) Notifications.Add(new[] { titles[i], contents[i], seconds[i].ToString() });
        }
        public static void clearLocalNotification(int id, string tag) { Notifications.Clear(); }
    }
}
