/*
 * A single persistent Unity component queues remote service requests and sends each queued batch
 * as one signed JSON POST to a gateway URL, tagged with the session id. A coroutine drains the
 * queue pass by pass. For each pass, ResponseCallback parses the reply and updates the session id,
 * sequence number and clock offset. It then hands a per-service result to each request's handler.
 * Begin, end, finished and error events fire around this work, and each one is also forwarded to
 * an optional Lua callback. The queue, the in-flight flag, Seq, SessionId and the clock offset are
 * shared across passes.
 */
using System.Collections;
using System.Collections.Generic;
using LuaInterface;
using UnityEngine;
using Common;
using System.Security.Cryptography;
using System.IO;
using System.Text;
using System;
using RemoteService;

namespace RemoteService
{
	public class RemoteServiceManager : MonoBehaviour
	{
		public delegate IEnumerator OnRequest(WWW www, GameObject sender);

		/// <summary>
		/// Created lazily by Instance.
		/// </summary>
		private static RemoteServiceManager _instance = null;

		/// <summary>
		/// Called by the handlers the constructor attaches; a null field means the matching event
		/// has no Lua listener.
		/// </summary>
		public LuaFunction InvokeBeginCallback;
		public LuaFunction InvokeEndCallback;
		public LuaFunction RequestFinishedCallback;
		public LuaFunction ErrorCallback;

		/// <summary>
		/// When true, logs queue size, request URL and body, response text and JSON parse failures.
		/// </summary>
		public bool DebugMode = false;

		/// <summary>
		/// 网关URL
		/// </summary>
		private string _gatewayUrl = "http://localhost/carrush/service.php";

		/// <summary>
		/// Appended last to the string whose MD5 becomes the package Sign.
		/// </summary>
		private string _secureKey = "123456";

		/// <summary>
		/// Added to the local UTC clock in GetCurrServerTimestamp; ResponseCallback shifts it when
		/// a server Ts differs from the local estimate by more than 30 seconds.
		/// </summary>
		public TimeSpan ClienServerTimeSpan = new TimeSpan(0);
		
		
		/// <summary>
		/// Pending requests, locked while added to or drained; each coroutine pass moves every
		/// entry into one package.
		/// </summary>
		private readonly List<RemoteServiceRequest> _remoteServiceList = new List<RemoteServiceRequest>();
		
		
		public event EventHandler<InvokeBeginEventArgs> InvokeBeginEvent;
		public event EventHandler<InvoteEndEventArgs> InvokeEndEvent;
		public event EventHandler<InvoteEndEventArgs> RequestFinishedEvent;
		public event EventHandler<ErrorEventArgs> ErrorEvent;

		/// <summary>
		/// True while a batch is in flight, so CanInvoke refuses a second coroutine; requests
		/// queued meanwhile are picked up by the running loop's next pass.
		/// </summary>
		private bool _isInvoking = false;

		/// <summary>
		/// Subscribes each event to forward to its Lua callback, so every event always has a
		/// subscriber and the null checks before raising them always pass.
		/// </summary>
		public RemoteServiceManager()
		{
			InvokeBeginEvent += (sender, args) =>
			{
				if (InvokeBeginCallback != null)
				{
					InvokeBeginCallback.Call(sender, args);
				}
			};

			InvokeEndEvent += (sender, args) =>
			{
				if (InvokeEndCallback != null)
				{
					InvokeEndCallback.Call(sender, args);
				}
			};

			RequestFinishedEvent += (sender, args) =>
			{
				if (RequestFinishedCallback != null)
				{
					RequestFinishedCallback.Call(sender, args);
				}
			};

			ErrorEvent += (sender, args) =>
			{
				if (ErrorCallback != null)
				{
					ErrorCallback.Call(sender, args);
				}
			};
		}

		/// <summary>
		/// On first access, creates a GameObject that survives scene loads and adds this component
		/// to it; later calls return the same component.
		/// </summary>
		public static RemoteServiceManager Instance
		{
			get
			{
				if (_instance == null)
				{
					GameObject go = new GameObject("_RemoteServiceManager_Object");
					UnityEngine.Object.DontDestroyOnLoad(go);
					_instance = go.AddComponent<RemoteServiceManager>();
				}
				return _instance;
			}
		}

		/// <summary>
		/// The setter appends '?' or '&amp;' so "sid=" can be concatenated directly: "h/s.php"
		/// becomes "h/s.php?" and "h/s.php?a=1" becomes "h/s.php?a=1&amp;". A '?' at index 0 counts
		/// as none.
		/// </summary>
		public string GatewayUrl
		{
			get { return _gatewayUrl; ;}
			set
			{
				_gatewayUrl = value;
				if (_gatewayUrl != null)
				{
					if (_gatewayUrl.LastIndexOf('?') > 0)
					{
						_gatewayUrl += '&';
					}
					else
					{
						_gatewayUrl += '?';
					}
				}
			}
		}

		public string SecureKey
		{
			get { return _secureKey; }
			set { _secureKey = value; }
		}

		/// <summary>
		/// Sent in each package and in its Sign; incremented after each successful parse, then
		/// overwritten by the server's "Seq" if present.
		/// </summary>
		public int Seq{ get; set;}

		/// <summary>
		/// Sent as the sid query parameter and replaced by any "sid" in a response.
		/// </summary>
		public string SessionId { get; set;}
		
		/// <summary>
		/// Queues the request and starts the coroutine only when none is running; otherwise the
		/// running loop sends it on its next pass.
		/// </summary>
		public void InvokeService(RemoteServiceRequest request)
		{
			lock(_remoteServiceList)
			{
				_remoteServiceList.Add(request);
			}
			
			if ( CanInvoke() )
			{
				StartCoroutine(StartInvokeService());
			}
		}
		
		public void InvokeService(string serviceName, Dictionary<string, object> param, ResultHandler handler)
		{
			InvokeService(new RemoteServiceRequest(serviceName, param, handler));
		}
		
		public void InvokeServiceBatch(IList<RemoteServiceRequest> reqList)
		{
			lock(_remoteServiceList)
			{
				_remoteServiceList.AddRange(reqList);
			}
			
			if ( CanInvoke() )
			{
				StartCoroutine(StartInvokeService());
			}
		}
		
		/// <summary>
		/// Converts a Lua array of tables holding serviceName, param and handler. If any entry is
		/// not a table, the method returns without queueing anything, including earlier entries.
		/// </summary>
		public void LuaInvokeServiceBatch(LuaTable reqList)
		{
			if (reqList == null)
			{
				return;
			}
			
			List<RemoteServiceRequest> requestList = new List<RemoteServiceRequest>();
			var enumerator = reqList.GetEnumerator();
			while(enumerator.MoveNext())
			{
				LuaTable reqTable = enumerator.Value as LuaTable;
				if (reqTable == null)
				{
					return;
				}
				
				string serviceName = Convert.ToString(reqTable["serviceName"]);
				LuaTable reqParam = reqTable["param"] as LuaTable;
				LuaFunction handler = reqTable["handler"] as LuaFunction;
				Dictionary<string, object> param = null;
				if (reqParam != null)
				{
					param = new Dictionary<string, object>();
					var enumeratorParam = reqParam.GetEnumerator();
					while(enumeratorParam.MoveNext())
					{
						// Keys are stringified, so a Lua key 1 becomes "1".
						param[Convert.ToString(enumeratorParam.Key)] = enumeratorParam.Value;
					}
				}
				
				// Stays null when the Lua table gives no handler.
				ResultHandler lastHandler = null;
				if(handler != null)
				{
					lastHandler = (RemoteServiceResponseResult result)=>{
						handler.Call(result);
					};
				}
				
				requestList.Add(new RemoteServiceRequest(serviceName, param, lastHandler));
			}
			
			// An empty table queues nothing and starts no coroutine.
			if (requestList.Count > 0)
			{
				InvokeServiceBatch(requestList);
			}
		}
		
		private bool CanInvoke()
		{
			return !_isInvoking && _remoteServiceList.Count > 0;
		}
		
		private IEnumerator StartInvokeService()
		{
			if (DebugMode)
			{
				GameLog.Log ("Start invoke service. Number: " + _remoteServiceList.Count);
			}
			
			while(_remoteServiceList.Count > 0)
			{
				_isInvoking = true;
				
				List<RemoteServiceRequest> reqList = new List<RemoteServiceRequest>();
				// Snapshot and clear under the lock, so requests added while this batch waits go
				// into the next pass.
				lock(_remoteServiceList)
				{
					reqList.AddRange(_remoteServiceList);
					_remoteServiceList.Clear();
				}

				RemoteServiceRequestPackage requestPackage = new RemoteServiceRequestPackage
				{
					Seq = Seq,
					RequestList = reqList,
					Ts = GetCurrServerTimestamp()
				};

				// Sign is the lowercase MD5 hex of Seq, an empty string, Ts and the key
				// concatenated; Seq 5, Ts 1000 and key "k" hash the string "51000k".
				requestPackage.Sign = GetMd5HashString(string.Format("{0}{1}{2}{3}", Seq, string.Empty, requestPackage.Ts, SecureKey));

				string request = fastJSON.JSON.Instance.ToJSON(requestPackage);
				byte[] bs = Encoding.UTF8.GetBytes(request);
				string url = GatewayUrl + "sid=" + SessionId;

				// A throwing begin listener is logged and the request is still sent.
				if(InvokeBeginEvent != null)
				{
					try{
						InvokeBeginEvent(this, new InvokeBeginEventArgs(requestPackage));
					}catch(Exception e){
						GameLog.LogException(e);
					}
				}
				
				if (DebugMode)
				{
					GameLog.Log("Request: " + url + "\n" + request);
				}

				// Passing a body makes this a POST; the yield resumes once the response or an
				// error arrives.
				WWW www = new WWW(url, bs);
				yield return www;
				string rs = null;
				// A network error is turned into a JSON reply with ErrorCode -1, so it takes the
				// same path and every request in the batch gets that code.
				if (www.error == null)
				{
					if (DebugMode)
					{
						GameLog.Log("Response: " + www.text);
					}

					rs = Encoding.UTF8.GetString(www.bytes);

				}
				else 
				{
					GameLog.Log("Connect error: " + www.error);
					var error = new Dictionary<string, object>();
					error["ErrorCode"] = RemoteServiceErrorCode.ErrorCodeNetworkError;
					rs = fastJSON.JSON.Instance.ToJSON(error);
				}
				// Exceptions are logged so the loop still clears _isInvoking and continues.
				try
				{
					ResponseCallback(rs, requestPackage, reqList);
				}
				catch(Exception e)
				{
					GameLog.LogException(e);
				}

				_isInvoking = false;
			}
			
			if (DebugMode)
			{
				GameLog.Log("Invoke service finished!");
			}
		}
		
		/// <summary>
		/// Returns false only when the end event's Cancel is set; StartInvokeService ignores the
		/// value.
		/// </summary>
		private bool ResponseCallback( string rs, RemoteServiceRequestPackage requestPackage, List<RemoteServiceRequest> reqList)
		{
			Dictionary<string, object> srcResponse = null;
			try
			{
				// Seq advances only when parsing succeeds; otherwise a substitute reply with the
				// unknown-error code and a message is used.
				srcResponse = (Dictionary<string, object>)fastJSON.JSON.Instance.Parse(rs);
				++Seq;
			}
			catch (Exception e)
			{
				srcResponse = new Dictionary<string, object>();
				srcResponse["ErrorCode"] = RemoteServiceErrorCode.ErrorCodeUnkownError;
				srcResponse["ErrorMessage"] = "数据出现错误, 请退出重新登录";

				if(DebugMode)
				{
					GameLog.LogWarning ("Json parse error: ");
					GameLog.LogException(e);
				}
			}

			if (srcResponse.ContainsKey("sid"))
			{
				SessionId = srcResponse.GetValue<string>("sid");
			}

			if (srcResponse.ContainsKey("Seq"))
			{
				Seq = srcResponse.GetValue<int>("Seq");
			}
			
			RemoteServiceResponsePackage responsePackage = new RemoteServiceResponsePackage();
			responsePackage.Sign = srcResponse.GetValue<string>("Sign");
			responsePackage.Ts = srcResponse.GetValue<int>("Ts");
			responsePackage.Result = srcResponse.GetValue<Dictionary<string,object>>("Result");
			responsePackage.CommonData = srcResponse.GetValue<Dictionary<string,object>>("CommonData");
			responsePackage.RawContent = rs;
			
			
			responsePackage.ErrorCode = srcResponse.GetValue<int>("ErrorCode");
			responsePackage.ErrorMessage = srcResponse.GetValue<string>("ErrorMessage");

			// tsSpan is local estimate minus server Ts; local 1100 and server 1000 give 100, so
			// the offset drops by 100 seconds and the next estimate is about 1000. Differences of
			// 30 seconds or less are left alone.
			if(responsePackage.Ts > 0)
			{
				int tsSpan = GetCurrServerTimestamp() - responsePackage.Ts;
				if(Math.Abs(tsSpan) > 30)
				{
					ClienServerTimeSpan -= TimeSpan.FromSeconds(tsSpan);
				}
			}

			// Built only when InvokeEndEvent has subscribers; Cancel is read before any handler
			// runs.
			InvoteEndEventArgs endEvent = null;
			if(InvokeEndEvent != null)
			{
				endEvent = new InvoteEndEventArgs(requestPackage, responsePackage);
				if(endEvent.Cancel)
				{
					return false;
				}
			}
			
			foreach(RemoteServiceRequest req in reqList)
			{
				// Each request starts with the package-level code and message; its own entry in
				// Result, keyed by service name, can override them.
				RemoteServiceResponseResult reqResult = new RemoteServiceResponseResult(){
					ErrorCode = responsePackage.ErrorCode,
					ErrorMessage = responsePackage.ErrorMessage,
				};

				if (responsePackage.Result != null && responsePackage.Result.ContainsKey(req.ServicerName))
				{
					var serviceResult = responsePackage.Result.GetValue<Dictionary<string,object>>(req.ServicerName);
					
					// ErrorCode ErrorMessage 都是可选的
					if (serviceResult.ContainsKey("ErrorCode"))
						reqResult.ErrorCode = serviceResult.GetValue<int>("ErrorCode");
					
					if(serviceResult.ContainsKey("ErrorMessage"))
						reqResult.ErrorMessage = serviceResult.GetValue<string>("ErrorMessage");
					
					reqResult.Data = serviceResult.GetValue<object>("Data");
				}
				else if(reqResult.IsSuccess)
				{
					reqResult.ErrorCode = RemoteServiceErrorCode.ErrorCodeServiceNotFound;
					reqResult.ErrorMessage = "服务器请求错误, 请检查网络";
					GameLog.LogWarning("Service [" + req.ServicerName + "] not found!");
				}

				// Fills a missing message from the description table; codes absent from it leave
				// the message null.
				if ( !reqResult.IsSuccess && string.IsNullOrEmpty(reqResult.ErrorMessage))
				{
					reqResult.ErrorMessage = RemoteServiceErrorCode.GetErrorDesc(reqResult.ErrorCode);
				}
				
				// A throwing handler is logged and skips ErrorEvent for that request; the
				// remaining requests still get their results.
				try
				{
					req.Response(reqResult);

					if ( !reqResult.IsSuccess && ErrorEvent != null)
					{
						ErrorEvent(this, new ErrorEventArgs(reqResult));
					}
				}
				catch (Exception e)
				{
					GameLog.LogException(e);
				}
			}
			
			if (InvokeEndEvent != null && endEvent != null)
			{	
				try
				{
					InvokeEndEvent(this, endEvent);
				}
				catch (Exception e)
				{
					GameLog.LogException(e);
				}
			}

			// Gets a fresh args object and fires after InvokeEndEvent.
			if(RequestFinishedEvent != null)
			{
				endEvent = new InvoteEndEventArgs(requestPackage, responsePackage);
				try{
					RequestFinishedEvent(this, endEvent);
				}catch (Exception e)
				{
					GameLog.LogException(e);
				}
			}

			return true;
		}

		private static readonly DateTime dateTimeStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// Whole seconds since the Unix epoch, shifted by ClienServerTimeSpan and truncated to int.
		/// </summary>
		public int GetCurrServerTimestamp()
		{
			return (int)((DateTime.UtcNow - dateTimeStart + ClienServerTimeSpan).TotalSeconds);
		}

		/// <summary>
		/// Returns the MD5 of the UTF-8 bytes as 32 lowercase hex characters.
		/// </summary>
		public static string GetMd5HashString(string unhashed)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(unhashed);

			MD5CryptoServiceProvider csp = new MD5CryptoServiceProvider();
			byte[] hashBytes = csp.ComputeHash(bytes);
			
			StringBuilder result = new StringBuilder();
			for(int i=0; i<hashBytes.Length; i++)
			{
				result.Append(hashBytes[i].ToString("x2"));
			}
			
			return result.ToString();
		}
	}

}
