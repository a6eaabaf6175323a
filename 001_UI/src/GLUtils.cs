/*
 * Static helpers used by the loader before the rest of the UI exists. They cover the cache-version
 * check, which clears the Unity cache when the stored level differs from CacheLevel, a free-space
 * check, and UTF-8 file helpers that create missing folders. System popups are built from a
 * Resources prefab and closed by the caller's callback through PopupSystemConfirm.Dispose.
 */
using System.IO;
using System.Text;
using Common;
using UnityEngine;

/// <summary>
/// 启动器 (GLController) 的工具: 文件读写, 缓存清理, 日志级别, 以及 MessageBox 初始化前可用的系统弹窗.
/// </summary>
public static class GLUtils
{
    private const string SystemConfirmPrefab = "GameLoader/PopupSystemConfirm";
    /// <summary>
    /// 50 MiB, i.e. 52,428,800 bytes.
    /// </summary>
    private const long MinFreeSpace = 50L * 1024 * 1024;

    /// <summary>
    /// 0 全部, 1 警告及以上, 2 错误及以上, 其它 不输出.
    /// </summary>
    public static int LogLevel
    {
        set
        {
            // Setter only. Any value at or below 0 logs everything, and any value above 2 turns
            // logging off.
            GameLog.Mode = value <= 0 ? GameLog.LogType.All
                : value == 1 ? GameLog.LogType.Warning | GameLog.LogType.Error | GameLog.LogType.Exception
                : value == 2 ? GameLog.LogType.Error | GameLog.LogType.Exception
                : GameLog.LogType.None;
        }
    }

    /// <summary>
    /// 缓存版本: 与本机记录的不同时, ClearCache 清掉旧缓存.
    /// </summary>
    public static int CacheLevel { get; set; }

    public static bool IsSpaceEnough
    {
        get
        {
            // The folder is created first so the drive lookup below has an existing path on a
            // fresh install.
            Directory.CreateDirectory(Application.persistentDataPath);
            return new DriveInfo(Path.GetFullPath(Application.persistentDataPath)).AvailableFreeSpace >= MinFreeSpace;
        }
    }

    public static void ClearCache()
    {
        string mark = Path.Combine(Application.persistentDataPath, "cachelevel.dat");
        // On first run the mark file is missing, so ReadAsText returns null and the cache is
        // always cleared. Example: CacheLevel 3 with the file holding "2" deletes the cache and
        // writes "3"; with "3" it does nothing.
        if (ReadAsText(mark) != CacheLevel.ToString())
        {
            DeleteDir(GlobalData.UnityCacheRoot);
            WriteFileAsText(mark, CacheLevel.ToString());
        }
    }

    /// <summary>
    /// 清掉缓存与下载的资源包 (连同本地版本配置), 下次启动重新初始化资源.
    /// </summary>
    public static void ForceClearCache()
    {
        DeleteDir(GlobalData.UnityCacheRoot);
        DeleteDir(GlobalData.BundleLocalRoot);
    }

    public static void PopupMessage(string msg)
    {
        // Any button just closes the window.
        PopupWindowSystemConfirm(button => PopupSystemConfirm.Dispose(), msg);
    }

    public static void PopupNoEnoughSpaceWarning(MessageBox.OnComplete callback)
    {
        // The window is disposed first; Confirm then continues through callback, and any other
        // button quits the application.
        PopupWindowSystemConfirm(button =>
        {
            PopupSystemConfirm.Dispose();
            if (button == MessageBox.ButtonType.Confirm)
            {
                callback();
            }
            else
            {
                Application.Quit();
            }
        }, "手机存储空间不足, 可能无法下载游戏资源, 是否继续?", "继续", "退出");
    }

    public static void PopupQuit(MessageBox.PopupClosed callback)
    {
        PopupQuit(callback, "确定要退出游戏吗?");
    }

    public static void PopupQuit(MessageBox.PopupClosed callback, string msg)
    {
        // The callback receives the button type and is responsible for calling
        // PopupSystemConfirm.Dispose.
        PopupWindowSystemConfirm(callback, msg);
    }

    /// <summary>
    /// 按钮文字为 null 时用预设里的默认文字; 窗口由回调方 Dispose.
    /// </summary>
    public static void PopupWindowSystemConfirm(MessageBox.PopupClosed callback, string msg, string confirmLabel = null, string cancelLabel = null)
    {
        // Loaded from Resources rather than from an asset bundle, so it works before bundles or
        // MessageBox are ready.
        var go = Object.Instantiate(Resources.Load(SystemConfirmPrefab)) as GameObject;
        var popup = go.GetComponent<PopupSystemConfirm>();
        popup.MsgLabel.text = msg;
        if (confirmLabel != null)
        {
            popup.ConfirmBtnLabel.text = confirmLabel;
        }
        if (cancelLabel != null)
        {
            popup.CancelBtnLabel.text = cancelLabel;
        }
        popup.Callback = callback;
    }

    #region 文件
    public static string ReadAsText(string path)
    {
        // A missing file gives null instead of an exception.
        return File.Exists(path) ? File.ReadAllText(path, Encoding.UTF8) : null;
    }

    public static void WriteFile(string path, byte[] data)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, data);
    }

    public static void WriteFileAsText(string path, string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        // UTF8Encoding(false) writes no byte-order mark.
        File.WriteAllText(path, text, new UTF8Encoding(false));
    }

    public static void WriteFileAsText(string path, byte[] data)
    {
        // Decodes as UTF-8 and strips a leading BOM character, so the written file never starts
        // with a doubled mark.
        WriteFileAsText(path, Encoding.UTF8.GetString(data).TrimStart('\uFEFF'));
    }

    private static void DeleteDir(string path)
    {
        if (Directory.Exists(path))
        {
            // Recursive delete; a missing folder is a no-op.
            Directory.Delete(path, true);
        }
    }
    #endregion
}
