/*
 * Compares dotted version strings and reads the bundled app config from a Resources text asset,
 * keyed by platform. It also keeps the user's last-seen app version in a JSON file under
 * persistent data. Both configs load lazily on first access and are cached in static fields.
 * Writing UserAppVer saves the file and drops the cache, so the next read reloads it from disk.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common.Linq;
using System.IO;
using fastJSON;
using Common;
using UnityEngine;

public static class ClientVersion
{
    /// <summary>
    /// Returns the difference of the first unequal part, so the sign tells which version is newer:
    /// "1.4.0" against "1.2.9" gives 2. -1 is also returned for empty input or for differing part
    /// counts, and a non-numeric part makes Convert.ToInt32 throw.
    /// </summary>
    public static int Compare(string clientVer, string serverVer)
    {
        if(string.IsNullOrEmpty(clientVer) || string.IsNullOrEmpty(serverVer))
        {
            GameLog.LogError("Empty Version String.");
            return -1;
        }
        List<int> clientVers = clientVer.Split('.').Select(p => Convert.ToInt32(p)).ToList();
        List<int> serverVers = serverVer.Split('.').Select(p => Convert.ToInt32(p)).ToList();
        if(clientVers.Count != serverVers.Count)
        {
            GameLog.LogError("Incompatible Version Format.");
            return -1;
        }
        for(int i=0; i<clientVers.Count; i++)
        {
            if(clientVers[i]!= serverVers[i])
            {
                return (clientVers[i]-serverVers[i]);
            }
        }

        return 0;
    }

    private const string KeyUserAppVer = "AppVer";

    #region Client Version
    private static IDictionary _appVerConfig;
    private static IDictionary _userVerConfig;

    private static  IDictionary AppVerConfig
    {
        get
        {
            // Parsed once and then kept for the life of the process.
            if (_appVerConfig == null)
            {
                UnityEngine.TextAsset ta = Resources.Load("Version/AppVer") as TextAsset;
                _appVerConfig = JSON.Instance.Parse(ta.text) as Dictionary<string, object>;
            }
            return _appVerConfig;
        }
    }
	
	public static string AppPlatform
	{
		get { return "uc"; }
	}

    public static string AppRuntimePlatform
    {
        get { return "android"; }
    }

    public static string AppId
    {
        get
        {
            // Each platform has its own section in the app config, chosen here by AppPlatform.
            return (AppVerConfig[AppPlatform] as Dictionary<string, object>).GetValue<string>("AppId");
        }
    }

    /// <summary>
    /// Parts are weighted by powers of 1000 starting from the last: "1.2.3" gives 3*1000 +
    /// 2*1000000 + 1*1000000000.
    /// </summary>
    public static long AppVerCode
    {
        get
        {
            long verCode = 0;
            List<string> vs = AppVer.Split('.').Reverse().ToList();
            for (int i = 0; i < vs.Count; i++)
            {
                int v = Convert.ToInt32(vs[i]);
                verCode += v * (long)Mathf.Pow(1000, i + 1);
            }
            return verCode;
        }
    }

    public static string AppVer
    {
        get
        {
            return (AppVerConfig[AppPlatform] as Dictionary<string, object>).GetValue<string>(KeyUserAppVer);
        }
    }
    #endregion

    #region User Version

    private static string _userVerConfPath = Application.persistentDataPath + "/version.dat";

    private static IDictionary UserVerConfig
    {
        get
        {
            if (_userVerConfig == null)
            {
                // With no saved file the user version defaults to "0.0.0", so a fresh install
                // compares as older than any real version.
                if (!File.Exists(_userVerConfPath))
                {
                    _userVerConfig = new Dictionary<string, object>();
                    _userVerConfig[KeyUserAppVer] = "0.0.0";
                }
                else
                {
                    string vda = GLUtils.ReadAsText(_userVerConfPath);
                    _userVerConfig = JSON.Instance.Parse(vda) as Dictionary<string, object>;
                }
            }

            return _userVerConfig;
        }
    }

    public static string UserAppVer
    {
        get
        {
            return Convert.ToString(UserVerConfig[KeyUserAppVer]);
        }
        set
        {
            UserVerConfig[KeyUserAppVer] = value;
            string json = JSON.Instance.ToJSON(UserVerConfig);
            GLUtils.WriteFileAsText(_userVerConfPath, json);
            // Clearing the cache makes the next read parse the file just written.
            _userVerConfig = null;
        }
    }
    #endregion
}
