/*
 * Static UI helpers shared across the game. They lazily cache 1x1 textures, fill a UITexture from
 * a URL in a coroutine, parent and pop in GameObjects, and load prefabs from Resources, falling
 * back to an asynchronous asset-bundle load. They also convert the server's Unix timestamps, look
 * up levels and quotas in config maps, and query the player's heroes and backpack. Cached fields
 * are rebuilt whenever Unity reports them as null, so a destroyed texture or root is recreated on
 * the next access. The player-data helpers read GlobalData.Player, which must already be loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using DataObj;
using RemoteService;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Common
{
    /// <summary>
    /// 全局工具方法
    /// </summary>
    public static class GlobalUtils
    {
        /// <summary>
        /// Receives the prefab or bundle asset itself, not an instance; the caller instantiates it.
        /// </summary>
        public delegate void OnGameObjectLoaded(Object o);

        #region 图片

        private static Texture2D _clearImage;
        private static Texture2D _blackImage;

        /// <summary>
        /// 透明图片
        /// </summary>
        public static Texture2D ClearImage
        {
            get
            {
                // Unity's null check is also true for a destroyed texture, so a destroyed cache is
                // rebuilt here instead of being returned.
                if (_clearImage == null)
                {
                    _clearImage = CreateImage(Color.clear);
                }
                return _clearImage;
            }
        }

        /// <summary>
        /// 黑色图片
        /// </summary>
        public static Texture2D BlackImage
        {
            get
            {
                if (_blackImage == null)
                {
                    _blackImage = CreateImage(Color.black);
                }
                return _blackImage;
            }
        }

        /// <summary>
        /// Builds a 1x1 texture of one color; Apply uploads the pixel, and without it the set color
        /// would not show.
        /// </summary>
        private static Texture2D CreateImage(Color color)
        {
            Texture2D tex = new Texture2D(1, 1);
            tex.SetPixel(0, 0, color);
            tex.Apply();
            return tex;
        }

        /// <summary>
        /// 从网络加载图片到UITexture，加载完成后显示
        /// </summary>
        public static IEnumerator FillUrlImg(UITexture texture, string url)
        {
            WWW www = new WWW(url);
            yield return www;
            // The texture is checked after the download because the UITexture may be destroyed
            // while the coroutine waits; in that case the loaded image is dropped and an error is
            // logged.
            if (!string.IsNullOrEmpty(www.error) || texture == null)
            {
                GameLog.LogError("FillUrlImg failed: " + url + " " + www.error);
                yield break;
            }
            texture.mainTexture = www.texture;
            // The alpha is raised only once the image is set, so a texture shown at alpha 0 stays
            // hidden until it has content.
            texture.alpha = 1;
        }

        #endregion

        #region GameObject

        private const string StretchName = "Stretch";
        private static GameObject _stretchGo;

        /// <summary>
        /// 弹出窗口的父节点(全屏拉伸的UI节点)
        /// </summary>
        public static GameObject GetStretchGameObject()
        {
            // The node is looked up by name once and then cached; after a scene change destroys
            // it, the null check finds or creates it again.
            if (_stretchGo == null)
            {
                _stretchGo = GameObject.Find(StretchName);
                if (_stretchGo == null)
                {
                    _stretchGo = new GameObject(StretchName);
                }
            }
            return _stretchGo;
        }

        public static void AddGameObjectChild(this GameObject child, GameObject parent)
        {
            AddGameObjectChild(child, parent, false);
        }

        /// <summary>
        /// 挂到parent下，缩放还原；keepLocalPosition为false时位置归零
        /// </summary>
        public static void AddGameObjectChild(this GameObject child, GameObject parent, bool keepLocalPosition)
        {
            // The local position is read before reparenting because assigning transform.parent
            // keeps the world position and so changes localPosition.
            Vector3 pos = child.transform.localPosition;
            child.transform.parent = parent.transform;
            child.transform.localPosition = keepLocalPosition ? pos : Vector3.zero;
            child.transform.localScale = Vector3.one;
        }

        public static void AddGameObjectChild(this GameObject child, GameObject parent, Vector3 localPosition)
        {
            AddGameObjectChild(child, parent, localPosition, Vector3.one);
        }

        public static void AddGameObjectChild(this GameObject child, GameObject parent, Vector3 localPosition, Vector3 localScale)
        {
            child.transform.parent = parent.transform;
            child.transform.localPosition = localPosition;
            child.transform.localScale = localScale;
        }

        /// <summary>
        /// 显示窗口：从当前缩放弹出到原始大小
        /// </summary>
        public static void DisplayGameObject(this GameObject go)
        {
            go.SetActive(true);
            // A new TweenScale is added on every call and destroyed when it finishes, so repeated
            // displays do not leave tweeners on the object.
            TweenScale ts = go.AddComponent<TweenScale>();
            ts.from = go.transform.localScale;
            ts.to = Vector3.one;
            ts.duration = 0.3f;
            ts.method = UITweener.Method.BounceOut;
            ts.onFinished = tw => Object.Destroy(ts);
        }

        public static void DestroyGameObject(GameObject go)
        {
            if (go != null)
            {
                Object.Destroy(go);
            }
        }

        /// <summary>
        /// 加载预设，onLoaded收到的是预设本身(由调用者实例化)：先找Resources，没有再异步加载同名资源包；
        /// showWaiting时资源包加载期间显示等待
        /// </summary>
        public static void LoadGameObject(string prefabPath, OnGameObjectLoaded onLoaded, bool showWaiting)
        {
            // On a hit in Resources, onLoaded runs synchronously before this method returns;
            // otherwise it runs later from the bundle loader's callback.
            Object prefab = Resources.Load(prefabPath);
            if (prefab != null)
            {
                if (onLoaded != null)
                {
                    onLoaded(prefab);
                }
                return;
            }
            if (showWaiting)
            {
                Waiting.Display();
            }
            ResourceLoader.LoadAsync(prefabPath, o =>
            {
                if (showWaiting)
                {
                    // The waiting indicator is removed before the null check, so a failed load
                    // still clears it, but onLoaded is not called then.
                    Waiting.RemoveAll();
                }
                if (o == null)
                {
                    GameLog.LogError("LoadGameObject failed: " + prefabPath);
                    return;
                }
                if (onLoaded != null)
                {
                    onLoaded(o);
                }
            });
        }

        public static void UnloadGameObject(string prefabPath, bool unloadUnusedAssets = false)
        {
            ResourceLoader.UnloadImmediate(prefabPath);
            if (unloadUnusedAssets)
            {
                Resources.UnloadUnusedAssets();
            }
        }

        public static Vector3 TranformOffset(Vector3 position, float offsetX, float offsetY, float offsetZ)
        {
            return new Vector3(position.x + offsetX, position.y + offsetY, position.z + offsetZ);
        }

        /// <summary>
        /// 屏幕高宽比
        /// </summary>
        public static float GetGameScreenHeightWidthRate()
        {
            // The cast comes before the division to avoid integer division; for example, 1920/1080
            // gives about 1.78.
            return (float)Screen.height / Screen.width;
        }

        #endregion

        #region 服务器时间

        private static readonly DateTime UnixStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static DateTime ConvertServerTimestamp2DateTime(int serverTimestamp)
        {
            // Server timestamps are seconds since the Unix epoch in UTC; the result is converted
            // to the device's local time zone.
            return UnixStart.AddSeconds(serverTimestamp).ToLocalTime();
        }

        public static DateTime GetServerDateTime()
        {
            return ConvertServerTimestamp2DateTime(RemoteServiceManager.Instance.GetCurrServerTimestamp());
        }

        /// <summary>
        /// 服务器当天零点
        /// </summary>
        public static DateTime GetServerTrimDate()
        {
            // Drops the time of day from the local server time, giving midnight of that day.
            return GetServerDateTime().Date;
        }

        #endregion

        #region 配置规则

        /// <summary>
        /// 等级经验表(等级 → 到达该等级的累计经验)中，exp能达到的最高等级
        /// </summary>
        private static int GetLevelByExp(string mapKey, int exp)
        {
            IDictionary map = ConfigUtil.GetConfig<IDictionary>(mapKey);
            int level = 1;
            // Keys are level numbers as strings. For example, with {"2":100,"3":300} and exp 250,
            // level 2 is reached (100 <= 250), but 300 > 250 stops the loop at 2. A missing map or
            // a missing next key also stops it, so the minimum is 1.
            while (map != null && map.Contains((level + 1).ToString()) && map.GetValue<int>((level + 1).ToString()) <= exp)
            {
                level++;
            }
            return level;
        }

        public static int GetHeroLevelByExp(int exp)
        {
            return GetLevelByExp("main/heroLvlExpMap", exp);
        }

        public static int GetHeroExpByLevel(int level)
        {
            // Reads the cumulative experience for one level directly by its config path.
            return ConfigUtil.GetConfig<int>("main/heroLvlExpMap/" + level);
        }

        public static int GetPlayerExpByLevel(int level)
        {
            return ConfigUtil.GetConfig<int>("main/playerLvlExpMap/" + level);
        }

        public static int GetUnionLevelByExp(int exp)
        {
            return GetLevelByExp("main/unionLvmExpMap", exp);
        }

        public static int GetUnionStoreLevelByExp(int exp)
        {
            return GetLevelByExp("main/unionStoreLvlMap", exp);
        }

        public static int GetUnionTechLevelByExp(int exp)
        {
            return GetLevelByExp("main/unionTechLvlMap", exp);
        }

        public static int GetUnionRuneLevelByExp(int exp)
        {
            return GetLevelByExp("main/unionRuneLvlMap", exp);
        }

        /// <summary>
        /// 上阵武将数：玩家等级达到的最高一档配置 + VIP额外数量
        /// </summary>
        public static int GetPlayerHeroQuota()
        {
            if (GlobalData.Player == null)
            {
                return 0;
            }
            IDictionary map = ConfigUtil.GetConfig<IDictionary>("main/playerLvlBattleHeroMap");
            int bestLevel = 0, quota = 0;
            if (map != null)
            {
                // Picks the highest config level not above the player's level. For example,
                // {"1":2,"10":3,"20":4} at level 15 gives quota 3. If no entry qualifies, quota
                // stays 0 before the VIP bonus is added. Each key and value must parse as an int,
                // or int.Parse throws.
                foreach (DictionaryEntry d in map)
                {
                    int level = int.Parse(d.Key.ToString());
                    if (level <= GlobalData.Player.Level && level >= bestLevel)
                    {
                        bestLevel = level;
                        quota = int.Parse(d.Value.ToString());
                    }
                }
            }
            return quota + VipUtils.GetExtraHeroNum();
        }

        public static string GetBorderSpriteName(int quality)
        {
            return "Border_Equip_" + quality;
        }

        public static string GetColorByQuality(int quality)
        {
            string color;
            // Falls back to the default text color for a quality missing from the table.
            return Constants.QualityColorDict.TryGetValue(quality, out color) ? color : Constants.ColorDefautTxt;
        }

        public static string GetRuneTypeName(string runeType)
        {
            string name;
            // A null or unknown rune type yields an empty string, not null.
            return runeType != null && Constants.RuneCategoryName.TryGetValue(runeType, out name) ? name : string.Empty;
        }

        /// <summary>
        /// 捐献前检查，返回不能捐献的原因，可以捐献时返回空
        /// </summary>
        public static string GetDonateCheckMsg(IDictionary data)
        {
            // 最小捐献额：金币10000，钻石10(同WindowDonate的步长)
            bool goldLeft = data != null && data.GetValue<int>("gold") >= Constants.MinDonateGold;
            // "gold" and "coin" in data are today's remaining donation allowances, not the
            // player's balances.
            bool coinLeft = data != null && data.GetValue<int>("coin") >= Constants.MinDonateCoin;
            if (!goldLeft && !coinLeft)
            {
                return "今天捐献额度已满";
            }
            // Donation is possible only if at least one currency has both allowance left and
            // enough player balance. For example, if gold allowance remains but the player has
            // 5000 gold and the coin allowance is used up, this message is returned.
            if ((!goldLeft || GlobalData.Player.Gold < Constants.MinDonateGold) && (!coinLeft || GlobalData.Player.CoinAll < Constants.MinDonateCoin))
            {
                return "金币或钻石不足, 至少需要10000金币或10钻石";
            }
            return null;
        }

        #endregion

        #region 玩家数据

        /// <summary>
        /// 穿着该装备的英雄，没有则返回null
        /// </summary>
        public static HeroObj GetHeroByEquipKey(string equipKey)
        {
            // Returns the first matching hero in dictionary order.
            foreach (HeroObj hero in GlobalData.Player.HeroInfo.HeroDic.Values)
            {
                if (hero.EquipDict.ContainsKey(equipKey))
                {
                    return hero;
                }
            }
            return null;
        }

        /// <summary>
        /// 背包中某类型的道具
        /// </summary>
        public static List<BackpackItemObj> GetItemByType(string itemType)
        {
            // A new list is built on every call and is empty when nothing matches.
            List<BackpackItemObj> items = new List<BackpackItemObj>();
            foreach (BackpackItemObj item in GlobalData.Player.BackpackItem.Values)
            {
                if (itemType == item.Type)
                {
                    items.Add(item);
                }
            }
            return items;
        }

        /// <summary>
        /// 按玩家名删除(删除好友时只知道名字)
        /// </summary>
        public static void DeleteFromList<T>(IList<T> list, T item) where T : FriendObj
        {
            // The loop runs backwards so RemoveAt does not shift unvisited entries, and every
            // entry with the same name is removed, not only the first.
            for (int i = list.Count - 1; i >= 0; i--)
            {
                if (list[i] == item || list[i].Name == item.Name)
                {
                    list.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// 任务处理器：类名 → 类型(任务配置的msgType即类名)
        /// </summary>
        public static Dictionary<string, Type> GetTaskRegisterDict()
        {
            Dictionary<string, Type> dict = new Dictionary<string, Type>();
            // Scans this assembly for concrete subclasses of SimpleTask; SimpleTask itself is
            // excluded because IsSubclassOf is false for the same type. Two classes with the same
            // simple name in different namespaces collide, and the later one wins.
            foreach (Type t in typeof(GlobalUtils).Assembly.GetTypes())
            {
                if (!t.IsAbstract && t.IsSubclassOf(typeof(TaskLib.Tasks.SimpleTask)))
                {
                    dict[t.Name] = t;
                }
            }
            return dict;
        }

        #endregion

        /// <summary>
        /// 解压gzip数据为UTF8文本，失败返回null
        /// </summary>
        public static string Ungzip(byte[] data)
        {
            // A null or empty input returns null without being logged, unlike a failed
            // decompression.
            if (data == null || data.Length == 0)
            {
                return null;
            }
            try
            {
                // Both streams are disposed when reading ends, so the gzip stream is closed even
                // if ReadToEnd throws.
                using (GZipStream gz = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
                using (StreamReader reader = new StreamReader(gz, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (Exception e)
            {
                // Any decompression or decoding error is logged and turned into null, so callers
                // must check for null rather than catch.
                GameLog.LogError("Ungzip failed: " + e.Message);
                return null;
            }
        }
    }
}
