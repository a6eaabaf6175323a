/*
 * Defines the request and response types for remote service calls. A request holds a service name,
 * a string-keyed parameter dictionary and an optional ResultHandler. The Lua-facing constructor
 * copies a LuaTable into that dictionary and wraps a LuaFunction as the handler. Response hands a
 * RemoteServiceResponseResult to the handler.
 */
using System;
using System.Collections.Generic;
using LuaInterface;

namespace RemoteService {
	public class RemoteServiceResponsePackage {

		/// <summary>
		/// 原始数据
		/// </summary>
		public String RawContent { get; set; }

		/// <summary>
		/// 错误码，0表示成功
		/// </summary>
		public int ErrorCode { get; set; }

		/// <summary>
		/// 错误信息
		/// </summary>
		public String ErrorMessage { get; set; }

		/// <summary>
		/// 时间戳
		/// </summary>
		public int Ts { get; set; }

		/// <summary>
		/// 验证签名
		/// </summary>
		public String Sign { get; set; }

		/// <summary>
		/// 响应结果，动态类型，根据不同功能，返回数据结构不同的业务结果
		/// </summary>
		public Dictionary<String, object> Result {get;set;}

		/// <summary>
		/// 公共数据，包括但不限于系统通知，消息助手变化等
		/// </summary>
		public Dictionary<String, object> CommonData { get; set; }
	}


	public class RemoteServiceRequest {
		
		/// <summary>
		/// 交互参数
		/// </summary>
		public Dictionary<String, object> Param { get; set; }
		/// <summary>
		/// 交互服务名
		/// </summary>
		public String ServicerName { get; set; }

		/// <summary>
		/// Response invokes this handler; when it is null the result is dropped.
		/// </summary>
		public ResultHandler OnResultCallback;
		
		/// <summary>
		/// Param is created lazily because a constructor can leave it null; a repeated key
		/// overwrites the earlier value.
		/// </summary>
		public void PutParam(String key, Object value) {
			if (Param == null) {
				Param = new Dictionary<String, object>();
			}
			Param[key] = value;
		}

		public RemoteServiceRequest(String serviceName, LuaTable param, LuaFunction handler) {
			Dictionary<String, object> dicParam = null;
			if (param != null) {
				dicParam = new Dictionary<String, object>();
				var e = param.GetEnumerator();
				while (e.MoveNext()) {
					// Convert.ToString turns numeric Lua keys such as 1 into "1", so two keys that
					// convert to the same string keep the last value seen.
					dicParam[Convert.ToString(e.Key)] = e.Value;
				}
			}

			ResultHandler onResultCallback = null;
			if (handler != null) {
				onResultCallback = delegate(RemoteServiceResponseResult result) {
					handler.Call(result);
				};
			}

			this.ServicerName = serviceName;
			this.Param = dicParam;
			this.OnResultCallback = onResultCallback;
		}

		/// <summary>
		/// The dictionary is stored without copying, so later changes by the caller show through
		/// Param.
		/// </summary>
		public RemoteServiceRequest(String serviceName, Dictionary<String, object> param, ResultHandler handler) {
			this.ServicerName = serviceName;
			this.Param = param;
			this.OnResultCallback = handler;
		}


		internal void Response(RemoteServiceResponseResult result) {
			if (OnResultCallback != null) {
				OnResultCallback(result);
			}
		}
	}

	public class RemoteServiceResponseResult {

		/// <summary>
		/// 错误码，0表示成功
		/// </summary>
		public int ErrorCode { get; set; }
		
		/// <summary>
		/// 错误信息
		/// </summary>
		public String ErrorMessage { get; set; }

		/// <summary>
		/// 功能响应数据
		/// </summary>
		public Object Data { get; set; }

		/// <summary>
		/// 取消框架处理
		/// </summary>
		public bool CancelErrorProcess { get; set; }

		/// <summary>
		/// Zero is the only success code; any other value, negative included, counts as failure.
		/// </summary>
		public bool IsSuccess {
			get { return ErrorCode == 0; }
		}
	}
}
