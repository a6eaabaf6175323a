// Stand-in of the UC game SDK's Java class for running the game's scripts outside Unity (not the SDK's code): answers through UnitySendMessage as the Java side does.
using System.Collections.Generic;
using UnityEngine;

namespace AndroidJava
{
    [JavaClass("cn.uc.gamesdk.unity3d.UCGameSdk")]
    public static class UCGameSdkJava
    {
        public static string Receiver = "_uc_";
        public static string Sid = "uc-test-sid";   // the plain test account's session
        public static bool LoggedIn;
        public static int CancelLogins;             // so many log-ins to come answer cancelled, as when the player closes the UC window

        static void Answer(string type, int code, object data)
        {
            UnityPlayer.UnitySendMessage(Receiver, "OnUCGameSdkCallback",
                fastJSON.JSON.Instance.ToJSON(new Dictionary<string, object> { { "callbackType", type }, { "code", code }, { "data", data } }));
        }

        public static void setReceiveMsgGoName(string goName) { Receiver = goName; }
        public static void setLogLevel(int level) { }
        public static void setOrientation(int orientation) { }
        public static void setLoginUISwitch(int loginUi) { }
        public static void initSDK(bool debug, int cpId, int gameId, int serverId, string serverName, bool enablePayHistory, bool enableLogout) { Answer("InitSDK", 0, "init success"); }
        public static void login(bool enableGameAccount, string title)
        {
            if (CancelLogins > 0) { CancelLogins--; Answer("Login", -1, "login cancelled"); return; }
            LoggedIn = true; Answer("Login", 0, "login success");
        }
        public static string getSid() { return LoggedIn ? Sid : ""; }
        public static void logout() { LoggedIn = false; Answer("Logout", 0, "logout success"); }
        public static void createFloatButton() { }
        public static void showFloatButton(float x, float y, bool visible) { }
        public static void destroyFloatButton() { }
        public static void notifyZone(string zoneName, string roleId, string roleName) { }
        // no payment in the stand-in: every charge answers failed (unpaid)
        public static void pay(bool allowContinuousPay, float amount, string roleId, string roleName, string grade, string customInfo) { Answer("Pay", -1, null); }
        public static void uPointCharge() { Answer("UPointCharge", -1, "charge failed"); }
        public static void enterUserCenter() { Answer("UserCenter", 0, "exit user center"); }
        public static void enterUI(string business) { Answer("EnterUI", 0, business); }
        public static void submitExtendData(string dataType, string data) { }
        public static void isUCVip() { Answer("IsUCVip", 0, false); }
        public static void exitSDK() { }
    }
}
