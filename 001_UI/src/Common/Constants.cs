/*
 * Gathers the client's fixed values in one class: string keys for share platforms, asset bundles,
 * settings, server data fields, daily and achievement counters and tracking events, plus numeric
 * limits, item and equipment codes, UI layout vectors and color tags. Callers read the members
 * through the class name, since there are no methods and no instance state. The const entries are
 * compiled into every caller. The static fields are set once when the type first initializes and,
 * not being readonly, can be reassigned at runtime, which changes the value for every reader.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
	/// <summary>
	/// Every member is const, static or a nested enum, so nothing needs an instance of this class.
	/// </summary>
	public class Constants
	{
		/// <summary>
		/// 24 h × 60 min × 60 s = 86400; as an int, multiplying it by more than about 24855 days
		/// overflows.
		/// </summary>
		public const int SecondsPerDay = 86400;

		/// <summary>
		/// 游戏全局GameObject名称
		/// </summary>
		public const string GlobalGameObjectName = "__GLOBAL_GAMEOBJECT__";
		
		/// <summary>
		/// 微博分享平台key
		/// </summary>
		public const string SinaWeibo = "SINA_WEIBO";
		
		/// <summary>
		/// 腾讯微博分享平台key
		/// </summary>
		public const string TencentWeibo = "TENCENT_WEIBO";
		
		/// <summary>
		/// 微信朋友圈分享平台key
		/// </summary>
		public const string WeChatTimeline = "WECHAT_TIMELINE";

		/// <summary>
		/// 最大的体力值
		/// </summary>
		public const int MaxAfp = 120;
		
		#region AssetBundle
		
		/// <summary>
		/// These two keys hold different strings, "bundleVersion" and "abver", so a reader must use
		/// the one that matches the source it parses.
		/// </summary>
		public const string LABVConfKey = "bundleVersion";

		public const string RABVConfKey = "abver";

		/// <summary>
		/// Both paths are relative and use forward slashes; the base directory they are joined to
		/// is left to the caller.
		/// </summary>
		public const string AbVerConfPath = "Configs/Version.dat";

		public const string AbDepConfPath = "Configs/Dependency.dat"; 

		public const string AbNGUI = "NGUI";

		public const string AbIconSkill = "icon_skill";

		public const string AbIconItem = "icon_item";

		/// <summary>
		/// These three bundle names end with an underscore, so they act as prefixes that need a
		/// suffix appended to form a full name, unlike the plain names above.
		/// </summary>
		public const string AbBattleSkillEffect = "battle_skill_effect_";

		public const string AbBattleSkillClass = "battle_skill_class_";

		public const string AbStoryMap = "story_map_";

		#endregion
		
		//服务器状态
		public const int StatusServerNormal = 0;
		
		/// <summary>
		/// Only two status codes get names, 0 and 10; any other value has no constant here.
		/// </summary>
		public const int StatusServerBusy = 10;
	
		
		
		
		//每次抽卡刷新方式
		public const string TypeInnRefreshEquipFree = "free";
		public const string TypeInnRefreshEquipGeneral = "general";
		public const string TypeInnRefreshEquipAdvance = "advance";

		//每次抽装备刷新方式
		public const string TypeBlackSmithRefreshEquipFree = "free";
		/// <summary>
		/// The blacksmith values repeat the inn values exactly, so a received string alone can't
		/// tell which building it belongs to.
		/// </summary>
		public const string TypeBlackSmithRefreshEquipGeneral = "general";
		public const string TypeBlackSmithRefreshEquipAdvance = "advance";
		

		//游戏配置项
		public const string GAME_SETTING_MUSIC_ON = "MusicOn";
		public const string GAME_SETTING_BATTLE_PLAYSPEED = "PlaySpeed";
		public const string GAME_SETTING_LOG_MODE = "LogMode";


		
		/// <summary>
		/// Reference UI size of 768 wide by 1024 tall, a 3:4 portrait ratio.
		/// </summary>
		public static Vector2 UiSize = new Vector2(768, 1024);



		/// <summary>
		/// Tiers 0 through 5 all get the same tag, and the indexer throws KeyNotFoundException for
		/// any other tier. ColorDefautTxt is const, so its value is usable here even though it is
		/// declared further down.
		/// </summary>
		public static Dictionary<int, string> QualityColorDict = new Dictionary<int, string>
		{
			{0, ColorDefautTxt},
			{1, ColorDefautTxt},
			{2, ColorDefautTxt},
			{3, ColorDefautTxt},
			{4, ColorDefautTxt},
			{5, ColorDefautTxt}
		};

		/// <summary>
		/// Shifts only y, by -50.
		/// </summary>
		public static Vector3 DEFAULT_PAGE_OFFSET = new Vector3(0, -50f, 0);
		/// <summary>
		/// Screen.width and Screen.height are read once, when the static fields initialize, so this
		/// vector keeps the size from that moment even if the screen later changes.
		/// </summary>
		public static Vector3 FULL_SCREEN_VECTOR3 = new Vector3(Screen.width, Screen.height, 0);
		/// <summary>
		/// Holds 0.3 on x and y and 1 on z.
		/// </summary>
		public static Vector3 ZERO_SCREEN_VECTOR3 = new Vector3(0.3f, 0.3f, 1f);

		/// <summary>
		/// These anchors differ only in z, ranked popup -100, loading -240, reward -250, confirm
		/// -260, guide -300, message box -470, waiting -500, system confirm -550, animation effect
		/// -1000; a new layer needs a z that keeps this order.
		/// </summary>
		public static Vector3 POPUP_WINDOW_CENTER = new Vector3(0, 0, -100f);
		public static Vector3 POPUP_LOADING_CENTER = new Vector3(0, 0, -240f);
		public static Vector3 REWARD_WINDOW_CENTER = new Vector3(0, 0, -250f);
		public static Vector3 CONFIRM_WINDOW_CENTER = new Vector3(0, 0, -260f);
		public static Vector3 MESSAGE_BOX_VECTOR3 = new Vector3(0, 0, -470);
		public static Vector3 POPUP_USER_GUIDE_VECTOR3 = new Vector3(0, 0, -300);
		public static Vector3 WAITING_CENTER = new Vector3(0, 0, -500f);
		/// <summary>
		/// Unlike the anchors around it, this shifts y by 100 and leaves z at 0.
		/// </summary>
		public static Vector3 LOADING_CENTER = new Vector3(0, 100f, 0);
		public static Vector3	SYSTEM_CONFIRM_WINDOW_CENTER = new Vector3(0, 0, -550f);
		public static Vector3 ANIMATION_EFFECT = new Vector3(0,0,-1000f);
		
		
		//按键事件
		public const int NoAction = -999;

		//城堡每个基础建筑最高等级
		public const int MaxConstructionLevel = 60;

		/// <summary>
		/// Union tech caps at 50, below the building cap of 60.
		/// </summary>
		public const int MaxUnionTechLevel = 50;

		//体力的最大值
		public const int MaxEnergy = 120;
		/// <summary>
		/// Static rather than const, so it can change at runtime. MaxEnergy and MaxAfp are both 120
		/// but declared separately, so editing one leaves the other unchanged.
		/// </summary>
		public static int ENERGY_CD_TIME = 180;

		//最少奉献的金币数
		public const int MinDonateGold = 10000;

		//最少奉献的钻石数
		public const int MinDonateCoin = 10;

		//连续登录奖励天数
		public const int MaxLoginSumRewardDays = 7;
		
		//金币乐园
		public const string DataNameGolmine = "goldmine";
		/// <summary>
		/// Building keys are lower camelCase while most field keys below are PascalCase, apart from
		/// "id" and "skillid"; string keys must match exactly, including case.
		/// </summary>
		public const string DataNameTownhall="townhall";
		public const string DataNameResearchHall="researchHall";
		public const string DataNameTrainingHall="trainingHall";
		public const string DataNameShop="shop";
		public const string DataNameInn="inn";
		public const string DataNameBlacksmith="blacksmith";

		//数据字段名
		public const string DataNameQuantity="Quantity";
		public const string DataNameGold="Gold";
		public const string DataNameCoin="Coin";
		public const string DataNameQuality = "Quality";
		/// <summary>
		/// A single key joined with an ampersand, not two keys.
		/// </summary>
		public const string DataNameQualityAndLevel = "Quality&Level";
		public const string DataNameItemId = "ItemId";
		public const string DataNameFree="Free";
		public const string DataNamePay="Pay";
		public const string DataNameId="id";
		public const string DataNameSkillId="skillid";
		public const string DataNameLevel = "Level";
		public const string DataNameReset = "Reset";
		public const string DataNameShopRefresh = "ShopRefresh";

		//日常任务，积分类型
		public const string DataNameDailyHeroAnyRefresh = "DailyHeroAnyRefresh";//每日招英雄数量
		/// <summary>
		/// Daily values carry a Daily prefix, and the achievement keys below use a Total prefix, so
		/// no daily value equals an achievement value.
		/// </summary>
		public const string DataNameDailyHeroTypeRefresh = "DailyHeroTypeRefresh";//每日招南蛮异族数量
		public const string DataNameDailyEquipAnyRefresh = "DailyEquipAnyRefresh";//每日装备抽取数量
		public const string DataNameDailyEquipTypeRefresh = "DailyEquipTypeRefresh";//每日刷出指定品质装备数量
		public const string DataNameDailyTotalArenaBattle = "DailyTotalArenaBattle";//每日竞技场参战次数
		public const string DataNameDailyTotalArenaWin = "DailyTotalArenaWin";//每日竞技场胜利场次
		public const string DataNameDailySuccessiveArenaWin = "DailySuccessiveArenaWin";//每日竞技场连续胜利场次
		public const string DataNameDailyTotalReaveBattle = "DailyTotalReaveBattle";//每日掠夺参战次数
		public const string DataNameDailyTotalReaveWin = "DailyTotalReaveWin";//每日掠夺胜利场次

		//成就系统，积分类型
		public const string DataNameAchieveTotalArenaBattle = "TotalArenaBattle";//参战总次数
		public const string DataNameAchieveTotalArenaWin = "TotalArenaWin";//竞技场获得胜利总场次
		public const string DataNameAchieveSuccessiveArenaWin = "TotalSuccessiveArenaWin";//竞技场获得的连胜次数
		public const string DataNameTotalReaveBattle = "TotalReaveBattle";//掠夺参战总次数
		public const string DataNameTotalReaveWin = "TotalReaveWin";//竞技场获得胜利总场次

		//产量
		public const string DataNameOutput = "Output";

		//统计相关 -->
		public const string DataNameCopyRune = "CopyRune";//副本-英雄试炼获得宝石个数
		public const string DataNameCopySkill = "CopySkill";//副本-试炼中获得技能书个数
		public const string DataNameCopyHero = "CopyHero";//副本-经验之门获得英雄经验
		public const string DataNameCopyEquip = "CopyEquip";//副本-装备之门获得装备
		public const string DataNameCopyGold = "CopyGold";//副本-金币之门获得金币数目
		public const string DataNameCopyNethgul = "CopyNethgul";//副本-亡灵之门获得体力数目
		public const string DataNameCopyGarden = "CopyGarden";//副本-蔬菜乐园获得蔬菜数目
		public const string DataNameCopyTicket = "CopyTicket";//副本-领主挑战获得通行证数目

		/// <summary>
		/// Numeric strings 1, 2, 3 in the same free, general, advance order as the word values
		/// above; compare them as text, not as numbers.
		/// </summary>
		public const string DataValueRefreshFree = "1";
		public const string DataValueRefreshGeneral = "2";
		public const string DataValueRefreshAdvance = "3";

		/// <summary>
		/// Mirrors the FunctionOpenLevel enum pair for pair, so edit both together. Keys are
		/// neither contiguous nor sorted (11 and 16 sit near the end). A repeated key would make
		/// the initializer's Add throw and fail the type's static initialization.
		/// </summary>
		public static Dictionary<int, string> FunctionOpenLevelDict = new Dictionary<int, string>()
		{
			{1, "大本营"},
			{2, "酒馆"},
			{3, "训练场"},
			{5, "铁匠铺"},
			{6, "装备分解"},
			{7, "研究院"},
			{8, "装备强化"},
			{9, "装备精练"},
			{10, "金矿"},
			{12, "装备镶嵌"},
			{13, "宝石合成"},
			{15, "神秘商店"},
			{17, "虚幻之塔"},
			{19, "特殊副本"},
			{11, "竞技场"},
			{22, "掠夺"},
			{24, "日常任务"},
			{29, "英雄传承"},
			{31, "金币乐园" },
			{16, "公会" }
		};

		/// <summary>
		/// Uses the same numbers as FunctionOpenLevelDict, so casting a member to int gives its key
		/// in that dictionary.
		/// </summary>
		public enum FunctionOpenLevel
		{
			大本营 = 1,
			酒馆 = 2,
			训练场 = 3,
			铁匠铺 = 5,
			装备分解 = 6,
			研究院 = 7,
			装备强化 = 8,
			装备精练 = 9,
			金矿 = 10,
			装备镶嵌 = 12,
			宝石合成 = 13,
			神秘商店 = 15,
			虚幻之塔 = 17,
			特殊副本 = 19,
			竞技场 = 11,
			掠夺 = 22,
			日常任务 = 24,
			英雄传承 = 29,
			金币乐园 = 31,
			公会 = 16
		}

		/// <summary>
		/// Single-letter equipment category codes, compared as case-sensitive strings.
		/// </summary>
		public const string CAT_EQUIP_WEAPON = "a";
		public const string CAT_EQUIP_HAT = "h";
		public const string CAT_EQUIP_DECO = "d";
		public const string CAT_EQUIP_BARDE = "b";
		public const string CAT_EQUIP_TREASURE = "t";
		public const string CAT_EQUIP_BUFF = "f";

		/// <summary>
		/// Currency and resource ids are words, while the item ids further down are numeric
		/// strings.
		/// </summary>
		public const string ItemIdGold = "gold";//金币
		public const string ItemIdCoin = "coin";//钻石
		public const string ItemIdExp = "exp";//玩家经验
		public const string ItemIdAfp = "afp";//体力
		
		//道具类别
		public const string ItemTypeDrug = "drug";//药品
		/// <summary>
		/// Unlike ItemTypeDrug, these item types are static fields rather than const, so they can
		/// be reassigned and can't be used as switch case labels.
		/// </summary>
		public static string TypeItemSkillBook = "skillbook";//技能书
		public static string TypeItemRune = "rune";//宝石
		public static string TypeItemChest = "tb";//宝箱
		public static string TypeItemFragment = "fragment";//英雄碎片
		

		//UI Audio
		public const string AudioButtonClick = "Audio/Common/ButtonClick";
		
		//数据跟踪参数
		public const string GUI_SCREEN_CLICK = "gui_screen_click";
		/// <summary>
		/// Tracking event names are lower snake case and each starts with gui_.
		/// </summary>
		public const string GUI_NEXT_STEP = "gui_next_step";
		public const string GUI_INTO_CASTLE = "gui_into_castle";
		public const string GUI_INTO_INN = "gui_into_inn";
		public const string GUI_INTO_BLACKSMITH = "gui_into_blacksmith";
		public const string GUI_INTO_TRAININGHALL = "gui_into_traininghall";
		public const string GUI_INTO_RESEARCH = "gui_into_research";
		public const string GUI_INTO_SHOP = "gui_into_shop";
		public const string GUI_INTO_GOLDMINE = "gui_into_goldmine";
		public const string GUI_INTO_TASK = "gui_into_task"; //日常任务
		public const string GUI_INTO_ACTIVITY = "gui_into_activity";
		public const string GUI_INTO_MAIN = "gui_into_main";
		public const string GUI_INTO_HERO = "gui_into_hero";
		public const string GUI_INTO_ROB = "gui_into_rob";
		public const string GUI_INTO_BATTLE = "gui_into_battle";
		public const string GUI_INTO_CAMPAIGN = "gui_into_campaign";
		public const string GUI_INTO_STORY = "gui_into_story";
		public const string GUI_INTO_STAGE = "gui_into_stage";
		public const string GUI_HERO_ARRAY_LIST = "gui_hero_array_list";
		public const string GUI_HERO_INTO_EQUIP_LIST = "gui_hero_into_equip_list";
		public const string GUI_HERO_EQUIP_UPLOAD = "gui_hero_equip_upload";
		public const string GUI_HERO_UPDOWN_LIST = "gui_hero_updown_list";
		public const string GUI_HERO_UPDOWN_LIST_SAVE = "gui_hero_updown_list_save";
		public const string GUI_INN_FREE_CLICKED = "gui_inn_free_clicked";
		public const string GUI_INN_GENERAL_CLICKED = "gui_inn_general_clicked";
		public const string GUI_INN_INTO_HERO_DETAIL = "gui_inn_into_hero_detail";
		public const string GUI_INN_HIRE_HERO = "gui_inn_hire_hero";
		public const string GUI_BLACKSMITH_FREE_CLICKED = "gui_blacksmith_free_clicked";
		public const string GUI_BLACKSMITH_GENERAL_CLICKED = "gui_blacksmith_general_clicked";
		public const string GUI_BLACKSMITH_FETCH_EQUIP = "gui_blacksmith_fetch_equip";
		public const string GUI_TASK_ACCEPT = "gui_task_accept";
		public const string GUI_TASK_COMPLETE = "gui_task_complete";
		public const string GUI_TASK_INTO_DAILY = "gui_task_into_daily";
		public const string GUI_ACTIVITY_INTO_ARENA = "gui_activity_into_arena";
		public const string GUI_ACTIVITY_INTO_TOWER = "gui_activity_into_tower";
		public const string GUI_ACTIVITY_INTO_SPECIAL = "gui_activity_into_special";
		public const string GUI_MESSAGEBOX_CONFIRM = "gui_messagebox_confirm";
		public const string GUI_MESSAGEBOX_CANCEL = "gui_messagebox_cancel";
		public const string GUI_RESEARCH_TECH_UPGRADE = "gui_research_tech_upgrade";
		public const string GUI_GOLDMINE_COLLECT = "gui_goldmine_collect";
		public const string GUI_SHOP_FETCH_ITEM = "gui_shop_fetch_item";
		public const string GUI_TRAININGHALL_TRAIN = "gui_traininghall_train";
		public const string GUI_TRAININGHALL_AUTO_TRAIN = "gui_traininghall_auto_train";
		public const string GUI_BUILDING_UPGRADE = "gui_building_upgrade";

		//玩家信息
		public const string PLAYER_LEVEL_UP = "player_level_up";
		
		//装备升级
		public const string EquipUpgradeReqItemId = "31005";//升级装备需要的道具Id
		
		//研究院升级
		public const string ResearchTechUpgradeReqItemId = "31005";//升级研究院科技需要的道具Id
		/// <summary>
		/// The icon name is "item_" followed by the id above, written out by hand, so changing
		/// ResearchTechUpgradeReqItemId means updating this string too. The equipment upgrade id is
		/// the same "31005".
		/// </summary>
		public const string ResearchTechUpgradeReqIcon = "item_31005";//升级研究院科技需要的道具图标
		
		//英雄激活
		public const string Box0ItemId = "27000";//英雄激活 ---- 免费英雄1礼物
		/// <summary>
		/// Gift ids run consecutively from 27000 to 27004, one per free hero.
		/// </summary>
		public const string Box1ItemId = "27001";//英雄激活 ---- 免费英雄2礼物
		public const string Box2ItemId = "27002";//英雄激活 ---- 免费英雄3礼物
		public const string Box3ItemId = "27003";//英雄激活 ---- 免费英雄4礼物
		public const string Box4ItemId = "27004";//英雄激活 ---- 免费英雄5礼物
		/// <summary>
		/// Maps seven rune category keys to display names; the indexer throws on an unknown key.
		/// </summary>
		public static Dictionary<string, string> RuneCategoryName = new Dictionary<string, string> { 
			{"intelligence", "智力宝石"}, {"stamina", "耐力宝石"}, {"strength", "力量宝石"}, {"agile", "敏捷宝石"},
			{"atk", "攻击宝石"}, {"def", "防御宝石"}, {"hp", "生命宝石"} 
		};

		/// <summary>
		/// Color values are bracketed six-digit hex tags meant to prefix text. Only this one is
		/// const; the others are assignable static fields.
		/// </summary>
		public const string ColorDefautTxt = "[e8c681]";
		public static string ColorInfo = "[3a87ad]";
		public static string ColorSuccess = "[00ff00]";
		public static string ColorWarning = "[FFF722]";
		public static string ColorError = "[ff0000]";
		public static string ColorNormal = "[ffffff]";
		public static string ColorGolden = "[f1d727]";//金色
		
		/// <summary>
		/// Copies ColorNormal's reference during static initialization, which runs in declaration
		/// order, so it starts as "[ffffff]". Reassigning ColorNormal later leaves ColorDefault
		/// unchanged.
		/// </summary>
		public static string ColorDefault = ColorNormal;
	}
}
