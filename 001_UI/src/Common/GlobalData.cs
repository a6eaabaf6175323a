/*
 * Process-wide static state for the client: server and resource URLs, the logged-in player, a flag
 * set of game states, cached asset bundle paths and a hidden persistent GameObject for global
 * components. GameInit fills the server fields, derives the gateway and resource config URLs from
 * ServerUrl, resets the player and status, and starts the game SDK, tracking, payment and
 * push-notification services. The caller's init callback is run from the game SDK's init result.
 * The path properties are built lazily on first read and then cached, so the values they depend on
 * must be set beforehand.
 */
using System;
using System.Collections.Generic;
using BaiduPushNotification;
using Payment;
using UnityEngine;
using DataObj;

namespace Common
{
    public class GlobalData
    {
        private static Action _initCallback;
        public static string BaiduPushNotificationUserId;
        public static string BaiduPushNotificationChanelId;
        #region Server Info
        public static int CurrentPlatformId = 1;
        public static string ServerUrl;
        public static string GateWayUrl;
        public static PaymentType CurrentPaymentType = PaymentType.IAppPay;
        public static string ResourceConfigBaseUrl;
        public static string ResourceConfigRelativeUrl;
        public static string ResourceJsUrl;
        public static PlayerObj Player;
        public static int CurrServerId;
        public static string CurrServerName;
        #endregion

        #region Game Status
        /// <summary>
        /// Each member other than Normal is a single bit, so several states can be held at once.
        /// For example, InBattle | InGuide is 0x03, and Normal (0) means no bit is set.
        /// </summary>
        [Flags]
        public enum GameStatus : byte
        {
            Normal = 0x00,
            InBattle = 0x01,
            InGuide = 0x02,
            InLoading = 0x4,
            InWaiting = 0x8,
            InCreateRole = 0x10,
            InSystemNotice = 0x20,
        }

        public static GameStatus Status { get; set; }

        public static bool AllowInteractive
        {
            // Uses exact equality, so a combined state such as InBattle | InGuide (0x03) disables
            // interaction, as does any single flag other than InBattle.
            get { return Status == GameStatus.Normal || Status == GameStatus.InBattle; }
        }

        public static bool InStatus(GameStatus status)
        {
            // Normal is zero, so a bitwise test would always pass; it is matched exactly instead.
            // Otherwise every bit in status must be set. With Status 0x03, InStatus(InGuide) gives
            // 0x03 & 0x02 == 0x02, which is true, while InStatus(InLoading) gives 0, which is
            // false.
            return status == GameStatus.Normal ? Status == status : (Status & status) == status;
        }
        #endregion

        #region GameEvent Contoller
        private static GameObject _gameObject;

        public static GameObject GlobalGameObject
        {
            get
            {
                // Unity's null check also holds after the object has been destroyed, so a
                // destroyed instance is recreated here. DontDestroyOnLoad keeps it across scene
                // loads.
                if (_gameObject == null)
                {
                    _gameObject = new GameObject("__GLOBAL_GAMEOBJECT__");
                    _gameObject.hideFlags = HideFlags.HideInHierarchy | HideFlags.DontSave | HideFlags.NotEditable;
                    GameObject.DontDestroyOnLoad(_gameObject);
                }
                return _gameObject;
            }
        }
        public static GameObject MessageController;
        #endregion

        #region Resource Paths
        private static string _bundleLocalRoot;

        public static string BundleLocalRoot
        {
            get
            {
                if (_bundleLocalRoot == null)
                {
                    _bundleLocalRoot = string.Format("{0}/Assetbundle/", Application.persistentDataPath);
                }
                return _bundleLocalRoot;
            }
        }

        private static string _unityCacheRoot;

        public static string UnityCacheRoot
        {
            get
            {
                if (_unityCacheRoot == null)
                {
                    _unityCacheRoot = string.Format("{0}/UnityCache/", Application.persistentDataPath);
                }
                return _unityCacheRoot;
            }
        }
        private static string _bundleStreamingRoot;

        public static string BundleStreamingRoot
        {
            get
            {
                if (_bundleStreamingRoot == null)
                {
                    _bundleStreamingRoot = string.Format("{0}/Assetbundle/", Application.streamingAssetsPath);
                }
                return _bundleStreamingRoot;
            }
        }
        private static string _bundleRemoteRoot;

        public static string BundleRemoteRoot
        {
            get
            {
                // Built once from ServerUrl, the platform and the app version: a ServerUrl of S
                // gives S/asset/{platform}/du/{version}/. Reading it before GameInit sets
                // ServerUrl caches a path without the server, and later changes to ServerUrl are
                // not picked up.
                if (_bundleRemoteRoot == null)
                {
                    _bundleRemoteRoot = string.Format("{0}/asset/{1}/du/{2}/",
                        ServerUrl, ClientVersion.AppRuntimePlatform, ClientVersion.AppVer);
                }
                return _bundleRemoteRoot;
            }
        }
        public static IList<ActivityNoticeObj> ActivityNoticeList = new List<ActivityNoticeObj>();
        #endregion
        public static void GameInit(string gameServerUrl, Action initFinishedCallback)
        {
            Application.targetFrameRate = 24;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Screen.autorotateToLandscapeLeft = false;
            Screen.autorotateToLandscapeRight = false;
            Screen.autorotateToPortrait = true;
            Screen.autorotateToPortraitUpsideDown = true;

            _initCallback = initFinishedCallback;
            // ServerUrl must be set here, before the gateway and resource URLs below are derived
            // from it.
            ServerUrl = gameServerUrl;

            DataTracking.ChannelId = "UC";
            RemoteClient.LoginServiceName = "PlayerService.loginUC_";
            CurrentPaymentType = PaymentType.Uc;
            CurrentPlatformId = 6;

            _initCallback = null;

            UCGameSdk.InstanceGameObject = GlobalGameObject;
            UCGameSdk.Instance.SetOrientation(UnityEngine.Screen.orientation);
            UCGameSdk.Instance.SetLoginUiSwitch(UcLoginUi.Widget);
            UCGameSdk.Instance.InitSdk(0, 0, 0, "英雄战记OL", false, false, true,
            (result) =>
            {
                // The caller's callback is tied to the SDK's init result and ignores its value.
                initFinishedCallback();
            }
                );

            #region Server Address
            //将全局配置地址设置为当前服务器
            GateWayUrl = ServerUrl + "/service.php";
            ResourceConfigBaseUrl = ServerUrl;
            // With an AppVer of 1.2 this gives /config/resources_1.2.js, and ResourceJsUrl becomes
            // ServerUrl followed by that path.
            ResourceConfigRelativeUrl = string.Format("/config/resources_{0}.js", ClientVersion.AppVer);
            ResourceJsUrl = ResourceConfigBaseUrl + ResourceConfigRelativeUrl;
            #endregion

            // Clears any previous session: no player, no server selected and no status flags.
            Player = null;
            CurrServerId = 0;
            Status = GameStatus.Normal;

            DataTracking.Init();
            PaymentGateway.Init(CurrentPaymentType);

            BaiduPushNotificationApi.Instance.InitSdk("YOUR_BAIDU_PUSH_API_KEY", result =>
            {
                // These IDs are filled only once the push SDK reports back, so they stay null
                // until then.
                BaiduPushNotificationUserId = result.UserId;
                BaiduPushNotificationChanelId = result.ChannelId;
            });

            AndroidUtil.Instance.RestoreLocalNotification();

            if (_initCallback != null)
            {
                _initCallback();
            }
        }
    }
}
