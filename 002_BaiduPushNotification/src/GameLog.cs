/*
 * Lets logging be switched on or off per level: four public delegates point either at
 * UnityEngine.Debug methods or at the no-op Hide overloads. The write-only Mode setter rebinds
 * them, and the static constructor sets All, so every level forwards to Unity by default.
 */
using System;

public static class GameLog
{
	/// <summary>
	/// All is its own bit (16), not the union of the other bits. The setter matches None and All
	/// exactly; other values are checked bit by bit, so Log|Error (5) enables Log and LogError
	/// only, and All|Log (17) enables only Log.
	/// </summary>
	[Flags]
	public enum LogType : byte
	{
		None		= 0,
		Log 		= 1,
		Warning 	= 2,
		Error 		= 4,
		Exception	= 8,
		All 		= 16,
	}
	
	public static Action<object> Log;
	public static Action<object> LogWarning;
	public static Action<object> LogError;
	public static Action<Exception> LogException;
	
	static GameLog()
	{
		Log = Hide;
		LogWarning = Hide;
		LogError = Hide;
		LogException = Hide;
		
		Mode = LogType.All;
	}
	
	public static LogType Mode
	{
		set
		{
			if(value == LogType.None)
			{
				// Hide is overloaded, so the object-taking overload is picked once here and shared
				// by the three object delegates.
				var hide = new Action<object>(Hide);
				LogError = hide;
				LogWarning = hide;
				Log = hide;
				LogException = Hide;
				return;
			}
			
			if(value == LogType.All)
			{
				Log = UnityEngine.Debug.Log;
				LogWarning = UnityEngine.Debug.LogWarning;
				LogError = UnityEngine.Debug.LogError;
				LogException = UnityEngine.Debug.LogException;
				return;
			}
			
			if((value & LogType.Log) == LogType.Log)
			{
				Log = UnityEngine.Debug.Log;
			}
			else
			{
				Log = Hide;
			}
			
			
			if((value & LogType.Warning) == LogType.Warning)
			{
				LogWarning = UnityEngine.Debug.LogWarning;
			}
			else
			{
				LogWarning = Hide;
			}
			
			if((value & LogType.Error) == LogType.Error)
			{
				LogError = UnityEngine.Debug.LogError;
			}
			else
			{
				LogError = Hide;
			}
			
			if((value & LogType.Exception) == LogType.Exception)
			{
				LogException = UnityEngine.Debug.LogException;
			}
			else
			{
				LogException = Hide;
			}
		}
	}
	
	static void Hide(object msg)
	{
		
	}

	static void Hide(Exception msg)
	{
		
	}
}
