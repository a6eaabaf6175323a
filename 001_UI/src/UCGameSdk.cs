/*
 * Wraps an Android Java SDK class for Unity: every request is a static call on that class, and
 * results come back as JSON strings to OnUCGameSdkCallback. That handler parses each message,
 * reads its callbackType, code and data, and dispatches to a per-type handler. Requests that
 * expect an answer store a one-shot Action callback first, which the matching handler clears and
 * invokes; login, logout, float-menu and user-center results are also raised as events. The
 * Instance getter must be used first, because it creates the host GameObject and tells the Java
 * side its name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UCGameSdk : MonoBehaviour
{
	//Callback Types
	public const string CALLBACKTYPE_InitSDK = "InitSDK";
	public const string CALLBACKTYPE_Login = "Login";
	public const string CALLBACKTYPE_Logout = "Logout";
	public const string CALLBACKTYPE_FloatMenu = "FloatMenu";
	public const string CALLBACKTYPE_UserCenter = "UserCenter";
	public const string CALLBACKTYPE_EnterUI = "EnterUI";
	public const string CALLBACKTYPE_Pay = "Pay";
	public const string CALLBACKTYPE_UPointCharge = "UPointCharge";
	public const string CALLBACKTYPE_IsUCVip = "IsUCVip";
	public const string CALLBACKTYPE_GetUCVipInfo = "GetUCVipInfo";


	// event handler

	public event EventHandler<UCGameSdkEventArgs<UCGameSdkResult>> LoginEvent;
	public event EventHandler<UCGameSdkEventArgs<UCGameSdkResult>> LogoutEvent;
	public event EventHandler<UCGameSdkEventArgs<UCGameSdkResult>> FloatMenuEvent;
	public event EventHandler<UCGameSdkEventArgs<UCGameSdkResult>> UserCenterEvent;

	/// <summary>
	/// Every Java call in this class, through CallSdkApi or GetSid, targets this one class name.
	/// </summary>
	private const string SDK_JAVA_CLASS = "cn.uc.gamesdk.unity3d.UCGameSdk";

	/// <summary>
	/// Callers may assign this before the first Instance access to host the component on their own
	/// object; its name then becomes the receiver name.
	/// </summary>
	public static GameObject InstanceGameObject;

	/// <summary>
	/// Guards float button calls: creation happens once, and showing is skipped until creation has
	/// been requested.
	/// </summary>
	private bool _isCreatedFloatButton = false;

	private static UCGameSdk _instance = null;

	/// <summary>
	/// Default receiver name, used only when Instance has to create its own GameObject.
	/// </summary>
	private static string _receiverGameobject = "_uc_";

	/// <summary>
	/// Each request overwrites its slot, so only the latest callback per request type survives; for
	/// example, calling Login twice before a result means only the second callback runs.
	/// </summary>
	private Action<UCGameSdkResult> _initCallback;

	private Action<UCGameSdkResult> _loginCallback;

	private Action<UCGameSdkResult> _logoutCallback;

	private Action<UCGameSdkResult> _uPointChargeCallback;

	private Action<UCGameSdkResult> _getIsVipCallback;

	private Action<UCGameSdkResult> _getUcVipInfoCallback;

	private Action<UCGameSdkResult> _paymentCallback;

	public static UCGameSdk Instance{
		get{
			// Lazy singleton: the host object is created hidden and kept across scene loads, and
			// GetComponent runs before AddComponent so a component already on a supplied object is
			// reused rather than duplicated.
			if (_instance == null) {

				if(InstanceGameObject == null)
				{
					InstanceGameObject = new GameObject(_receiverGameobject);
					InstanceGameObject.hideFlags = HideFlags.HideAndDontSave;

					UnityEngine.Object.DontDestroyOnLoad(InstanceGameObject);
				}
				else
				{
					_receiverGameobject = InstanceGameObject.name;
				}



				_instance = InstanceGameObject.GetComponent<UCGameSdk> ();

				if (_instance == null) {
					_instance = InstanceGameObject.AddComponent<UCGameSdk> ();
				}

				// Sent only once, when the singleton is first resolved, so the receiver name
				// passed is the one fixed at that moment.
				CallSdkApi ("setReceiveMsgGoName", new object[]{ _receiverGameobject });

			}

			return _instance;
		}
	}

	public void SetLogLevel(UcSdkLogLevel logLevel)
	{
		CallSdkApi ("setLogLevel", new object[] {(int) logLevel});
	}
	
	public void SetOrientation(ScreenOrientation orientation)
	{
		// Only the three landscape values map to 1; Portrait, PortraitUpsideDown and any other
		// value are sent as 0.
		int iOrientation = 0;
		
		if (ScreenOrientation.LandscapeLeft == orientation || 
		    ScreenOrientation.LandscapeRight == orientation ||
		    ScreenOrientation.Landscape == orientation)
		{
			iOrientation = 1;
		}
		
		CallSdkApi ("setOrientation", new object[] {iOrientation});
	}
	
	public void SetLoginUiSwitch(UcLoginUi loginUiSwitch)
	{
		CallSdkApi ("setLoginUISwitch", new object[] {(int) loginUiSwitch});
	}


	/// <summary>
	/// 初始化SDK
	/// </summary>
	/// <param name="debugMode">是否为打印Log模式(调试模式)，true或false</param>
	public void InitSdk(
		int cpId, 
		int gameId, 
		int serverId, 
		string serverName, 
		bool debugMode=false,
		bool enableLogout=false, 
		bool enablePayHistory=true,
		Action<UCGameSdkResult> callback = null )
	{
		_initCallback = callback;

		// The array is positional and its order differs from the parameter list: debugMode comes
		// first, and enablePayHistory precedes enableLogout.
		CallSdkApi ("initSDK", new object[] {debugMode, cpId, gameId, serverId, serverName, enablePayHistory, enableLogout});
	}
    
	/// <summary>
	/// 登录 - 内部调用登录按钮
	/// </summary>
	/// <param name="enableGameAccount">是否开启注册和游客登录</param>
	/// <param name="gameAccountTitle">游戏注册和游客账号（限12位）标题, null不显示此功能</param>
	public void Login(bool enableGameAccount, string gameAccountTitle, Action<UCGameSdkResult> callback)
	{
		_loginCallback = callback;
		
		CallSdkApi ("login", new object[] {enableGameAccount, gameAccountTitle});
	}

	public string GetSid()
	{
		// Calls the Java class directly instead of going through CallSdkApi, because CallSdkApi
		// cannot return a value; the using block disposes the Java class reference afterwards.
		using (AndroidJavaClass jc = new AndroidJavaClass (SDK_JAVA_CLASS))
		{
			return jc.CallStatic<string>("getSid");
		}
	}
	
	/// <summary>
	/// 注销 - 内部调用
	/// </summary>
	public void Logout(Action<UCGameSdkResult> callback)
	{
		_logoutCallback = callback;
		CallSdkApi ("logout");
	}
	
	/// <summary>
	/// 创建悬浮按钮
	/// </summary>
	public void CreateFloatButton()
	{
		// Repeated calls send createFloatButton only once until DestroyFloatButton resets the
		// flag.
		if (!_isCreatedFloatButton)
		{
			_isCreatedFloatButton = true;
			
			CallSdkApi ("createFloatButton");
		}
	}
	
	/// <summary>
	/// 显示和隐藏悬浮按钮
	/// </summary>
	public void ShowFloatButton(UcFloatButtonPlace place, bool visible)
	{
		float x = 0;
		float y = 0;
		
		// Without a prior CreateFloatButton this method sends nothing. An unlisted place leaves x
		// and y at 0, the same as NdToolBarTopLeft.
		if (_isCreatedFloatButton)
		{
			switch(place)
			{
			    case UcFloatButtonPlace.NdToolBarTopLeft: x = 0; y = 0; break;
			    case UcFloatButtonPlace.NdToolBarLeftMid: x = 0; y = 50; break;
			    case UcFloatButtonPlace.NdToolBarBottomLeft: x = 0; y = 100; break;
			    case UcFloatButtonPlace.NdToolBarTopRight: x = 100; y = 0; break;
			    case UcFloatButtonPlace.NdToolBarRightMid: x = 100; y = 50; break;
			    case UcFloatButtonPlace.NdToolBarBottomRight: x = 100; y = 100; break;
			    default: break;
			}

		    CallSdkApi ("showFloatButton", new object[]{x, y, visible});
		}
	}
	
	/// <summary>
	/// 销毁悬浮按钮
	/// </summary>
	public void DestroyFloatButton()
	{
		CallSdkApi ("destroyFloatButton");
		
		// The flag is cleared whether or not the button was created, so CreateFloatButton will
		// send a new create call afterwards.
		_isCreatedFloatButton = false;
	}
	
	/// <summary>
	/// 保存用户当前游戏区服，只需当用户所在游戏区服更改时调用该方法即可
	/// <param name="zoneName">游戏区服名称，不超过12个字符</param>
	/// <param name="roleId">服务器端玩家唯一性标识，empty为不存在</param>
	/// <param name="roleName">游戏角色名称，empty为不存在</param>
	/// </summary>
	public void NotifyZone(string zoneName, string roleId, string roleName)
	{
		CallSdkApi ("notifyZone", new object[]{zoneName, roleId, roleName});
	}
	
	/// <summary>
	/// SDK充值
	/// </summary>
	/// <param name="amount">商品金额</param>
	/// <param name="customInfo">扩展数据，SDK透传，选填</param>
	public void Pay(bool allowContinuousPay, float amount, string roleId, string roleName, string grade, string customInfo, Action<UCGameSdkResult> callback)
	{
		_paymentCallback = callback;
		
		CallSdkApi ("pay", new object[]{allowContinuousPay, amount, roleId, roleName, grade, customInfo});
	}

    /// <summary>
    /// SDK查询U点余额和充值接口
    /// </summary>
	public void UPointCharge(Action<UCGameSdkResult> callback = null)
	{
		_uPointChargeCallback = callback;
		
		CallSdkApi ("uPointCharge");
	}

    /// <summary>
    /// 进入SDK用户中心
    /// </summary>
	public void EnterUserCenter()
	{
		CallSdkApi ("enterUserCenter");
	}
	
	/// <summary>
    /// 进入SDK指定功能页面
    /// </summary>
	public void EnterUI(string business)
	{
		CallSdkApi ("enterUI", new object[]{business});
	}
	
	/// <summary>
    /// 数据上报
    /// </summary>
    /// <param name="dataType"> 1（必选）激活游戏帐号，2（必选）创建角色，3（必选）登录游戏，4（必选）账户余额变化，5（必选）玩家升级，6（必选）玩家退出游戏，7 游戏", 8（可选）游戏部落", 9（可选）游戏直播（直播仅限初始化时打开）</param>
    /// <param name="dataStr"> 数据上报，参数为JsonString格式。各情况的JsonString内容，参考SDK文档</param>
	public void SubmitExtendData(string dataType, string dataStr)
	{
		CallSdkApi("submitExtendData", new object[]{dataType, dataStr});
	}
	
	/// <summary>
    /// 检查是否为UC会员
    /// </summary>
	public void IsUCVip(Action<UCGameSdkResult> callback)
	{
		_getIsVipCallback = callback;
		
		CallSdkApi ("isUCVip");
	}
	
	public void ExitSDK()
	{
		// The button is destroyed before exitSDK is sent, and only if it was created. Because
		// OnApplicationQuit also calls this, an explicit call followed by quitting sends exitSDK
		// twice.
		if(_isCreatedFloatButton)
		{
			DestroyFloatButton();
		}

		CallSdkApi ("exitSDK");
	}

	private static void CallSdkApi(string apiName, params object[] args)
	{
		GameLog.Log ("Unity3D " + apiName + " calling...");

		using (AndroidJavaClass jc = new AndroidJavaClass (SDK_JAVA_CLASS))
		{
			// args is passed through unchanged, so its element order and types must match the Java
			// static method's signature.
			jc.CallStatic(apiName, args);
		}
	}
	
	void OnApplicationQuit() 
	{
		ExitSDK();
	}
	
	private void OnUCGameSdkCallback(string jsonstr)
	{
		LogInfo ("UCCallbackMessage - OnUCGameSdkCallback message: jsonstr=" + jsonstr);
		
		// Expects a JSON object carrying callbackType, code and data. A missing key throws
		// KeyNotFoundException, and a non-object payload fails the cast.
		Dictionary<string, object> ucMsg = (Dictionary<string, object>)fastJSON.JSON.Instance.Parse(jsonstr);
		
		string callbackType = (string)ucMsg["callbackType"];
		int code = Convert.ToInt32(ucMsg["code"]);
		object data = ucMsg["data"];
		
		// data is cast to the type each handler expects: a string for most types, a dictionary for
		// Pay and GetUCVipInfo, and a bool for IsUCVip. A callbackType not listed here is ignored.
		switch(callbackType)
		{
			case CALLBACKTYPE_InitSDK:	OnInitResult(code, (string)data); break;
			case CALLBACKTYPE_Login: 	OnLoginResult(code, (string)data); break;
			case CALLBACKTYPE_Logout: 	OnLogout(code, (string)data); break;
			case CALLBACKTYPE_FloatMenu: OnFloatMenu(code, (string)data); break;
			case CALLBACKTYPE_UserCenter: OnUserCenter(code, (string)data); break;
			case CALLBACKTYPE_EnterUI: OnEnterUI(code, (string)data); break;
			case CALLBACKTYPE_Pay: OnPayCallback(code, (Dictionary<string, object>)data); break;
			case CALLBACKTYPE_UPointCharge: OnUPointCharge(code, (string)data); break;
			case CALLBACKTYPE_IsUCVip:OnIsUCVipResult(code, (bool)data); break;
			case CALLBACKTYPE_GetUCVipInfo:OnGetUCVipInfoResult(code, (Dictionary<string, object>)data); break;
		}
		

	}

	private void OnInitResult(int code, string msg)
	{
		UCGameSdkResult result = new UCGameSdkResult (){
			Success = code == 0,
			Code = code,
			Message = msg
		};

		if(_initCallback != null)
		{
			// The slot is cleared before the callback runs. A callback that starts a new request
			// can therefore store its new callback without it being wiped, and a repeated result
			// with no new request reaches nobody.
			Action<UCGameSdkResult> callback = _initCallback;
			_initCallback = null;
			callback(result);
		}
	}

	private void OnLoginResult(int code, string msg)
	{
		UCGameSdkResult result = new UCGameSdkResult (){
			Success = code == 0,
			Code = code,
			Message = msg
		};

		if (_loginCallback != null)
		{
			Action<UCGameSdkResult> callback = _loginCallback;
			_loginCallback = null;

			callback(result);
		}

		// The one-shot callback runs first, then every LoginEvent subscriber receives the same
		// result object.
		if (LoginEvent != null)
		{
			LoginEvent(this, new UCGameSdkEventArgs<UCGameSdkResult>(){
				Result = result
			});
		}

	}

	private void OnLogout(int code, string msg)
	{
		UCGameSdkResult result = new UCGameSdkResult (){
			Success = code == 0,
			Code = code,
			Message = msg
		};

		if(_logoutCallback != null)
		{
			Action<UCGameSdkResult> callback = _logoutCallback;
			_logoutCallback = null;
			
			callback(result);
		}

		if (LogoutEvent != null)
		{
			LogoutEvent(this, new UCGameSdkEventArgs<UCGameSdkResult>(){
				Result = result
			});
		}
	}
	
	private void OnFloatMenu(int code, string msg)
	{
		UCGameSdkResult result = new UCGameSdkResult (){
			Success = true,
			Code = code,
			Message = msg
		};

		if (FloatMenuEvent != null)
		{
			FloatMenuEvent(this, new UCGameSdkEventArgs<UCGameSdkResult>(){
				Result = result
			});
		}
	}
	
	private void OnPayCallback(int code, Dictionary<string, object> jsonOrder)
	{
		LogInfo(string.Format("UCCallbackMessage - OnPayCallback: code={0}", code));
		
		// Only the code reaches the caller; Message and Data stay unset, and the order dictionary
		// is not copied into the result.
		UCGameSdkResult result = new UCGameSdkResult (){
			Success = code == 0,
			Code = code
		};


		if (_paymentCallback != null)
		{
			Action<UCGameSdkResult> callback = _paymentCallback;
			_paymentCallback = null;
			
			callback(result);
		}


	}


	
	private void OnUserCenter(int code, string msg)
	{
		// With no subscribers the method returns before logging, so the log line appears only when
		// the event fires.
		if(UserCenterEvent == null)
		{
			return;
		}

		UCGameSdkResult result = new UCGameSdkResult (){
			Success = code == 0 || code == -701 || code == -700,
			Code = code,
			Message = msg
		};

		UserCenterEvent(this, new UCGameSdkEventArgs<UCGameSdkResult>(){
			Result = result
		});
		
		LogInfo(string.Format("UCCallbackMessage - OnUserCenter: code={0}, msg={1}", code, msg));
	}
	
	private void OnUPointCharge(int code, string msg)
	{
		if(_uPointChargeCallback == null)
		{
			return;
		}

		// Success is true only for code -701; a code of 0 yields Success false.
		UCGameSdkResult result = new UCGameSdkResult (){
			Success = code == -701,
			Code = code,
			Message = msg
		};

		Action<UCGameSdkResult> callback = _uPointChargeCallback;
		_uPointChargeCallback = null;
		
		callback (result);
	}
	
	private void OnEnterUI(int code, string msg)
	{
		LogInfo(string.Format("UCCallbackMessage - OnEnterUI: code={0}, msg={1}", code, msg));
	}
	
	private void OnIsUCVipResult(int code, bool isUCVip)
	{
		if(_getIsVipCallback == null)
		{
			return;
		}

		UCGameSdkResult result = new UCGameSdkResult (){
			Success = code == 0,
			Code = code,
			Data = isUCVip as object
		};

		Action<UCGameSdkResult> callback = _getIsVipCallback;
		_getIsVipCallback = null;

		callback(result);
	}
	
	private void OnGetUCVipInfoResult(int code, Dictionary<string, object> jsonUCVipInfo)
	{
		if(_getUcVipInfoCallback == null)
		{
			return;
		}

		UCGameSdkResult result = new UCGameSdkResult (){
			Success = code == 0,
			Code = code
		};

		Action<UCGameSdkResult> callback = _getUcVipInfoCallback;
		_getUcVipInfoCallback = null;

		callback(result);
	}

	private void LogInfo(string msg)
	{
		GameLog.Log (msg);
	}
}

/// <summary>
/// Shared result shape for callbacks and events. Success is derived from Code by each handler's own
/// rule, and Message or Data may be left null depending on the callback type.
/// </summary>
public class UCGameSdkResult
{
	public bool Success;
	public int Code;
	public string Message;
	public object Data;
}

/// <summary>
/// Generic wrapper so the events can carry a UCGameSdkResult through the standard EventHandler
/// pattern.
/// </summary>
public class UCGameSdkEventArgs<T> : EventArgs{
	public T Result;
}
