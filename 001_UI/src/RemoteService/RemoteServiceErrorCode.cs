using System.Collections.Generic;

namespace RemoteService
{
	/// <summary>
	/// Result codes shared with the server: 0 is success, and negative values are transport or
	/// protocol failures.
	/// </summary>
	public class RemoteServiceErrorCode
	{
		/// <summary>
		/// 帐号名已存在
		/// </summary>
		public const int ErrorCodeUserNotExist = 3;
		/// <summary>
		/// 成功
		/// </summary>   
		public const int ErrorCodeNoError = 0;
		/// <summary>
		/// 网络错误
		/// </summary>
		public const int ErrorCodeNetworkError = -1;
		/// <summary>
		/// 服务执行错误
		/// </summary>
		public const int ErrorCodeServiceExcuteError = -2;
		/// <summary>
		/// 服务未找到
		/// </summary>
		public const int ErrorCodeServiceNotFound = -3;
		/// <summary>
		/// 签名错误
		/// </summary>
		public const int ErrorCodeSignError = -4;
		/// <summary>
		/// 服务端强制下线
		/// </summary>
		public const int ErrorForceOffLine = -5;
		/// <summary>
		/// 时间戳错误
		/// </summary>
		public const int ErrorTimeInvalid = -6;
		/// <summary>
		/// 会话过期
		/// </summary>
		public const int ErrorCodeLostSession = -7;
		/// <summary>
		/// 这个错误码发生在通用逻辑处理中.比如协议必选字段不存在.数据格式错误
		/// </summary>
		public const int ErrorCodeCommonError = -90;
		/// <summary>
		/// 未知错误
		/// </summary>
		public const int ErrorCodeUnkownError = -99;

		/// <summary>
		/// User-facing text per code. ErrorCodeNoError and ErrorCodeCommonError have no entry, so
		/// lookups for them return null.
		/// </summary>
		private static readonly Dictionary<int, string> _errorCodeDescDict = new Dictionary<int, string>
		{
			{ErrorCodeUserNotExist, "帐号名已存在"},
			{ErrorCodeNetworkError, "网络连接失败啦，请稍后重试"},
			{ErrorCodeServiceExcuteError, "服务执行错误，请稍后重试"},
			{ErrorCodeServiceNotFound, "服务未找到，请稍后重试"},
			{ErrorCodeSignError, "数据包签名错误，请联系GM"},
			{ErrorForceOffLine, "您已被强制下线，请重新进入游戏"},
			{ErrorTimeInvalid, "时间错误，请稍后重试"},
			{ErrorCodeLostSession, "登陆已过期，请重新进入游戏"},
			{ErrorCodeUnkownError, "未知错误，请重试"},
		};

		/// <summary>
		/// Returns null for unmapped codes, so a failed result can still end up with no message.
		/// </summary>
		public static string GetErrorDesc(int errorCode)
		{
			return _errorCodeDescDict.ContainsKey (errorCode) ? _errorCodeDescDict [errorCode] : null;
		}
	}
}
