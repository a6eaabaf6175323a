/*
 * Init creates a LuaState, lets scripts load types from the game and engine assemblies, then runs
 * every script in the bundle. CallLuaBehaviour and CallLuaStatic both go through Call, which finds
 * a global table and its function by name. A missing table or function, or a call before Init, is
 * logged and ignored, and exceptions thrown by Lua are logged rather than rethrown.
 */
using System.Linq;
using LuaInterface;
using UnityEngine;

/// <summary>
/// MonoBehaviour 与游戏 Lua ("aul" 资源包) 之间的桥.
/// Lua 行为按 GameObject 的名字找同名 Lua 表, 调用其函数 (第一个参数是该 GameObject);
/// Lua 静态调用按类名找同名 Lua 表.
/// </summary>
public static class MonoLua
{
    private static LuaState _lua;

    /// <summary>
    /// 执行包内全部脚本 (按名字顺序), 并让 Lua 能 import_type 游戏与引擎的类型.
    /// </summary>
    public static void Init(IAssetBundle luaBundle)
    {
        _lua = new LuaState();
        // Distinct stops the same assembly being loaded twice when both types live in one
        // assembly.
        foreach (var assembly in new[] { typeof(MonoLua).Assembly, typeof(GameObject).Assembly }.Distinct())
        {
            _lua.DoString(string.Format("luanet.load_assembly('{0}')", assembly.GetName().Name));
        }
        // Run in name order, so a script that uses a table another script defines must sort after
        // it.
        foreach (TextAsset script in luaBundle.LoadAll().OfType<TextAsset>().OrderBy(s => s.name))
        {
            _lua.DoString(script.text);
        }
    }

    public static void CallLuaBehaviour(this GameObject go, string method, params object[] args)
    {
        // Example: a GameObject named "Hero(Clone)" called with (a, b) calls Hero.method(go, a,
        // b). An explicit null args array passes (go, null).
        Call(go.name.Replace("(Clone)", "").Trim(), method, new object[] { go }.Concat(args ?? new object[] { null }).ToArray());
    }

    public static void CallLuaStatic(string className, string method, params object[] args)
    {
        Call(className, method, args);
    }

    private static void Call(string table, string method, object[] args)
    {
        var lt = _lua == null ? null : _lua[table] as LuaTable;
        var fn = lt == null ? null : lt[method] as LuaFunction;
        if (fn == null)
        {
            GameLog.LogError(string.Format("Lua: {0}.{1} not found", table, method));
            return;
        }
        try
        {
            fn.Call(args);
        }
        catch (System.Exception e)
        {
            GameLog.LogError(string.Format("Lua: {0}.{1}: {2}", table, method, e.Message));
        }
    }
}
