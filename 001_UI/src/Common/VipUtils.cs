namespace Common{    
    /// <summary>
    /// Every lookup keys a config table by the player's current VIP level, as in
    /// "main/vip/vipArenaMap/3" for level 3.
    /// </summary>
    public class VipUtils{ 
        /// <summary>
        /// 获取额外的上阵武将数量
        /// </summary>
        /// <returns>The extra line up hero number.</returns>
        public static int GetExtraHeroNum(){
            // A level missing from the table yields whatever ConfigUtil returns for an absent key.
            return ConfigUtil.GetConfig<int>("main/vip/vipLvlExtraHeroMap/"+GlobalData.Player.Vip);
        }
        /// <summary>
        /// 获取军师段位升到下一级的vip等级配置值
        /// </summary>
        /// <returns>The hermetist vip lv limit number.</returns>
        public static int GetHermetistVipLvlLimitNum(){
            return ConfigUtil.GetConfig<int>("main/vip/hermetistVIPLvlLimit/"+GlobalData.Player.Vip);
        }
        /// <summary>
        /// 获取VIP级别竞技场相应级别结果配置数值
        /// </summary>
        /// <returns>The vip arena map number.</returns>
        public static int GetVipArenaMapNum(){
            return ConfigUtil.GetConfig<int>("main/vip/vipArenaMap/"+GlobalData.Player.Vip);
        }
        /// <summary>
		/// 增加VIP矿场建筑相应级别结果
        /// </summary>
        /// <returns>The vip goldmine map number.</returns>
        public static int GetVipGoldmineMapNum(){
            return ConfigUtil.GetConfig<int>("main/vip/vipGoldmineMap/"+GlobalData.Player.Vip);
        }
        /// <summary>
        /// 获取VIP级别对训练大厅自动战斗次数
        /// </summary>
        /// <returns>The vip traning hall auto map number.</returns>
        public static int GetVipTraningHallAutoMapNum(){
            return ConfigUtil.GetConfig<int>("main/vip/vipTraningHallAutoMap/"+GlobalData.Player.Vip);
        }
        /// <summary>
		/// 获取VIP级别对训练大厅经验加成
        /// </summary>
        /// <returns>The vip traning hall exp map number.</returns>
        public static float GetVipTraningHallExpMapNum(){
            // Float tables hold multipliers or bonus rates; the int tables hold counts or levels.
            return ConfigUtil.GetConfig<float>("main/vip/vipTraningHallExpMap/"+GlobalData.Player.Vip);
        }
        /// <summary>
		/// 增加VIP副本相应级别结果
        /// </summary>
        /// <returns>The vip copy exp map number.</returns>
        public static float GetVipCopyExpMapNum(){
            return ConfigUtil.GetConfig<float>("main/vip/vipCopyExpMap/"+GlobalData.Player.Vip);
        }
        /// <summary>
		/// 增加VIP副本相应级别结果
        /// </summary>
        /// <returns>The vip copy gold map number.</returns>
        public static float GetVipCopyGoldMapNum(){
            return ConfigUtil.GetConfig<float>("main/vip/vipCopyGoldMap/"+GlobalData.Player.Vip);
        }
        /// <summary>
		/// 判断是否可以精炼
        /// </summary>
        /// <returns>The vip refine map number.</returns>
        public static int GetVipRefineMapNum(){
            // Despite the "judge" wording in the summary, this returns the raw config number;
            // callers interpret it.
            return ConfigUtil.GetConfig<int>("main/vip/vipRefineMap/"+GlobalData.Player.Vip);
        }
        /// <summary>
		/// 判断免费洗练1次的模式
        /// </summary>
        /// <returns>The vip free refresh equip count1 number.</returns>
        public static int GetVipFreeRefreshEquipCount1Num(){
            // The 1 and 2 tables are separate keys and can differ per level.
            return ConfigUtil.GetConfig<int>("main/vip/vipFreeRefreshEquipCount1/"+GlobalData.Player.Vip);
        }
        /// <summary>
		/// 增加VIP级别免费洗练相应级别结果
        /// </summary>
        /// <returns>The vip free refresh equip count2 number.</returns>
        public static int GetVipFreeRefreshEquipCount2Num(){
            return ConfigUtil.GetConfig<int>("main/vip/vipFreeRefreshEquipCount2/"+GlobalData.Player.Vip);
        }

        /// <summary>
		/// 增加VIP级别锻造开始洗炼点数
        /// </summary>
        /// <returns>The vip black smith higher map number.</returns>
        public static int GetVipBlackSmithHigherMapNum(){
            return ConfigUtil.GetConfig<int>("main/vip/vipBlackSmithHigherMap/"+GlobalData.Player.Vip);
        }

        /// <summary>
		///  增加VIP级别锻造进阶道具消耗的券折合金币次数
        /// </summary>
        /// <returns>The vip black smith advance map number.</returns>
        public static int GetVipBlackSmithAdvanceMapNum(){
            return ConfigUtil.GetConfig<int>("main/vip/vipBlackSmithAdvanceMap/"+GlobalData.Player.Vip);
        }
    }
}
