/// <summary>
/// 已加载的资源包 (BundleManager 缓存的 AssetBundle), 按引用计数卸载.
/// </summary>
public interface IAssetBundle
{
    string Name { get; }
    UnityEngine.Object mainAsset { get; }
    bool Contains(string name);
    UnityEngine.Object Load(string name);
    UnityEngine.Object[] LoadAll();
    /// <summary>
    /// 释放一次引用, 引用为 0 时卸载.
    /// </summary>
    void Unload(bool unloadAllLoadedObjects);
    /// <summary>
    /// 不计引用, 立即卸载并移出缓存.
    /// </summary>
    void UnloadImmidiately(bool unloadAllLoadedObjects);
}
