/*
 * Holds a static tree of parsed JSON configs and reads it by slash-separated paths. InitConfig
 * must run first. It loads into the tree each entry named in the locally stored resourceConfig,
 * the bundle config files under the bundle root, and the local config. LABVConf and RABVConf cache
 * the local and remote bundle version maps on first read. UpdateLABVConf edits the local map and
 * rewrites Version.dat.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using fastJSON;
using UnityEngine;

namespace Common
{
    public class ConfigUtil
    {
        public static string[] AbConfigs = new string[] { "Configs/Version.dat", "Configs/Dependency.dat" };
        private static readonly IDictionary _config = new Dictionary<string, object>();
        public static T GetConfig<T>(string keys, T defaultValue)
        {
            // A key with no slash is read straight from the top level through GetValue, and
            // defaultValue is not used on this path.
            if (keys.IndexOf('/') < 0)
            {
                return _config.GetValue<T>(keys);
            }

            string[] kvs = keys.Split('/');
            int length = kvs.Length;
            object value = _config;
            // Walks one segment at a time: a dictionary is entered by key, a list by integer
            // index. In "abver/items/2", for example, the last step picks element 2 of a list. A
            // missing key, a bad or out-of-range index, or a scalar reached before the path ends
            // all return defaultValue.
            for (int i = 0; i < length; ++i)
            {
                string k = kvs[i];
                if (value is IDictionary)
                {
                    IDictionary vd = (IDictionary) value;
                    if (!vd.Contains(k))
                    {
                        return defaultValue;
                    }
                    value = vd[k];
                    continue;
                }
                if (value is IList)
                {
                    int position;
                    if (!int.TryParse(k, out position))
                    {
                        return defaultValue;
                    }
                    IList vl = (IList) value;
                    if (position < 0 || position >= vl.Count)
                    {
                        return defaultValue;
                    }
                    value = vl[position];
                    continue;
                }

                return defaultValue;
            }

            if (value == null)
            {
                return defaultValue;
            }
            // The final value is converted to T, falling back to defaultValue.
            return value.ConvertValueWithDefault(defaultValue);
        }

        public static T GetConfig<T>(string keys)
        {
            return GetConfig<T>(keys, default(T));
        }

        public static void InitConfig()
        {
            IDictionary<string, object> userConfig = (IDictionary<string, object>)LocalStorage.Instance.GetConfigFromLocal("resourceConfig");
            if (userConfig == null || userConfig.Count == 0)
            {
                return;
            }
            // The assetbundle entry is removed so it is not read as a config file below.
            if (userConfig.ContainsKey("assetbundle"))
            {
                userConfig.Remove("assetbundle");
            }

            foreach (KeyValuePair<string, object> item in userConfig)
            {
                // Every key starting with "abver" collapses to "abver". Several such entries
                // therefore read the same abver.dat and fill a single slot.
                string key = item.Key.StartsWith("abver") ? "abver" : item.Key;
                string config = LocalStorage.ReadData(key + ".dat");
                if (string.IsNullOrEmpty(config))
                {
                    GameLog.LogError("can not read config [" + key + ".dat]");
                    continue;
                }
                object val = JSON.Instance.Parse(config);
                _config[key] = val;
            }

            foreach (string item in AbConfigs)
            {
                string path = System.IO.Path.Combine(GlobalData.BundleLocalRoot, item);
                string content = GLUtils.ReadAsText(path);
                if (string.IsNullOrEmpty(content))
                {
                    continue;
                }
                // The key comes from the file name. For "Configs/Version.dat", start is 8 and end
                // is 15, giving "Version" and the key "bundleVersion", which LABVConf reads.
                int start = item.LastIndexOf('/')+1;
                int end = item.LastIndexOf('.');
                int count = end - start;
                string keyname = "bundle" + item.Substring(start, count);
                _config[keyname] = JSON.Instance.Parse(content);
            }


            _config["localConfig"] = LocalStorage.Instance.LocalConfig;
        }

        private static IDictionary<string, object> _LABVConf;
        public static IDictionary<string, object> LABVConf
        {
            get
            {
                // If InitConfig has not filled "bundleVersion" yet, this stays null and is looked
                // up again on the next access.
                if (_LABVConf == null)
                {
                    _LABVConf = GetConfig<IDictionary<string, object>>("bundleVersion");
                }
                return _LABVConf;
            }
        }

        private static IDictionary<string, object> _RABVConf;
        public static IDictionary<string, object> RABVConf
        {
            get
            {
                if (_RABVConf == null)
                {
                    _RABVConf = GetConfig<IDictionary<string, object>>("abver");
                }
                return _RABVConf;
            }
        }

        public static void UpdateLABVConf(BundleInfo info)
        {
            IDictionary<string, object> verInfo;
            if (LABVConf.ContainsKey(info.Name))
            {
                verInfo = LABVConf[info.Name] as IDictionary<string, object>;
                GameLog.Log(string.Format("BM: Update Bundle={0} UpdatedVer={1}", info.Name, info.RemoteVer));
            }
            else
            {
                verInfo = new Dictionary<string, object>();
                LABVConf[info.Name] = verInfo;
                GameLog.Log(string.Format("BM: Add Bundle={0} UpdatedVer={1}", info.Name, info.RemoteVer));
            }
            // Each bundle entry stores its version, size and relative path under the short keys v,
            // s and l.
            verInfo["v"] = info.RemoteVer;
            verInfo["s"] = info.RemoteSize;
            verInfo["l"] = info.RelativePath;

            info.Refresh();

            // The whole map is written back to Version.dat, the same file InitConfig loads as
            // bundleVersion.
            string versionCfgPath = System.IO.Path.Combine(GlobalData.BundleLocalRoot, "Configs/Version.dat");
            string jsonStr = JSON.Instance.ToJSON(LABVConf);
            GLUtils.WriteFileAsText(versionCfgPath, jsonStr);
        }
    }
}
