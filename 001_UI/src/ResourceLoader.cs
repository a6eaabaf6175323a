/*
 * Every public load goes through LoadBundles, which puts all names into one BundleOperation and
 * hands it to BundleManager. The results are lined up with the requested names, with null for
 * failures, and each loaded bundle is remembered by name. Object loads pass on mainAsset, while
 * scene loads pass the bundle itself. UnloadImmediate forgets a bundle and unloads it regardless
 * of reference count.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 按名字异步加载预设与场景: 每个预设/场景是一个同名资源包 (经 BundleManager 下载和缓存), 取其 mainAsset.
/// 加载的包一直保留, 直到调用者用 UnloadImmediate 卸载.
/// </summary>
public static class ResourceLoader
{
    public delegate void OnLoaded(Object obj);
    public delegate void OnSceneLoaded(IAssetBundle bundle);
    public delegate void OnMultipleLoaded(LoadMultipleResult result);

    private const string CloneSuffix = "(Clone)";

    /// <summary>
    /// Keeps one bundle per name; loading the same name again replaces its entry.
    /// </summary>
    private static readonly Dictionary<string, IAssetBundle> _loaded = new Dictionary<string, IAssetBundle>();

    public static void LoadAsync(string name, OnLoaded callback)
    {
        LoadAsync(name, null, callback);
    }

    /// <summary>
    /// 加载失败时回调收到 null.
    /// </summary>
    public static void LoadAsync(string name, ProgressController progress, OnLoaded callback)
    {
        LoadBundles(new[] { name }, progress, bundles =>
        {
            // A failed load gives the callback null rather than throwing.
            callback(bundles[0] == null ? null : bundles[0].mainAsset);
        });
    }

    public static void LoadSceneAsync(string name, OnSceneLoaded callback)
    {
        LoadSceneAsync(name, null, callback);
    }

    /// <summary>
    /// 场景包加载后由调用者 Application.LoadLevel, 包保留到 UnloadImmediate(name).
    /// </summary>
    public static void LoadSceneAsync(string name, ProgressController progress, OnSceneLoaded callback)
    {
        LoadBundles(new[] { name }, progress, bundles => callback(bundles[0]));
    }

    /// <summary>
    /// 结果按 names 的顺序, 加载失败的位置为 null.
    /// </summary>
    public static void LoadMultipleAsync(string[] names, ProgressController progress, OnMultipleLoaded callback)
    {
        LoadBundles(names, progress, bundles =>
        {
            var objs = new List<Object>();
            foreach (var bundle in bundles)
            {
                objs.Add(bundle == null ? null : bundle.mainAsset);
            }
            callback(new LoadMultipleResult(objs));
        });
    }

    public static void UnloadImmediate(string name)
    {
        IAssetBundle bundle;
        // A null name, or one never loaded or already unloaded, does nothing.
        if (name != null && _loaded.TryGetValue(name, out bundle))
        {
            _loaded.Remove(name);
            // false keeps objects already loaded from the bundle; only the bundle is released and
            // removed from BundleManager's cache.
            bundle.UnloadImmidiately(false);
        }
    }

    /// <summary>
    /// 按实例卸载: 实例名去掉 "(Clone)" 即其资源包名.
    /// </summary>
    public static void UnloadImmediate(GameObject go)
    {
        if (go != null)
        {
            // Example: "PopupConfirm(Clone)" unloads the bundle "PopupConfirm".
            UnloadImmediate(go.name.Replace(CloneSuffix, "").Trim());
        }
    }

    private static void LoadBundles(string[] names, ProgressController progress, System.Action<IAssetBundle[]> done)
    {
        var opn = new BundleOperation();
        foreach (string name in names)
        {
            opn.AddRequest(name, false);
        }
        BundleManager.GetAssetbundleAsync(opn, progress, result =>
        {
            var bundles = new IAssetBundle[names.Length];
            // Requests are matched back to their names, so the result follows the names order
            // whatever order the requests come in. Repeated names each get the same bundle.
            for (int i = 0; i < names.Length; i++)
            {
                foreach (var pair in opn.Requests)
                {
                    // A failed request has a null value, which leaves that position null and keeps
                    // it out of _loaded.
                    if (pair.Value != null && pair.Key.Info.Name == names[i])
                    {
                        bundles[i] = pair.Value;
                        _loaded[names[i]] = pair.Value;
                    }
                }
            }
            done(bundles);
        });
    }
}
