/*
 * Extension methods that read values from an untyped IDictionary as type T, falling back to a
 * default when the key is missing or the value cannot be converted.
 */
using System;
using System.Reflection;
using System.Collections;
using Common;

namespace Common
{
	public  static class IDictionaryExtention
	{
		public static T GetValueWithDefault<T>(this IDictionary dict, object key, T defaultValue)
		{
			if(dict == null || !dict.Contains(key))
				return defaultValue;
			var val = (dict[key]);
			return ConvertValueWithDefault(val, defaultValue);
		}
		
		/// <summary>
		/// Tries, in order: null returns the default; a value already of type T is cast; string
		/// uses Convert.ToString; otherwise reflection looks for Convert.To{T.Name} taking the
		/// value's type, so long 5 as int calls Convert.ToInt32(Int64). If no overload matches or
		/// the conversion throws, the exception is logged and the default is returned.
		/// </summary>
		public static T ConvertValueWithDefault<T>(this object val, T defaultValue)
		{
			if(val == null) 
				return defaultValue;
			if(val is T)
				return (T)val;
			if(typeof(T) == typeof(string))
				return (T)(object)Convert.ToString(val);
			var m = "To" + typeof(T).Name;
			T result = defaultValue;
			try
			{
				var method = typeof(Convert).GetMethod(m, new Type[]{val.GetType()});
				result = (T)method.Invoke(null, new object[]{val});
			}
			catch(Exception e)
			{
				GameLog.Log("Can not convert " + val + "(" + val.GetType() + ") to " + typeof(T));
                GameLog.LogException(e);
			}
			return result;
		}	
		
		public static T GetValue<T>(this IDictionary dict, object key)
		{
			return GetValueWithDefault(dict, key, default(T));
		}
	}
}
