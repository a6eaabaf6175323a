/*
 * CacheCommon, run as a coroutine, requests every listed bundle in one BundleOperation and waits
 * until it is done. It then stores each loaded bundle's mainAsset under its bundle name, and
 * GetObject reads from that store; before caching finishes, or for a failed bundle, it returns
 * null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 启动时缓存的常用预设 (加载界面, 弹窗, 装备操作面板): 每个是一个同名资源包, 整个游戏期间常驻.
/// </summary>
public static class GLCommAsset
{
    private static readonly string[] CommonNames =
    {
        "Loading", "PopupConfirm", "PopupInfo", "PopupClosableInfo", "PopupRewardItems", "PopupNormalStage",
        "PopupBossStage", "PopupLevelUp", "EquipEnhance", "EquipRefine", "EquipMount"
    };

    private static readonly Dictionary<string, Object> _objects = new Dictionary<string, Object>();

    public static IEnumerator CacheCommon(MonoBehaviour owner)
    {
        var opn = new BundleOperation();
        foreach (string name in CommonNames)
        {
            opn.AddRequest(name, false);
        }
        // The owner is passed as the progress display only if it is a ProgressController;
        // otherwise null goes through.
        yield return owner.StartCoroutine(BundleManager.GetAssetbundle(opn, owner as ProgressController));
        while (!opn.IsDone)
        {
            yield return null;
        }
        foreach (var pair in opn.Requests)
        {
            // Failed requests have a null value and are skipped, so they never enter the
            // dictionary.
            if (pair.Value != null)
            {
                _objects[pair.Key.Info.Name] = pair.Value.mainAsset;
            }
        }
    }

    /// <summary>
    /// 未缓存的名字返回 null.
    /// </summary>
    public static Object GetObject(string name)
    {
        Object obj;
        _objects.TryGetValue(name, out obj);
        return obj;
    }
}
