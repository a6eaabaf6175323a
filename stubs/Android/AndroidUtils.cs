// Stand-in of the Java class com.eldavio.utils.AndroidUtils for running the game's scripts outside Unity (not its code): dialogs answer through UnitySendMessage, the rest is kept as state and printed.
using System;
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
        public static string InstalledApk;
        public static int RestartCount;
        public static readonly List<string[]> Notifications = new List<string[]>();   // title, content, seconds from now

        public static void setReceiveGameobject(string name) { Receiver = name; }
        public static void showDialog(string title, string message, string confirmLabel, string cancelLabel)
        {
            LastDialog = new[] { title, message, confirmLabel, cancelLabel };
            UnityPlayer.UnitySendMessage(Receiver, PressConfirm || cancelLabel == null ? "OnConfirmButtonClick" : "OnCancelButtonClick", "");
        }
        public static void lunchApp(string packageName) { }
        public static void restartApp(int delayMilliSec) { RestartCount++; Console.Error.WriteLine("AndroidUtils.restartApp: " + delayMilliSec + " ms"); }
        public static string getBundleId() { return "com.example.game"; }
        public static string getBundleVersion() { return "1.0"; }
        public static int getBundleVersionCode() { return 1; }
        public static void openUrl(string url) { }
        public static void showProgressDialog(string title, string message) { }
        public static void cancleProgressDialog() { }
        public static void installApk(string path) { InstalledApk = path; Console.Error.WriteLine("AndroidUtils.installApk: " + path); }
        public static void installApp(string path) { InstalledApk = path; Console.Error.WriteLine("AndroidUtils.installApp: " + path); }
        public static void registerLocalNotification() { }
        public static void setLocalNotification(string[] titles, string[] contents, int[] seconds)
        {
            for (int i = 0; i < titles.Length; i++)
            {
                Notifications.Add(new[] { titles[i], contents[i], seconds[i].ToString() });
                Console.Error.WriteLine("AndroidUtils.setLocalNotification: " + titles[i] + " | " + contents[i] + " | in " + seconds[i] + " s");
            }
        }
        public static void clearLocalNotification(int id, string tag) { Notifications.Clear(); Console.Error.WriteLine("AndroidUtils.clearLocalNotification"); }
    }
}
