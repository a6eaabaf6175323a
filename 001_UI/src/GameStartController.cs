/*
 * Boots the game by reading a bundle dependency list from disk, queuing the asset bundles listed
 * under the "common" key followed by the login scene bundle, and, once BundleManager delivers
 * them, loading every asset in each bundle and switching to the Login level.
 * InitAssetBundleDependencyConfig must fill the dependency dictionary before Start reads it.
 * Bundle URLs and the dependency file both resolve against the same relative build directory.
 */
using Common.Linq;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameStartController : MonoBehaviour
{

    /// <summary>
    /// Maps a bundle name to its dependency names, stored in reverse of the order they appear in
    /// the dependency file.
    /// </summary>
    Dictionary<string, string[]> _assestBundleDependencyConfig = new Dictionary<string, string[]>();
    private List<string> _needLoadList = new List<string>();

    private const string TmpUrl = "build/Android/20130912183425";
    private string _tmpUrl = "file://" + Path.GetFullPath(TmpUrl).Replace('\\', '/') + "/";

    private string GetAssetBundleUrl(string name)
    {
        // For example, name "common" yields the base URL followed by "common.abdata".
        return _tmpUrl + name + ".abdata";
    }

    // Use this for initialization
    void Start()
    {
        InitAssetBundleDependencyConfig();

        BundleOperation bundleOp = new BundleOperation();
        // Throws KeyNotFoundException if the dependency file had no "common" line.
        foreach (var name in _assestBundleDependencyConfig["common"])
        {
            bundleOp.AddRequest(GetAssetBundleUrl(name));
        }

        // Added after the loop, so the scene bundle is requested after all common bundles.
        bundleOp.AddRequest(GetAssetBundleUrl("scene^Scenes^Login"));

        //开始执行
        BundleManager.GetAssetbundleAsync(bundleOp, result =>
        {
            foreach (var bundle in result.Bundles)
            {
                bundle.LoadAll();
            }
            Application.LoadLevel("Login");

        });

    }

    void StartLoadAssetBundle()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    #region 为加载顺序服务

    private void InitAssetBundleDependencyConfig()
    {
        string[] lines = File.ReadAllLines(Path.Combine(TmpUrl, "version/dependency.txt"));
        foreach (var line in lines)
        {
            // Each line is expected as "name:dep1,dep2"; a line without a colon makes tmp[1]
            // throw, and a repeated name overwrites the earlier entry. E.g. "common:a,b,c" stores
            // [c, b, a].
            var tmp = line.Split(':');
            var deps = tmp[1].Split(',');
            //本列表的顺序，就是程序的加载顺序，后依赖先
            _assestBundleDependencyConfig[tmp[0]] = deps.Reverse().ToArray();
        }
    }

    private AssetBundle LoadAssetBundleWithDep(string assetbundleName)
    {
        if (_assestBundleDependencyConfig.ContainsKey(assetbundleName))
        {
            var deps = _assestBundleDependencyConfig[assetbundleName];
            for (int i = deps.Length - 1; i >= 0; i--)
            {
            }
        }

        if (assetbundleName != "common")
        {
        }

        return null;
    }

    private IEnumerable LoadAssetBundle(string assetbundleName)
    {
        var bs = File.ReadAllBytes(Path.Combine(TmpUrl, assetbundleName + ".abdata"));
        GameLog.Log("load " + assetbundleName + "(" + bs.Length + ")");

        // The whole .abdata file has already been read synchronously; the bundle is built from
        // those bytes, and the method yields once per frame until the create request finishes,
        // then loads all its assets.
        AssetBundleCreateRequest abcr = AssetBundle.CreateFromMemory(bs);
        while (!abcr.isDone)
        {
            yield return null;
        }
        yield return abcr;

        abcr.assetBundle.LoadAll();
    }

    #endregion
}
