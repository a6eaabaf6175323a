/*
 * Asks a game-center service for the current app version, download link and game-server status.
 * Connect starts FetchData on a component of the shared global object. FetchData appends a cached
 * query string to each base URL in order and takes the first response that arrives without error,
 * parses as a JSON object and has no errMsg key. CreateResponse maps that response's data section
 * into a GameCenterResponse, which is passed to the caller's callback. If every server fails, a
 * dialog is shown and any button quits the application.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using fastJSON;
using System.Text;

public class GameCenterResponse
{
    public string AppVer { get; set; }
    public string AppDlUrl { get; set; }
    public bool IsServerAvailable { get; set; }
    public string ServerUrl { get; set; }
    public string ServerErrorMsg { get; set; }
}

public class GameCenter : MonoBehaviour
{
    public delegate void OnGameCenterRespond(GameCenterResponse response);

    public static string[] BaseSeverUrls = new[]
    {
        "http://gc.gamehub.example/gamecenter/index.php/server/index1",
        "http://gc1.gamehub.example/gamecenter/index.php/server/index1",
        "http://gc2.gamehub.example/gamecenter/index.php/server/index1"
    };

    public static string HotfixUrl = "http://gc.gamehub.example/gamecenter/scripts/Hotfix.lua.txt";

    /// <summary>
    /// Query parameters are fixed when the class is first used; mt is the first character of the
    /// platform name.
    /// </summary>
    static Dictionary<string, object> _requestParams = new Dictionary<string, object>()
    {
        { "id", ClientVersion.AppId },
        { "v", ClientVersion.AppVer },
        { "mt", ClientVersion.AppRuntimePlatform.Substring(0, 1) }
    };

    static GameCenter _instance;
    private static GameCenter Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GlobalData.GlobalGameObject.GetComponent<GameCenter>();
                if (_instance == null)
                {
                    _instance = GlobalData.GlobalGameObject.AddComponent<GameCenter>();
                }
            }
            return _instance;
        }
    }
    static StringBuilder _paramString ;
    private static  StringBuilder ParamString
    {
        get
        {
            // Built once and reused for every URL and every later call, so changes to the
            // parameters after the first request are not picked up. With three entries, '&'
            // follows the first two only, giving ?id=..&v=..&mt=..
            if (_paramString == null)
            {
                _paramString = new StringBuilder("?");
                var index = 0;
                var count = _requestParams.Count;
                foreach (var kv in _requestParams)
                {
                    _paramString.Append(string.Format("{0}={1}", kv.Key, kv.Value));
                    if (index < count - 1)
                    {
                        _paramString.Append("&");
                    }
                    ++index;
                }
            }
            return _paramString;
        }
    }



    public static void Connect(OnGameCenterRespond callback)
    {
        Instance.StartCoroutine(Instance.FetchData(callback));
    }

    public static void Dispose()
    {
        DestroyImmediate(Instance);
    }

    IEnumerator FetchData(OnGameCenterRespond callback)
    {
        foreach (var baseSeverUrl in BaseSeverUrls)
        {
            var fullRequest = baseSeverUrl + ParamString;
            GameLog.Log(String.Format("GC: Now trying to connect to game center {0}", fullRequest));
            var www = new WWW(fullRequest);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                GameLog.LogError(String.Format("GC: Connect game center error={0}", www.error));
                continue;
            }
            var response = Encoding.UTF8.GetString(www.bytes);
            GameLog.Log(String.Format("GC: Connect to game center success {0}", response));
            var result = JSON.Instance.Parse(response) as IDictionary;
            if (null == result)
            {
                GameLog.LogWarning("GC: Response format error");
                continue;
            }
            if (result.Contains("errMsg"))
            {
                GameLog.LogError(result.GetValue<string>("errMsg"));
                continue;
            }
            // A null callback still ends the search at the first valid server.
            if (callback != null)
            {
                callback(CreateResponse(result.GetValue<IDictionary>("data")));
            }
            yield break;
        }
        // Reached only when every server failed one of the checks above; both buttons lead to
        // quitting.
        GLUtils.PopupWindowSystemConfirm((button) => { Application.Quit(); }, "连接游戏中心失败.", null, null);
    }

    /// <summary>
    /// Reads appVer and appDlUrl from the version section and availability and message from the
    /// server section. The server URL comes from the top level of data.
    /// </summary>
    private GameCenterResponse CreateResponse(IDictionary data)
    {
        var version = data.GetValue<IDictionary>("version");
        var server = data.GetValue<IDictionary>("server");
        var response = new GameCenterResponse
        {
            AppVer = version.GetValue<string>("appVer"),
            AppDlUrl = version.GetValue<string>("appDlUrl"),
            IsServerAvailable = server.GetValue<bool>("available"),
            ServerUrl = data.GetValue<string>("url"),
            ServerErrorMsg = server.GetValue<string>("msg")
        };
        return response;
    }
}
