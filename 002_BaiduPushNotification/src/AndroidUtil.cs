/*
 * Wraps static calls into a native Android utility class for Unity: dialogs, app launching and
 * restarting, bundle info, URLs, progress dialogs, APK installs and local notifications. One
 * component lives on a hidden GameObject that persists across scene loads and is created on first
 * access to Instance, which also sends that object's name to the native side through
 * setReceiveGameobject. Dialog methods store one-shot callbacks, which run when the string
 * handlers OnConfirmButtonClick or OnCancelButtonClick are invoked. Local notifications are queued
 * in LocalNotificationWrapper and sent as one batch by Save. Every native call goes through
 * CallApi, which shares one lazily created AndroidJavaClass.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AndroidUtil : MonoBehaviour {
	
	/// <summary>
	/// Created together with the component, so each AndroidUtil instance has its own pending
	/// notification batch.
	/// </summary>
	LocalNotificationWrapper _lnObj = new LocalNotificationWrapper();
	/// <summary>
	/// Set by the dialog methods and cleared as soon as it fires, so a button press runs the
	/// callback at most once.
	/// </summary>
	System.Action _dialogConfirmCallback;
	System.Action _dialogCancelCallback;
	
	#region 单例模式
	
	static string _receiverGameobject = "_androidutil_";
	static AndroidUtil _instance = null;
	/// <summary>
	/// May be assigned before the first Instance access so that the component is hosted on an
	/// existing object rather than a new hidden one.
	/// </summary>
	public static GameObject InstanceGameObject;
	
	public static AndroidUtil Instance {
		get
		{
			if (_instance == null)
			{				
				if(InstanceGameObject == null)
				{
					InstanceGameObject = new GameObject(_receiverGameobject);
					InstanceGameObject.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector | HideFlags.DontSave;
					DontDestroyOnLoad(InstanceGameObject);
				}
				else
				{
					// Adopt the preassigned object's name so the name sent to the native side
					// matches the object that actually holds the component.
					_receiverGameobject = InstanceGameObject.name;
				}
				// Reuses a component already on the object instead of adding a second one.
				_instance = InstanceGameObject.GetComponent<AndroidUtil>();
				if(_instance == null)
				{
					_instance = InstanceGameObject.AddComponent<AndroidUtil>();
				}
				CallApi("setReceiveGameobject",_receiverGameobject);
			}			

			return _instance;
		}
	}
	
	#endregion
	
	#region public 

	public LocalNotificationWrapper LocalNotification
	{
		get 
		{
			return _lnObj;	
		}
	}

	public void RestoreLocalNotification()
	{
		CallApi("registerLocalNotification", null);		
	}

	/// <summary>
	/// Passes null as the cancel label for a single-button dialog; only the confirm callback is
	/// replaced, and any earlier cancel callback stays stored.
	/// </summary>
	public void ShowAlertDialog(string title, string message, string buttonLabel = "确定", Action onClickCallback = null)
	{
		_dialogConfirmCallback = onClickCallback;
		CallApi("showDialog", title, message, buttonLabel, null);
	}

	public void ShowConfirmDialog(string title, string message, string confirmButtonLabel = "确定", string cancelButtonLabel = "取消", Action confirmClickCallback = null, Action cancelClickCallback = null)
	{
		_dialogCancelCallback 	= cancelClickCallback;
		_dialogConfirmCallback = confirmClickCallback;
		CallApi("showDialog", title, message, confirmButtonLabel, cancelButtonLabel);
	}

	public void LunchApp(string packageName)
	{
		CallApi("lunchApp", packageName);
	}

	public void RestartApp(int delayMilliSec = 0)
	{
		CallApi("restartApp", delayMilliSec);
	}

	public string GetBundleId()
	{
		return CallApi<string>("getBundleId");
	}

	public string GetBundleVersionLabel()
	{
		return CallApi<string>("getBundleVersion");
	}

	public int GetBundleVersionCode()
	{
		return CallApi<int>("getBundleVersionCode");
	}

	public void OpenUrl(string url)
	{
		CallApi("openUrl", url);
	}

	public void ShowProgressDialog(string title, string message)
	{
		CallApi("showProgressDialog", title, message);
	}

	public void CancleProgressDialog()
	{
		CallApi("cancleProgressDialog");
	}

	public void InstallApk(string apkFile)
	{
		CallApi("installApk", apkFile);
	}

	public void InstallApp(string apkFile)
	{
		var fileInfo = new System.IO.FileInfo(apkFile);
		var filesecurity = new System.Security.AccessControl.FileSecurity();

		CallApi("installApp", apkFile);
	}

	#endregion

	
	#region helper
	
	/// <summary>
	/// Reads alternating key and value fields separated by "#|#": "a#|#1#|#b#|#2" gives {a:1, b:2}.
	/// An odd field count such as "a#|#1#|#b" logs an error and returns an empty map, null or empty
	/// input also gives an empty map, and Add throws on a repeated key.
	/// </summary>
	static Dictionary<string, string> ParseResult(string result)
	{
		var dict = new Dictionary<string, string>();
		if (!string.IsNullOrEmpty(result))
		{
			var kvArray = result.Split(new string[]{"#|#"}, StringSplitOptions.None);
			if(kvArray.Length % 2 != 0)
			{
				Debug.LogError("Param is invalide");
				return dict;			
			}
			
			for(var i=0; i < kvArray.Length; i=i+2)
			{
				dict.Add(kvArray[i], kvArray[i+1]);
			}
		}
		return dict;
	}

	#endregion
	
	#region activity & fragement lifecycle
			
	void OnConfirmButtonClick(string msg)
	{
		if(_dialogConfirmCallback == null)
			return;
		// Clearing the field before invoking lets the callback open another dialog without its new
		// callback being wiped afterwards.
		var cb = _dialogConfirmCallback;
		_dialogConfirmCallback = null;
		cb();
	}

	void OnCancelButtonClick(string msg)
	{
		if(_dialogCancelCallback == null)
			return;
		var cb = _dialogCancelCallback;
		_dialogCancelCallback = null;
		cb();
	}

	#endregion

	#region call api
	/// <summary>
	/// Shared by both CallApi overloads and created on the first call from either one.
	/// </summary>
	static AndroidJavaClass _apiProxy;
	
	static T CallApi<T>(string method, params object[] args)
	{
		if(_apiProxy == null)
		{
			_apiProxy = new AndroidJavaClass("com.eldavio.utils.AndroidUtils");       
		}
		return _apiProxy.CallStatic<T>(method, args);
	}
	
	static void CallApi(string method, params object[] args)
	{
		if(_apiProxy == null)
		{
			_apiProxy = new AndroidJavaClass("com.eldavio.utils.AndroidUtils");       
		}
		_apiProxy.CallStatic(method, args);
	}
	#endregion

	#region LN
	/// <summary>
	/// Holds three parallel lists in which index i of each list describes one notification; every
	/// method returns this so calls can be chained.
	/// </summary>
	public class LocalNotificationWrapper
	{
		List<string> _titleList = new List<string>();
		List<string> _contentList = new List<string>();
		List<int> _secondList = new List<int>();

		public LocalNotificationWrapper Add(string title, string content, int secondFromNow)
		{
			// Zero or negative delays are dropped without error, so a date that is already past
			// adds nothing.
			if(secondFromNow <= 0)
				return this;
			
			_titleList.Add(title);
			_contentList.Add(content);
			_secondList.Add(secondFromNow);
			return this;
		}

		public LocalNotificationWrapper Add(string title, string content, DateTime date)
		{			
			// The span is truncated toward zero: 90.7 seconds ahead gives 90, and 0.5 seconds
			// gives 0, which the other overload then drops.
			var secondFromNow = (int)(date - DateTime.Now).TotalSeconds;
			return Add(title, content, secondFromNow);
		}
		
		public LocalNotificationWrapper Save()
		{
			// The explicit object array becomes the params array, so the native method receives
			// three array arguments. The lists are cleared afterwards, so the next Save sends only
			// entries added since; with nothing queued it sends three empty arrays.
			CallApi("setLocalNotification", new object[] { _titleList.ToArray(), _contentList.ToArray(), _secondList.ToArray()});
			_titleList.Clear();
			_contentList.Clear();
			_secondList.Clear();
			return this;
		}

		public LocalNotificationWrapper RemoveAll()
		{
			_titleList.Clear();
			_contentList.Clear();
			_secondList.Clear();
			// Drops the local batch and then asks the native side to clear; the -1 and null
			// arguments are passed through unchanged.
			CallApi("clearLocalNotification", new object[] { -1, null});
			return this;
		}
	}
	#endregion
    
}
