/*
 * Lazily created, scene-persistent singleton that downloads asset bundles by URL through Unity's
 * WWW cache and hands each bundle to callbacks. LoadAsset resolves relative URLs against the
 * server URL. A finished request that holds a bundle answers at once, a pending one queues the
 * callback, and otherwise InitNewWww starts a request. LateUpdate polls the queued URLs each
 * frame, fires their callbacks once the request is done, then drops those queue entries. Requests
 * stay in wwwDict after delivery, so later calls for the same URL reuse them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ImgWWWManager : MonoBehaviour
{
    public static ImgWWWManager Instance
    {
        get
        {
            // Creates a GameObject carrying this component on first access, so no scene setup is
            // needed.
            if (_instance == null)
            {
                var go = new GameObject("_ImgWWWmanager",typeof(ImgWWWManager));
				_instance = go.GetComponent<ImgWWWManager>();
                // Keeps the manager alive across scene loads, so cached requests and queued
                // callbacks survive a scene change.
                DontDestroyOnLoad(go);
            }
            return _instance;
        }
    }

    private static ImgWWWManager _instance;

    void Start()
    {

    }

    void LateUpdate()
    { 
        if (wwwCallbacks.Count > 0)
        {
            // Reused scratch list, cleared before each pass, that collects URLs whose callbacks
            // fired this frame.
            emptyUrlCallback.Clear(); 
            // Iterates over a copy because a callback may call LoadAsset, which can add entries to
            // wwwCallbacks and would break a live enumeration.
            foreach (KeyValuePair<string, IList<OnCompleteCallBack>> kv in new List<KeyValuePair<string, IList<OnCompleteCallBack>>>(wwwCallbacks))
            { 
                string url = kv.Key;
                if (wwwDict.ContainsKey(url))
                {
                    var www = wwwDict[url];
                    if (www.isDone)
                    {
                        var calls = kv.Value;
                        if (calls.Count > 0)
                        {
                            foreach (OnCompleteCallBack call in calls)
                            {
                                call.Invoke(www.assetBundle);
                            }
                            calls.Clear();
                            // Removal is deferred until after the loop so the dictionary is never
                            // changed while it is being walked.
                            this.emptyUrlCallback.Add(url);
                        }
					}
                }
            }

            foreach (string url in emptyUrlCallback)
            {
                wwwCallbacks.Remove(url);
            }
        }
    }

    private IList<string> emptyUrlCallback = new List<string>();
    private IDictionary<string, WWW> wwwDict = new Dictionary<string, WWW>();
    private IDictionary<string, IList<OnCompleteCallBack>> wwwCallbacks = new Dictionary<string, IList<OnCompleteCallBack>>();
    
    public delegate void OnCompleteCallBack(AssetBundle obj);
    public void LoadAsset(string url, OnCompleteCallBack callBack)
    {
        if (string.IsNullOrEmpty(url))
        {
            GameLog.LogError("asset url is blank");
            return;
        }
        if (!(url.IndexOf("http://") >= 0))
        {
            url = Common.GlobalData.ServerUrl + "/" + url;
        }

		int version = 0;

        if (wwwDict.ContainsKey(url))
        {
            WWW www = wwwDict[url];
            if (www.isDone)
            {
                // A finished request without a bundle is restarted; InitNewWww replaces the stored
                // WWW and queues this callback for LateUpdate.
                if (www.assetBundle == null)
                {
                    InitNewWww(url, version, callBack);
                }
                else
                {  
                    callBack(www.assetBundle);  
                }
            }
            else
            {
                // Still downloading: the callback waits in the queue and LateUpdate delivers it
                // when the request completes.
                if (!wwwCallbacks.ContainsKey(url))
                {
                    wwwCallbacks[url] = new List<OnCompleteCallBack>();
                }
                wwwCallbacks[url].Add(callBack);
            }
        }
        else
        {
            InitNewWww(url, version, callBack);
        }
    }
    /// <summary>
    /// Registers the callback before starting the request and overwrites any earlier WWW stored for
    /// the same URL.
    /// </summary>
    private void InitNewWww(string url, int version, OnCompleteCallBack callBack)
    {
        if (!wwwCallbacks.ContainsKey(url))
        {
            wwwCallbacks[url] = new List<OnCompleteCallBack>();
        }
        wwwCallbacks[url].Add(callBack);
        WWW www = WWW.LoadFromCacheOrDownload(url, version);
        wwwDict[url] = www;
    }
}
