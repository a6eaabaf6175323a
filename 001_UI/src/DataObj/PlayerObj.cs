/*
 * Holds the client-side state of one player and fills it from a loosely typed dictionary. InitData
 * reads only the keys that are present, so the same call serves a full load and a partial update.
 * It hands nested dictionaries to the child objects (territory, hero, buildings, arena, tower,
 * story battle, login gifts, union techs) for their own InitData. Backpack contents go through
 * AddBackpackItem, which sorts each entry into items or equipment and drops items whose count
 * falls below one. The counting helpers then scan those backpack dictionaries to tally equipment
 * and runes at or above a threshold.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using Common.Linq;

namespace DataObj
{
    public class PlayerObj
    {
        public string Id;
        public long Gold;
        public int Coin;
        /// <summary>
        /// Starts at 1 rather than 0 and keeps that value until data carries a "vip" key.
        /// </summary>
        public int Vip = 1;
        public int BoundCoin;
        /// <summary>
        /// Sum of Coin and BoundCoin, computed on each read; e.g. Coin 300 and BoundCoin 50 give
        /// 350.
        /// </summary>
        public int CoinAll { get { return Coin + BoundCoin; } }
        public string Name;
        public int Level;
        public int Exp;
        public int TotalCharge;
        public int Afp;
        public int BuyAfpTimes;
        /// <summary>
        /// Timestamp paired with Afp; InitData only accepts a new Afp when the incoming timestamp
        /// is not older than this one.
        /// </summary>
        public int LastAfpRefreshTime;
        public TerritoryObj Territory = new TerritoryObj();
        public IDictionary<string, EquipObj> BackpackEquip = new Dictionary<string, EquipObj>();
        public IDictionary<string, BackpackItemObj> BackpackItem = new Dictionary<string, BackpackItemObj>();
        public HeroInfoObj HeroInfo = new HeroInfoObj();
        public int HeroExp;
        public int FreeRefineQuota;
        public int LastReqChatTime;
        public string LastChat;
        public BuildingInfoObj BuildingInfo = new BuildingInfoObj();
        public ArenaInfoObj ArenaInfo = new ArenaInfoObj();
        public TowerInfoObj TowerInfo = new TowerInfoObj();
        public IList<FriendObj> FriendList = new List<FriendObj>();           // 好友
        public IList<FriendObj> EnemyList = new List<FriendObj>();            // 敌人
        public IList<FriendObj> BlackList = new List<FriendObj>();            // 黑名单
        public string GameCode;                                                 // 邀请码
        public int? ChatItemQuatity = 5;
        public int HermetistNo;
        public int TotalInvitors;
        public bool CanGetFirstChargeGift = false;                // 是否可领首充礼包
        public IList<ChatMessageObj> msgCacheList = new List<ChatMessageObj>(); //语音聊天消息缓存
        public StoryBattleObj StoryBattleObj = new StoryBattleObj(); //副本
        public List<int> ReceivedVipGifts = new List<int>();   // 完成领取的vip礼包
        #region 公会相关数据
        public int UnionId;
        public UnionObj Union;
        public int UnionGrade;                      // 军团贡献度
        public int JoinUnionTime;                   // 加入军团的时间戳
        public Dictionary<string, UnionTechObj> UnionTechDict = new Dictionary<string, UnionTechObj>();
        #endregion 公会相关数据
        public int RefreshHeroGrade;                // 刷新武将精炼值
        public StatisticsObj StatObj = new StatisticsObj();
        /// <summary>
        /// Stays -1 until a "guideStep" value arrives.
        /// </summary>
        public int UserGuideStep = -1;              // 用户引导步骤
        public long TotalCostGold;                  // 已消费元宝总数
        public int TotalCostCoin;                   // 已消费银币总数
        public int TaskCompleteCount;
        public IList<DungeonObj> DungeonObjList = new List<DungeonObj>();   // 可扫荡的副本列表
        public int TotalRechargeA1;                 // 第一阶段的累计充值
        public LoginGiftObj LoginGiftObj = new LoginGiftObj();      // 连续登陆送礼
        public int PaymentGiftStatus;               // 活动礼包奖励标记

        /// <summary>
        /// Applies each recognised key found in data and leaves every other field as it was, so a
        /// dictionary holding only a few keys acts as a partial update. A null dictionary changes
        /// nothing.
        /// </summary>
        public void InitData(IDictionary data)
        {
            if (data == null) return;
            if (data.Contains("_id")) this.Id = data.GetValue<string>("_id");
            if (data.Contains("gold")) this.Gold = data.GetValue<int>("gold");
            if (data.Contains("coin")) this.Coin = data.GetValue<int>("coin");
            if (data.Contains("boundCoin")) this.BoundCoin = data.GetValue<int>("boundCoin");
            if (data.Contains("name")) this.Name = data.GetValue<string>("name");
            if (data.Contains("level")) this.Level = data.GetValue<int>("level");
            if (data.Contains("exp")) this.Exp = data.GetValue<int>("exp");
            if (data.Contains("vip")) this.Vip = data.GetValue<int>("vip");
            if (data.Contains("totalCharge")) this.TotalCharge = data.GetValue<int>("totalCharge");
            if (data.Contains("buyAfpTimes")) this.BuyAfpTimes = data.GetValue<int>("buyAfpTimes");
            if (data.Contains("territory")) this.Territory.InitData(data.GetValue<IDictionary>("territory"));
            // Afp is guarded by its refresh timestamp: with a stored time of 100, an incoming time
            // of 90 leaves Afp unchanged, while 100 or 120 replaces both the time and Afp. An
            // "afp" key without "afpLastRefreshTime" is ignored.
            if (data.Contains("afpLastRefreshTime"))
            {
                int tmpTime = data.GetValue<int>("afpLastRefreshTime");
                if (tmpTime >= this.LastAfpRefreshTime)
                {
                    this.LastAfpRefreshTime = tmpTime;
                    if (data.Contains("afp")) this.Afp = data.GetValue<int>("afp");
                }
            }
            if (data.Contains("hero")) this.HeroInfo.InitData(data.GetValue<IDictionary>("hero"));
            if (data.Contains("heroExp")) this.HeroExp = data.GetValue<int>("heroExp");
            // A nested "player" dictionary runs through this same method. Because it comes after
            // the keys above, its values override them, and keys read further down in the outer
            // dictionary then override the nested ones.
            if (data.Contains("player")) this.InitData(data.GetValue<IDictionary>("player"));
            // The null check keeps AddBackpackItem from running when the backpack key is present
            // with a null value.
            if (data.Contains("backpack") && data["backpack"] != null)
            {
                IDictionary backpack = data.GetValue<IDictionary>("backpack");
                this.AddBackpackItem(backpack);
            }
            if (data.Contains("buildings") && data["buildings"] != null)
            {
                this.BuildingInfo.InitData(data.GetValue<IDictionary>("buildings"));
            }
            if (data.Contains("arena")) this.ArenaInfo.InitData(data.GetValue<IDictionary>("arena"));
            if (data.Contains("tower")) this.TowerInfo.InitData(data.GetValue<IDictionary>("tower"));
            if (data.Contains("freeRefineQuota")) this.FreeRefineQuota = data.GetValue<int>("freeRefineQuota");
            // Each element must be a dictionary for the cast. Entries are appended, and nothing
            // here clears FriendList first; the enemy and black lists below work the same way.
            if (data.Contains("friends"))  //好友
            {
                List<Object> friendList = data.GetValue<List<Object>>("friends");
                foreach (Object friend in friendList)
                {
                    FriendObj friendObj = new FriendObj();
                    friendObj.InitData((IDictionary)friend);
                    this.FriendList.Add(friendObj);
                }
            }
            if (data.Contains("enemy"))  //敌人
            {
                List<Object> friendList = data.GetValue<List<Object>>("enemy");
                foreach (Object friend in friendList)
                {
                    FriendObj friendObj = new FriendObj();
                    friendObj.InitData((IDictionary)friend);
                    this.EnemyList.Add(friendObj);
                }
            }
            if (data.Contains("blacklist"))  //黑名单
            {
                List<Object> friendList = data.GetValue<List<Object>>("blacklist");
                foreach (Object friend in friendList)
                {
                    FriendObj friendObj = new FriendObj();
                    friendObj.InitData((IDictionary)friend);
                    this.BlackList.Add(friendObj);
                }
            }
            if (data.Contains("lastReqChatTime")) this.LastReqChatTime = data.GetValue<int>("lastReqChatTime");
            if (data.Contains("storyBattle")) this.StoryBattleObj.InitData(data.GetValue<IDictionary>("storyBattle"));
            // Only the keys of vipGifts matter: each key is converted to an int gift id and
            // appended to ReceivedVipGifts, and the values are not read.
            if (data.Contains("vipGifts") && data["vipGifts"] != null)
            {
                IDictionary vipGift = data.GetValue<IDictionary>("vipGifts");
                foreach (DictionaryEntry vo in vipGift)
                {
                    ReceivedVipGifts.Add(Convert.ToInt32(vo.Key));
                }
            }
            if (data.Contains("totalCostGold")) this.TotalCostGold = data.GetValue<Int64>("totalCostGold");
            if (data.Contains("totalCostCoin")) this.TotalCostCoin = data.GetValue<int>("totalCostCoin");
            #region 邀请码
            if (data.Contains("hermetistNum")) this.HermetistNo = data.GetValue<int>("hermetistNum");
            if (data.Contains("guideStep")) this.UserGuideStep = data.GetValue<int>("guideStep");
            if (data.Contains("loginGifts")) this.LoginGiftObj.InitData(data.GetValue<IDictionary>("loginGifts"));
            if (data.Contains("gameCode")) this.GameCode = data.GetValue<string>("gameCode");
            if (data.Contains("firstChargeGift")) this.CanGetFirstChargeGift = data.GetValue<bool>("firstChargeGift");
            if (data.Contains("totalInvitors")) this.TotalInvitors = data.GetValue<int>("totalInvitors");
            #endregion
            #region 联盟相关
            
            // When a union id arrives, UnionTechDict gets a blank entry for every tech key in the
            // main/unionTechList config, and entries already present keep their state. This must
            // run before the unionTechs block, which only updates keys already in the dictionary.
            if (data.Contains("union"))
            {
                this.UnionId = data.GetValue<int>("union");
                IDictionary unionTechConfig = ConfigUtil.GetConfig<IDictionary>("main/unionTechList");
                foreach (DictionaryEntry kv in unionTechConfig)
                {
                    var techKey = (string)kv.Key;
                    if (!this.UnionTechDict.ContainsKey(techKey))
                    {
                        this.UnionTechDict[techKey] = new UnionTechObj
                        {
                            Id = techKey,
                        };
                    }
                }
            }
            
            if (data.Contains("unionGrade")) this.UnionGrade = data.GetValue<int>("unionGrade");
            if (data.Contains("joinUnionTime")) this.JoinUnionTime = data.GetValue<int>("joinUnionTime");
            // Tech data whose key has no entry in UnionTechDict is skipped. Techs missing from the
            // config list are therefore ignored, and so are all techs when no union has been set.
            if (data.Contains("unionTechs") && data["unionTechs"] != null)
            {
                IDictionary unionTechs = data.GetValue<IDictionary>("unionTechs");
                foreach (DictionaryEntry kv in unionTechs)
                {
                    if (this.UnionTechDict.ContainsKey((string)kv.Key))
                    {
                        this.UnionTechDict[(string)kv.Key].InitData((IDictionary)kv.Value);
                    }
                    
                }
            }
            #endregion
            if (data.Contains("refreshHeroGrade")) this.RefreshHeroGrade = data.GetValue<int>("refreshHeroGrade");
            if (data.Contains("totalPayA1")) this.TotalRechargeA1 = data.GetValue<int>("totalPayA1");
            if (data.Contains("paymentGiftStatus")) this.PaymentGiftStatus = data.GetValue<int>("paymentGiftStatus");
        }

        #region 物品相关
        /// <summary>
        /// Merges a backpack dictionary keyed by item key. Entries whose value has a "num" field
        /// are stack items and the rest are equipment. Both kinds are built as new objects and
        /// replace any existing object under the same key. Each value must be a dictionary.
        /// </summary>
        public void AddBackpackItem(IDictionary item)
        {
            if (item == null || item.Count < 1) return;
            foreach (DictionaryEntry item1 in item)
            {
                IDictionary value1 = (IDictionary)item1.Value;
                string key1 = (string)item1.Key;
                if (value1.Contains("num"))
                {
                    BackpackItemObj tmpEquip = new BackpackItemObj();
                    tmpEquip.InitData(value1);
                    // A count below one means the stack is gone, so the key is removed from
                    // BackpackItem instead of stored; e.g. {"k":{"num":0}} deletes "k". Removing a
                    // key that is not there does nothing.
                    if (tmpEquip.Num < 1)
                    {
                        this.BackpackItem.Remove(key1);
                    }
                    else
                    {
                        this.BackpackItem[key1] = tmpEquip;
                        tmpEquip.ItemKey = key1;
                    }
                }
                else
                {
                    // Equipment has no removal path here; an equipment entry is always stored,
                    // overwriting any earlier one with the same key.
                    EquipObj tmpEquip = new EquipObj();
                    tmpEquip.InitData(value1);
                    tmpEquip.EquipKey = key1;
                    this.BackpackEquip[key1] = tmpEquip;
                }
            }
        }
        #endregion

        #region "装备相关"
        /// <summary>
        /// Counts backpack equipment whose quality is at least the given value; with qualities 1, 3
        /// and 4, a threshold of 3 yields 2. Entries in BackpackItem are not counted.
        /// </summary>
        public int GetEquipQtyByQuality(int quality)
        {
            int qty = 0;
            foreach (EquipObj c in this.BackpackEquip.Values)
            {
                if (c.Quality >= quality) qty++;
            }
            return qty;
        }

        /// <summary>
        /// Same inclusive count as above, applied to Level.
        /// </summary>
        public int GetEquipQtyByLevel(int level)
        {
            int qty = 0;
            foreach (EquipObj c in this.BackpackEquip.Values)
            {
                if (c.Level >= level) qty++;
            }
            return qty;
        }

        /// <summary>
        /// Same inclusive count, applied to AppendLevel.
        /// </summary>
        public int GetEquipQtyByAppendLevel(int level)
        {
            int qty = 0;
            foreach (EquipObj c in this.BackpackEquip.Values)
            {
                if (c.AppendLevel >= level) qty++;
            }
            return qty;
        }

        /// <summary>
        /// Counts equipment that meets both thresholds at once; a piece that passes only one of
        /// them is not counted.
        /// </summary>
        public int GetEquipQtyByQualityAndLevel(int quality, int level)
        {
            int qty = 0;
            foreach (EquipObj c in this.BackpackEquip.Values)
            {
                if (c.Level >= level && c.Quality >= quality) qty++;
            }
            return qty;
        }
        #endregion
        /// <summary>
        /// Counts stack items of type Constants.TypeItemRune whose level is at least the given
        /// value; other item types are ignored whatever their level.
        /// </summary>
        public int GetRuneQtyByLevel(int level)
        {
            int qty = 0;
            foreach (BackpackItemObj c in this.BackpackItem.Values)
            {
                if (c.Level >= level && Constants.TypeItemRune.Equals(c.Type)) qty++;
            }
            return qty;
        }
    }
}
