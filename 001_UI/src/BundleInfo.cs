/*
 * Resolves a named asset bundle's paths, URLs, versions and sizes from two config trees, "abver"
 * and "bundleVersion", each keyed by bundle name with l, v and s entries. Create builds an
 * instance and returns it only when LoadInfo finds a non-empty path in at least one tree. Refresh
 * reruns the same lookup on an existing instance. When an "abver" path exists, it sets the remote
 * URL, version and size. The local version and size are then read from "bundleVersion" only if
 * that tree's path matches, and are 0 otherwise. With only a "bundleVersion" path, the remote
 * version and size are 0.
 */
using Common;

public class BundleInfo {

    public string Name { get; private set; }
    public string RelativePath { get; private set; }
    public string StreamingUrl { get; private set; }
    public string LocalUrl { get; private set; }
    public string RemoteUrl { get; private set; }

    public int LocalVer { get; private set; }
    public int RemoteVer { get; private set; }
    public long LocalSize { get; private set; }
    public long RemoteSize { get; private set; }

    private BundleInfo() {}

    /// <summary>
    /// Returns null when neither tree has a path for the name; LoadInfo has then already logged an
    /// error and shown a popup whose button quits the application.
    /// </summary>
    public static BundleInfo Create(string name) {
        BundleInfo info = new BundleInfo();
        info.Name = name;
        return info.LoadInfo() ? info : null;
    }

    /// <summary>
    /// The result of LoadInfo is ignored, so on failure the properties keep their earlier values
    /// while the error popup still appears.
    /// </summary>
    public void Refresh() {
        LoadInfo();
    }

    private bool LoadInfo() {
        string newPath = ConfigUtil.GetConfig<string>(string.Format("{0}/{1}/l", "abver", Name));
        string oldPath = ConfigUtil.GetConfig<string>(string.Format("{0}/{1}/l", "bundleVersion", Name));

        if (string.IsNullOrEmpty(newPath) && string.IsNullOrEmpty(oldPath)) {

            GameLog.LogError(string.Format("Critical Error: {0} not found", Name));
            GLUtils.PopupQuit((button) => {
                UnityEngine.Application.Quit();
            }, "获取资源失败, 请重新安装游戏.");

            return false;
        }

        if (!string.IsNullOrEmpty(newPath)) {
            //上传后该资源在改版配置文件中
            RelativePath = newPath;

            // No separator is inserted: path "ui/" and name "main" give "ui/main.abdata", which is
            // then appended to each of the three roots.
            string relativePath = RelativePath + Name + ".abdata";
            RemoteUrl = GlobalData.BundleRemoteRoot + relativePath;
            RemoteVer = ConfigUtil.GetConfig<int>(string.Format("{0}/{1}/v", "abver", Name));
            RemoteSize = ConfigUtil.GetConfig<long>(string.Format("{0}/{1}/s", "abver", Name));

            StreamingUrl = GlobalData.BundleStreamingRoot + relativePath;
            LocalUrl = GlobalData.BundleLocalRoot + relativePath;

            if (RelativePath.Equals(oldPath)) {
                //资源未更新
                LocalVer = ConfigUtil.GetConfig<int>(string.Format("{0}/{1}/v", "bundleVersion", Name));
                LocalSize = ConfigUtil.GetConfig<long>(string.Format("{0}/{1}/s", "bundleVersion", Name));
            }
            else {
                //资源已更新
                LocalSize = LocalVer = 0;
            }

            return true;
        }
        else {
            //没有该资源的改版版本数据，取StreamingAssets中的数据
            GameLog.LogWarning(string.Format("Error: {0} not found at remote", Name));

            RelativePath = oldPath;
            string relativePath = RelativePath + Name + ".abdata";
            RemoteUrl = GlobalData.BundleRemoteRoot + relativePath;
            RemoteSize = RemoteVer = 0;
            StreamingUrl = GlobalData.BundleStreamingRoot + relativePath;
            LocalUrl = GlobalData.BundleLocalRoot + relativePath;
            LocalVer = ConfigUtil.GetConfig<int>(string.Format("{0}/{1}/v", "bundleVersion", Name));
            LocalSize = ConfigUtil.GetConfig<long>(string.Format("{0}/{1}/s", "bundleVersion", Name));

            return true;
        }
    }
}
