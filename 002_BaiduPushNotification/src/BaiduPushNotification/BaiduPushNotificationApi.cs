/*
 * Unity-side bridge to the native Baidu push SDK, built as asynchronous request and reply.
 * InitSdk, SetTags, DeleteTags and ListTags each store a callback and call a native method; the
 * reply arrives as a "#|#"-delimited key/value string at the matching On...Finished handler on the
 * receiver GameObject, which parses it into a result object and fires the callback once. Incoming
 * push messages and notifications are parsed the same way and raised as events. Instance creates
 * the receiver object and registers its name, so it should be accessed before replies are
 * expected.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

namespace BaiduPushNotification
{
	public class BaiduPushNotificationApi : MonoBehaviour {
		
		public class BaseResult
		{
			/// <summary>
			/// Parsed from the "errorCode" field of the reply with int.Parse.
			/// </summary>
			public int ErrorCode;
			public string RequestId;
		}
		
		public class InitResult : BaseResult
		{
			public string ChannelId;
			public string UserId;
			public string AppId;
		}
		
		public class ListTagsResult : BaseResult
		{
			public string[] Tags;
		}

		public class MessageEventArgs : EventArgs
		{
			public string Message;
			public string CustomContent;
		}
		
		public class NotificationEventArgs : MessageEventArgs
		{
			public string Title;
		}
		
		/// <summary>
		/// One slot per operation: a second request sent before the first reply overwrites the
		/// pending callback, so the first reply goes to the newer callback.
		/// </summary>
		Action<InitResult> _initFinishedCallback;
		Action<BaseResult> _setTagsFinishedCallback;
		Action<BaseResult> _deleteTagsFinishedCallback;
		Action<ListTagsResult> _listTagsFinishedCallback;
		
		/// <summary>
		/// The message is parsed only when there is at least one subscriber; otherwise the handler
		/// returns without reading it.
		/// </summary>
		public event EventHandler<MessageEventArgs> MessageReceiveEvent;
		public event EventHandler<NotificationEventArgs> NotificationReceiveEvent;
		
		#region 单例模式
		
		static string _receiverGameobject = "_baiduPushNotification";
		static BaiduPushNotificationApi _instance = null;
		public static GameObject InstanceGameObject;
		
		/// <summary>
		/// Lazily creates or adopts the receiver object as AndroidUtil.Instance does, but under its
		/// own object name and native class.
		/// </summary>
		public static BaiduPushNotificationApi Instance {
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
						_receiverGameobject = InstanceGameObject.name;
					}
					_instance = InstanceGameObject.GetComponent<BaiduPushNotificationApi>();
					if(_instance == null)
					{
						_instance = InstanceGameObject.AddComponent<BaiduPushNotificationApi>();
					}
					CallApi("setReceiveGameobject",_receiverGameobject);
				}			
				
				return _instance;
			}
		}
		
		#endregion
		
		#region deals
		
		public void InitSdk(string appKey, Action<InitResult> callback)
		{
			_initFinishedCallback = callback;
			CallApi("initSdk", appKey);
		}
		
		public void SetTags(IEnumerable<string> tags, Action<BaseResult> callback = null)
		{
			// A null tag list returns before anything else, leaving the stored callback and the
			// native side untouched.
			if(tags == null)
				return;
			_setTagsFinishedCallback = callback;
			// ["a","b"] is sent as "a,b"; an empty sequence is sent as "".
			var helper = JoinString(tags, ",");
			CallApi("setTags", helper);
		}		

		public void DeleteTags(IEnumerable<string> tags, Action<BaseResult> callback)
		{
			if(tags == null)
				return;
			_deleteTagsFinishedCallback = callback;
			var helper = JoinString(tags, ",");
			CallApi("deleteTags", helper);
		}
		
		public void ListTags(Action<ListTagsResult> callback)
		{
			_listTagsFinishedCallback = callback;
			CallApi("listTags");
		}		

		public void OpenRichMediaList()
		{
			CallApi("openRichMediaList");
		}

		#endregion
		
		#region helper
		
		/// <summary>
		/// The delimiter is added only when the builder already holds text, so leading null or
		/// empty items vanish: [null,"y"] gives "y", while ["x",null,"y"] gives "x,,y".
		/// </summary>
		static string JoinString(IEnumerable<string> strEnum, string delimit)
		{
			StringBuilder sb = new StringBuilder();
			if(strEnum != null)
			{
				foreach(var str in strEnum)

				{
					if(sb.Length > 0)
					{
						sb.Append(delimit);
					}
					sb.Append(str);
				}
			}
			return sb.ToString();
		}
		
		/// <summary>
		/// Same "#|#" format as AndroidUtil's parser, except that a repeated key overwrites the
		/// earlier value here instead of throwing.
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
					dict[kvArray[i]] = kvArray[i+1];
				}
			}
			return dict;
		}
		
		#endregion
		
		#region activity & fragement lifecycle
		
		void OnInitFinished(string msg)
		{
			if(_initFinishedCallback == null)
				return;
			// Each field read below must be present, or the indexer throws KeyNotFoundException; a
			// non-numeric errorCode throws FormatException. Either exception happens before the
			// field is cleared, so the callback stays pending.
			var dict = ParseResult(msg);
			var result = new InitResult
			{
				ErrorCode = int.Parse(dict["errorCode"]),
				AppId = dict["appId"],
				UserId = dict["userId"],
				ChannelId = dict["channelId"],
				RequestId = dict["requestId"],
			};
			var cb = _initFinishedCallback;
			_initFinishedCallback = null;
			cb(result);
		}
		
		void OnSetTagsFinished(string msg)
		{
			if(_setTagsFinishedCallback == null)
				return;
			var dict = ParseResult(msg);
			var result = new BaseResult
			{
				ErrorCode = int.Parse(dict["errorCode"]),
				RequestId = dict["requestId"],
			};
			var cb = _setTagsFinishedCallback;
			_setTagsFinishedCallback = null;
			cb(result);
		}
		
		void OnDeleteTagsFinished(string msg)
		{
			if(_deleteTagsFinishedCallback == null)
				return;
			var dict = ParseResult(msg);
			var result = new BaseResult
			{
				ErrorCode = int.Parse(dict["errorCode"]),
				RequestId = dict["requestId"],
			};
			var cb = _deleteTagsFinishedCallback;
			_deleteTagsFinishedCallback = null;
			cb(result);		
		}
		
		void OnListTagsFinished(string msg)
		{
			if(_listTagsFinishedCallback == null)
				return;
			var dict = ParseResult(msg);
			var result = new ListTagsResult
			{
				ErrorCode = int.Parse(dict["errorCode"]),
				RequestId = dict["requestId"],
			};
			// The "tags" key must still exist; an empty value leaves Tags null rather than an
			// empty array, and "a,b" becomes ["a","b"].
			if(!string.IsNullOrEmpty(dict["tags"]))
			{
				result.Tags = dict["tags"].Split(',');
			}
			var cb = _listTagsFinishedCallback;
			_listTagsFinishedCallback = null;
			cb(result);		
		}

		void OnMessageReceived(string msg)
		{
			if(MessageReceiveEvent == null)
				return;
			var dict = ParseResult(msg);
			// The reply must carry both "message" and "customContent" keys, or the indexer throws
			// before the event is raised.
			var args = new MessageEventArgs{Message = dict["message"], CustomContent = dict["customContent"]};
			MessageReceiveEvent(this, args);
		}

		void OnNotificationReceived(string msg)
		{
			if(NotificationReceiveEvent == null)
				return;
			var dict = ParseResult(msg);
			// Notifications also require a "title" key in addition to the message fields.
			var args = new NotificationEventArgs{Message = dict["message"], CustomContent = dict["customContent"], Title = dict["title"]	};
			NotificationReceiveEvent(this, args);
		}
		
		/// <summary>
		/// Accepts the stop reply and ignores it.
		/// </summary>
		void OnStopFinished(string msg)
		{
            
		}

		#endregion
		
		#region call api
		/// <summary>
		/// Separate from the proxy in AndroidUtil: this one targets the push SDK's native class.
		/// </summary>
		static AndroidJavaClass _apiProxy;
		
		static T CallApi<T>(string method, params object[] args)
		{
			if(_apiProxy == null)
			{
				_apiProxy = new AndroidJavaClass("com.eldavio.baidu.pushnotification.BaiduPushNotificationApi");       
			}
			return _apiProxy.CallStatic<T>(method, args);
		}
		
		static void CallApi(string method, params object[] args)
		{
			if(_apiProxy == null)
			{
				_apiProxy = new AndroidJavaClass("com.eldavio.baidu.pushnotification.BaiduPushNotificationApi");       
			}
			_apiProxy.CallStatic(method, args);
		}
		#endregion
	}
}
