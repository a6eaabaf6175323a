/*
 * Runs the startup loading screen as a chain of coroutines. After a network check it connects to
 * the game center, initialises global data from the returned server URL, and then offers a retry,
 * offers an app update, or goes on. The main path runs a downloaded Lua hotfix, fetches changed
 * config files, restores bundle config files when they need it, updates outdated bundles, loads
 * the Lua bundle, caches common assets and icons, and finally loads the Login scene. Each step
 * reports through UpdateProgress, while a separate coroutine rotates tips on the Tip label until
 * RunGame stops all coroutines before the scene switch.
 */
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Text;
using fastJSON;
using Common;
using UI.Loading;
using UnityEngine;

public class GLController : ProgressController
{
    /// <summary>
    /// Seconds each regular tip stays on screen in UpdateTips.
    /// </summary>
    private const float DefaultTipDuration = 4.0f;
    /// <summary>
    /// Seconds each _tipsM entry stays on screen when UpdateTips runs with extracting set to true.
    /// </summary>
    private const float LongTipDuration = 8.0f;
    /// <summary>
    /// Length of the countdown, in seconds, shown before UpdateAppBundle opens a URL that does not
    /// end in ".apk".
    /// </summary>
    private const float RedirectTime = 3.0f;

    public UILabel AppVer;
    public UILabel Tip;
    public UILabel LoadingMsg;
    public UISlider LoadingSlider;
    /// <summary>
    /// Set by InitAssetbundle when a config file fails from both the streaming root and the remote
    /// root; InitResources checks it and ends the whole startup chain, which leaves the failure
    /// message on screen.
    /// </summary>
    private bool _assetbundleInitFailed;

    /// <summary>
    /// Shown once each, ahead of the regular tips, only when UpdateTips is started with extracting
    /// set to true; ProcResponse passes false.
    /// </summary>
    private string[] _tipsM =
    {
        "第一次加载可能较长时间, 请耐心等待哦~",
        "本地加载是不消耗流量的哦~",
    };

    /// <summary>
    /// Cycled endlessly by UpdateTips, starting from a random index.
    /// </summary>
    private string[] _tips =
	{
		"再次见证与续写经典的传说故事!",
        "公会是我家，快快加入公会~",
        "使用wifi进行游戏将得到完美游戏体验~",
        "超过200张的精美卡牌等你来收集呦~",
        "首次充值即可获得充值金额双倍钻石~",
        "钻石月卡性价比非常高, 一定要买哦~",
        "在英雄战记中能体验到前所未有的乐趣呦~",
        "5星红卡重装上阵，新派势力崛起~",
        "与人斗其乐无穷, PVP战斗让你高人一等!",
        "去攻略中寻找游戏问题的答案吧~",
        "充值后购买钻石月卡最划算了~"
	};

    /// <summary>
    /// Awake runs before Start, so these GLUtils levels are already in place when Start calls
    /// ClearCache.
    /// </summary>
    void Awake()
    {
        GLUtils.LogLevel = 0;
        GLUtils.CacheLevel = 2;
    }

    // Use this for initialization
    void Start()
    {
        GLUtils.ClearCache();
        DataTracking.SendTrackingEvent("项目启动", TrackingParam.加载);
        // The game-center connection is made only from this callback, so nothing else starts until
        // the connectivity check calls back.
        ConnectivityHelper.CheckNetworkConnectivity(delegate()
        {
            GameCenter.Connect(ProcResponse);
        });
    }

    /// <summary>
    /// GameInit runs first and every check waits for its callback. If the server is unavailable,
    /// retry reconnects and re-enters this method, and the other button quits. If the local AppVer
    /// compares lower than the response's, the user can update or quit. The tips and the hotfix
    /// start only when both checks pass.
    /// </summary>
    void ProcResponse(GameCenterResponse response)
    {
        GlobalData.GameInit(response.ServerUrl, delegate()
        {
            if (!response.IsServerAvailable)
            {
                GLUtils.PopupWindowSystemConfirm(delegate(MessageBox.ButtonType button)
                {
                    if (button == MessageBox.ButtonType.Confirm)
                    {
                        // The open dialog is closed before reconnecting, because a later failure
                        // calls this method again and opens a new one.
                        PopupSystemConfirm.Dispose();
                        GameCenter.Connect(ProcResponse);
                    }
                    else
                    {
                        Application.Quit();
                    }
                }, response.ServerErrorMsg, "重试", "退出");
                DataTracking.SendTrackingEvent("服务器异常", TrackingParam.加载);
                return;
            }
            if (ClientVersion.Compare(ClientVersion.AppVer, response.AppVer) < 0)
            {
                GLUtils.PopupWindowSystemConfirm(delegate(MessageBox.ButtonType button)
                {
                    if (button == MessageBox.ButtonType.Confirm)
                    {
                        PopupSystemConfirm.Dispose();
                        StartCoroutine(UpdateAppBundle(response.AppDlUrl));
                    }
                    else
                    {
                        Application.Quit();
                    }
                }, "游戏版本过低, 请立即更新.", "更新", "退出");
                DataTracking.SendTrackingEvent("版本过低", TrackingParam.加载);
                return;
            }
            // The string form of StartCoroutine passes the single argument false, so only the
            // regular tips rotate.
            StartCoroutine("UpdateTips", false);
            StartCoroutine(RunHotFix());
        });
    }

    /// <summary>
    /// Downloads the hotfix script and runs it in a fresh LuaState. A download error is only
    /// logged, and loading goes on. When free space is low, InitResources starts only from the
    /// warning's callback, so startup waits for the user.
    /// </summary>
    IEnumerator RunHotFix()
    {
        var www = new WWW(GameCenter.HotfixUrl);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            var state = new LuaInterface.LuaState();
            state.DoString(www.text);
        }
        else
        {
			GameLog.LogError(string.Format("GL: Fail to get hotfix script {0}.", www.error));
        }
        if (GLUtils.IsSpaceEnough)
        {
            DataTracking.SendTrackingEvent("初始化开始", TrackingParam.加载);
            StartCoroutine(InitResources());
        }
        else
        {
            DataTracking.SendTrackingEvent("空间不足", TrackingParam.加载);
            GLUtils.PopupNoEnoughSpaceWarning(delegate
            {
                StartCoroutine(InitResources());
            });
        }
    }

    /// <summary>
    /// Fetches configs, then decides on recovery. Recovery is needed when the stored user version
    /// differs from the build's AppVer. With equal versions it is also needed when any bundle
    /// config under BundleLocalRoot is missing, cannot be parsed, or parses to null or an empty
    /// object. Example: a file containing "{}" parses to a Count of 0 and counts as corrupt. The
    /// first bad file ends the scan.
    /// </summary>
    IEnumerator InitResources()
    {
        yield return StartCoroutine(FetchConfigs());
        
        bool needRecovery = false;
        if (ClientVersion.Compare(ClientVersion.UserAppVer, ClientVersion.AppVer) != 0)
        {
            needRecovery = true;
        }
        else
        {
            foreach (string config in ConfigUtil.AbConfigs)
            {
                string confPath = Path.Combine(GlobalData.BundleLocalRoot, config);
                bool fileCorrupt = !File.Exists(confPath);
                if (!fileCorrupt)
                {
                    string text = GLUtils.ReadAsText(confPath);
                    try
                    {
                        var v = JSON.Instance.Parse(text) as IDictionary<string, object>;
                        fileCorrupt = v == null || v.Count == 0;
                    }
                    catch (Exception)
                    {
                        fileCorrupt = true;
                    }
                }
                if (fileCorrupt)
                {
                    needRecovery = true;
                    break;
                }
            }
        }
        if (needRecovery)
        {
            yield return StartCoroutine(InitAssetbundle());
            // A failed recovery stops the chain here, so InitConfig and every later step never
            // run.
            if (_assetbundleInitFailed)
            {
                yield break;
            }
        }
        // Runs only after recovery has finished or was found unnecessary.
        ConfigUtil.InitConfig();
        yield return StartCoroutine(UpdateAssetbundle());
        var lua = BundleInfo.Create("aul");
        // The label pairs the user app version with the local version of the "aul" bundle.
        AppVer.text = string.Format("版本:{0}/{1}", ClientVersion.UserAppVer, lua.LocalVer);
        UpdateProgress("正在加载基础资源..");
        DataTracking.SendTrackingEvent("加载lua", TrackingParam.加载);
        // The Lua bundle loads asynchronously; MonoLua is initialised from its main asset, and
        // only then does RunGame start.
        BundleManager.GetAssetbundleAsync(BundleOperation.OneRequest(lua), this, delegate(BundleReqResult result)
        {
            MonoLua.Init(result.Main);
            StartCoroutine(RunGame());
        });
    }

    /// <summary>
    /// In extracting mode each _tipsM entry shows once, then the loop over _tips runs forever.
    /// Example: with 11 tips and a start of 9, the order is 9, 10, 0, 1, and so on. The coroutine
    /// never ends by itself.
    /// </summary>
    IEnumerator UpdateTips(bool extracting)
    {
        if (extracting)
        {
            foreach (var s in _tipsM)
            {
                Tip.text = s;
                yield return new WaitForSeconds(LongTipDuration);
            }
        }
        int total = _tips.Length;
        int start = UnityEngine.Random.Range(0, total);
        int i = start;
        while (true)
        {
            Tip.text = _tips[i];
            if (++i > total - 1)
            {
                i = 0;
            }
            yield return new WaitForSeconds(DefaultTipDuration);    
        };
    }

    /// <summary>
    /// An empty URL falls back to a default download page. A URL that does not end in ".apk" counts
    /// down frame by frame and then opens in the browser instead of downloading. Otherwise the file
    /// is downloaded into persistentDataPath/Download under its last path segment and passed to the
    /// Android installer.
    /// </summary>
    IEnumerator UpdateAppBundle(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            url = "http://game-download.example/";
        }
        if (!url.EndsWith(".apk"))
        {
            float timer = RedirectTime;
            while (timer > 0)
            {
                // CeilToInt shows 3, 2, 1 as the timer falls from 3.0; the loop ends once the
                // timer reaches 0 or below, so the final "0" text is set after it.
                UpdateProgress(string.Format("更新失败, 正在跳转至下载页.. {0}", Mathf.CeilToInt(timer)), 1);
                timer -= Time.deltaTime;
                yield return null;
            }
            UpdateProgress("更新失败, 正在跳转至下载页.. 0", 1);
            Application.OpenURL(url);
            yield break;
        }

        UpdateProgress("正在准备更新..", 0);
        yield return new WaitForSeconds(0.4f);

        // The file name is everything after the last '/', so "a/b/game.apk" gives "game.apk".
        string file = url.Substring(url.LastIndexOf('/') + 1);
        string dir = Path.Combine(Application.persistentDataPath, "Download");
        string dst = Path.Combine(dir, file);
        // When a file with this name already exists, the download is skipped and that file is
        // installed.
        if (!File.Exists(dst))
        {
            UpdateProgress("正在更新..", 0);
            WWW www = new WWW(url);
            while(!www.isDone)
            {
                UpdateProgress(www.progress);
                yield return null;
            }
            yield return www;
            // On an error the coroutine ends without writing or installing anything.
            if (!string.IsNullOrEmpty(www.error))
            {
                UpdateProgress("更新失败, 请手动下载最新的安装包.", 1);
                yield break;
            }
            GLUtils.WriteFile(dst, www.bytes);
        }
        UpdateProgress("更新完成!", 1);
        yield return new WaitForSeconds(0.4f);

        AndroidUtil.Instance.InstallApk(dst);
    }

    /// <summary>
    /// Downloads the resource index and compares each entry's "ver" with the version stored in the
    /// local "resourceConfig" map, creating that map if it is absent. The random "t" query value
    /// varies the request URL. Each changed entry is downloaded, gunzipped and saved as key.dat.
    /// Its stored version is saved right after, so an interrupted run fetches again only the files
    /// it did not finish.
    /// </summary>
    IEnumerator FetchConfigs()
    {
        DataTracking.SendTrackingEvent("开始获取配置文件", TrackingParam.加载);
        UpdateProgress("正在获取配置文件..");
        WWW www = new WWW(GlobalData.ResourceJsUrl + "?t=" + NGUITools.RandomRange(0, 100000));
        yield return www;
        string resourceTxt = Encoding.UTF8.GetString(www.bytes);
        GameLog.Log("resource config: " + resourceTxt);
        IDictionary resourceConfig = (IDictionary) LocalStorage.Instance.GetConfigFromLocal("resourceConfig");
        if (resourceConfig == null)
        {
            resourceConfig = new Dictionary<string, object>();
            LocalStorage.Instance.LocalConfig["resourceConfig"] = resourceConfig;
        }
        // A failed index download becomes an empty map, and nothing is fetched.
        IDictionary<string, object> newResouceConfig = string.IsNullOrEmpty(www.error) ? (IDictionary<string, object>)JSON.Instance.Parse(resourceTxt) : new Dictionary<string, object>();
        if (newResouceConfig.Count > 0)
        {
            string spec = string.Format("{0}_{1}", "abverdu", "android");
            List<KeyValuePair<string, object>> needUpdateResources = new List<KeyValuePair<string, object>>();
            foreach (var pair in newResouceConfig)
            {
                // Because && binds tighter than ||, an entry is skipped when it is an "abver" key
                // other than the android one, or when its "ver" equals the stored value (for
                // example 5 and 5).
                if (pair.Key.Contains("abver") && !pair.Key.Equals(spec)
                    || resourceConfig.GetValue<int>(pair.Key) == ((IDictionary)pair.Value).GetValue<int>("ver"))
                {
                    continue;
                }
                needUpdateResources.Add(pair);
            }
            GameLog.Log(needUpdateResources.Count + " resources need update.");
            if (needUpdateResources.Count > 0)
            {
                int i = 0;
                int total = needUpdateResources.Count;
                foreach (var pair in needUpdateResources)
                {
                    var val = (IDictionary)pair.Value;
                    string tmpUrl = val.GetValue<string>("url");
                    string key = pair.Key;
                    // Every "abver" variant is saved under the single name "abver", but its
                    // version is recorded under its full key.
                    if (pair.Key.Contains("abver"))
                    {
                        key = "abver";
                    }
                    if (!tmpUrl.StartsWith("http://"))
                    {
                        tmpUrl = GlobalData.ResourceConfigBaseUrl + tmpUrl;
                    }
                    WWW w1 = new WWW(tmpUrl + "?t=" + NGUITools.RandomRange(0, 100000));
                    while (!w1.isDone)
                    {
                        // Overall progress across all files: with 4 files, the third at 50% gives
                        // (2 + 0.5) / 4 = 0.625.
                        float progress = (i + w1.progress) / total;
                        UpdateProgress(progress);
                        yield return null;
                    }
                    yield return w1;
                    // The counter advances before the empty check. A file that unzips to nothing
                    // still moves the bar but keeps its old stored version, so the next launch
                    // fetches it again.
                    UpdateProgress((float)++i / total);
                    string config = GlobalUtils.Ungzip(w1.bytes);
                    if (string.IsNullOrEmpty(config))
                    {
                        continue;
                    }
                    LocalStorage.SaveData(config, key + ".dat");
                    GameLog.Log("fetch config [" + key + "] finished!");
                    resourceConfig[pair.Key] = val.GetValue<int>("ver");
                    LocalStorage.Instance.SaveLocalConfig();
                }
            }
        }
        DataTracking.SendTrackingEvent("获取配置文件完成", TrackingParam.加载);
        UpdateProgress("获取成功!", 1);
        yield return new WaitForSeconds(0.4f);
    }

    /// <summary>
    /// Waits for Unity's Caching to be ready, then copies each bundle config from the streaming
    /// root into BundleLocalRoot, using the remote root when the first read fails. UserAppVer is
    /// set only after every file is written. An interrupted recovery therefore leaves the versions
    /// different, and the next launch recovers again.
    /// </summary>
    IEnumerator InitAssetbundle()
    {
        while (!Caching.ready)
        {
            yield return null;
        }
        GLUtils.ForceClearCache();
        UpdateProgress("正在初始化资源..");

        int iConf = 0;
        int tConf = ConfigUtil.AbConfigs.Length;
        foreach (string config in ConfigUtil.AbConfigs)
        {
            string url = Path.Combine(GlobalData.BundleStreamingRoot, config);
            WWW cp = new WWW(url);
            while (!cp.isDone)
            {
                // Same scheme as FetchConfigs: the files already done plus the current file's
                // fraction, divided by the number of files.
                UpdateProgress((iConf + cp.progress) / tConf);
                yield return null;
            }
            yield return cp;
            if (!string.IsNullOrEmpty(cp.error))
            {
                url = Path.Combine(GlobalData.BundleRemoteRoot, config);
                cp = new WWW(url);
                while (!cp.isDone)
                {
                    UpdateProgress((iConf + cp.progress) / tConf);
                    yield return null;
                }
                yield return cp;
                if (!string.IsNullOrEmpty(cp.error))
                {
                    UpdateProgress("资源初始化失败, 请重新下载客户端.", 1);
                    DataTracking.SendTrackingEvent("资源初始化失败", TrackingParam.加载);
                    _assetbundleInitFailed = true;
                    yield break;
                }
            }
            UpdateProgress((float)++iConf / tConf);
            GLUtils.WriteFileAsText(Path.Combine(GlobalData.BundleLocalRoot, config), cp.bytes);
        }
        yield return new WaitForSeconds(0.4f);
        ClientVersion.UserAppVer = ClientVersion.AppVer;
    }

    /// <summary>
    /// Collects every bundle whose local version is lower than its remote one into one operation. A
    /// bundle whose "l" path starts with "hero/" is considered only if the local version config
    /// also lists it. When nothing is requested, the method returns without touching the progress
    /// text.
    /// </summary>
    IEnumerator UpdateAssetbundle()
    {
        BundleOperation opn = new BundleOperation();
        ICollection<string> lbs = ConfigUtil.LABVConf.Keys;
        foreach (var p in ConfigUtil.RABVConf)
        {
            string bName = p.Key;
            IDictionary bConf = (IDictionary) p.Value;
            string l = bConf.GetValue<string>("l");
            if (l.StartsWith("hero/") && !lbs.Contains(bName)) continue;
            BundleInfo info = BundleInfo.Create(bName);
            if (info.LocalVer < info.RemoteVer)
            {
                opn.AddRequest(bName);
            }
        }
        if (opn.TotalRequests < 1)
        {
            yield break;
        }
        DataTracking.SendTrackingEvent("更新资源开始", TrackingParam.加载);
        UpdateProgress("正在更新资源..");
        yield return StartCoroutine(BundleManager.GetAssetbundle(opn, this));
        DataTracking.SendTrackingEvent("更新资源完成", TrackingParam.加载);
        UpdateProgress("更新完成..", 1);
        yield return new WaitForSeconds(0.4f);
    }
    /// <summary>
    /// Requests the hero half-body, hero icon, skill icon and item icon bundles in one operation
    /// and waits until BundleManager finishes them.
    /// </summary>
    IEnumerator CacheIcon()
    {
        string[] icons =
        {
            DataObj.HeroObj.GetAbHeroHalf(0),
            DataObj.HeroObj.GetAbHeroIcon,
            "icon_skill",
            "icon_item"
        };
        var opn = new BundleOperation();
        foreach (string icon in icons)
        {
            opn.AddRequest(icon, false);
        }
        yield return StartCoroutine(BundleManager.GetAssetbundle(opn, this));
    }

    IEnumerator CacheCommon()
    {
        yield return StartCoroutine(GLCommAsset.CacheCommon(this));
    }

    void PostInit()
    {
        MessageBox.Init();
        FilterWord.Init();
        LoadingMainController.CacheNextHeroAd();
        SettingsContoller.LoadUserDefaultSettings();
    }

    /// <summary>
    /// Caches common assets, then icons, then runs PostInit and disposes the game center. In the
    /// Login scene callback, StopAllCoroutines ends the endless tips loop before the level switch.
    /// </summary>
    IEnumerator RunGame()
    {
        UpdateProgress("正在加载常用资源..");
        yield return StartCoroutine(CacheCommon());
        DataTracking.SendTrackingEvent("进入游戏", TrackingParam.加载);
        UpdateProgress("正在进入游戏..");
        yield return StartCoroutine(CacheIcon());
        PostInit();
        GameCenter.Dispose();
        ResourceLoader.LoadSceneAsync("Login", delegate(IAssetBundle bundle)
        {
            StopAllCoroutines();
            Application.LoadLevel("Login");
        });
    }

    public override string ProgressMsg { get; set; }

    /// <summary>
    /// The percentage is appended only for values strictly between 0 and 1, with an Epsilon margin.
    /// Example: 0.625 gives the message followed by "62.50%". A value of 0 or 1 shows the message
    /// alone, and the slider always gets the raw value.
    /// </summary>
    public override void UpdateProgress(float progressVal)
    {
        if (progressVal > Single.Epsilon && Mathf.Abs(progressVal - 1) > Single.Epsilon)
        {
            LoadingMsg.text = string.Format("{0} {1:0.00}%", ProgressMsg, progressVal * 100);
        }
        else
        {
            LoadingMsg.text =  ProgressMsg;
        }
        LoadingSlider.sliderValue = progressVal;
    }

    /// <summary>
    /// Escape closes an open system confirmation if there is one. Otherwise it opens the quit
    /// popup, where Cancel closes the popup and any other button quits.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (PopupSystemConfirm.Instance != null)
            {
                PopupSystemConfirm.Dispose();
            }
            else
            {
                GLUtils.PopupQuit(delegate(MessageBox.ButtonType button)
                {
                    if (button == MessageBox.ButtonType.Cancel)
                    {
                        PopupSystemConfirm.Dispose();
                    }
                    else
                    {
                        OnQuitClicked();
                    }
                });
            }
        }
    }

    /// <summary>
    /// The SDK is exited before the application quits.
    /// </summary>
    private void OnQuitClicked()
    {
        UCGameSdk.Instance.ExitSDK();
        Application.Quit();
    }
}
