/*
 * Drives the endless tower activity panel. Awake reads the reset-cost table to count free resets
 * and find the highest cost. UpdateTowerContent fills a five-floor window, the current floor's
 * rewards, the best floor and the reset price from config and the player's tower info. The attack,
 * auto-attack and reset handlers call the server and, on success, refresh the panel through
 * UpdateTowerContent. Awake runs before Start in Unity, so the cost fields are set before the
 * first refresh reads them.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using fastJSON;
using Common;
using Common.Linq;
using g = Common.GlobalData;



namespace UI.Activity
{    
	public class EndlessTowerMainController : MonoBehaviour 
	{
        /// <summary>
        /// Sprite names for the highlighted floor slot and for the other slots.
        /// </summary>
        public const string BgProgressGreen = "floor_selected";
        public const string BgProgressDark = "floor_unselected";

        public UILabel TowerFloor1Label;
        public UILabel TowerFloor2Label;
        public UILabel TowerFloor3Label;
        public UILabel TowerFloor4Label;
        public UILabel TowerFloor5Label;

        public UISprite TowerFloor1Sprite;
        public UISprite TowerFloor2Sprite;
        public UISprite TowerFloor3Sprite;
        public UISprite TowerFloor4Sprite;
        public UISprite TowerFloor5Sprite;




        #region floor content
        public UILabel FloorTitleLabel; 
        public UILabel GoldLabel;
        public UILabel ExpLabel;
        public UILabel HGLabel;
        public UISprite HGSprite;
        public AssetBundleTexture Item1Sprite;
        public AssetBundleTexture Item2Sprite;
        public UILabel Item1NameLabel;
        public UILabel Item2NameLabel;
        public UILabel BestScoreLabel;
        #endregion

        #region buttons
        public UIButton AtkButton;
        public UIButton AutoAtkButton;
        public UIButton ResetButton;
        #endregion

        public UILabel FreeTimesLabel;
        public GameObject PayForResetGo;
        public UILabel PayForResetLabel;

        /// <summary>
        /// Count of reset-cost entries whose cost is zero or less, filled by InitCost.
        /// </summary>
        private int _freeResetTimes;
        /// <summary>
        /// Highest cost in the reset table, used when the next reset has no positive price.
        /// </summary>
        private int _maxResetCost;

        private System.Collections.IDictionary _resetTowerCostMap;

		// Use this for initialization
		void Start () 
        {
            UpdateTowerContent(); 
		}
		
		// Update is called once per frame
		void Update () 
		{
            
		}

        void Awake()
        {
            InitCost();
        }

        /// <summary>
        /// 初始化重置塔层花费相关的
        /// </summary>
        private void InitCost()
        {
            //计算出免费重置的次数和最大消费
            _freeResetTimes = 0;
            _maxResetCost = 0;

            _resetTowerCostMap = Common.ConfigUtil.GetConfig<System.Collections.IDictionary>("main/resetTowerCostMap");
           
            // Free resets are counted wherever they appear in the table. For example, {"1":0,
            // "2":0, "3":20, "4":50} gives _freeResetTimes = 2 and _maxResetCost = 50.
            foreach (System.Collections.DictionaryEntry item in _resetTowerCostMap)
            {
                int costVal = Convert.ToInt32(item.Value);
                if (costVal <= 0)
                {
                    _freeResetTimes++;
                }
                if (costVal > _maxResetCost)
                {
                    _maxResetCost = costVal;
                }
            }

            GameLog.Log("_freeResetTimes:"+_freeResetTimes);
            GameLog.Log("_maxResetCost:" + _maxResetCost);
        }

        private void UpdateTowerContent()
        {
            System.Collections.IDictionary towerBattleRewardMap=Common.ConfigUtil.GetConfig<System.Collections.IDictionary>("main/towerBattleRewardMap");

            if (towerBattleRewardMap == null) return;

           
            int maxTowerLvl = towerBattleRewardMap.Count;
            // The floor shown is one past Progress, capped at 100.
            int currTowerLvl = GlobalData.Player.TowerInfo.Progress + 1;
            if (currTowerLvl>100)
            {
                currTowerLvl=100;
            }
            int itemCount=5;

            

            int floorIdx=currTowerLvl%itemCount;
            // ge is the index of the five-floor block holding the current floor. For floor 7, ge =
            // 6 / 5 = 1, so the window shows floors 6 to 10. For floor 5, ge = 4 / 5 = 0, so it
            // shows floors 1 to 5.
            int ge=(currTowerLvl-1) / itemCount;

            UpdateTowerFloor(itemCount*ge+1,currTowerLvl,towerBattleRewardMap);
            

            // The best floor is shown one higher than the stored MaxFloor, matching the display of
            // the current floor.
            BestScoreLabel.text = (GlobalData.Player.TowerInfo.MaxFloor + 1).ToString();

            // Floor configs are keyed by the floor number as a string. Without an entry, the
            // method returns here, leaving the rewards, the reset price and the button states as
            // they were.
            var config = towerBattleRewardMap.GetValue<System.Collections.IDictionary>(currTowerLvl.ToString());
            if (config == null) return;

            FloorTitleLabel.text = config.GetValue<string>("name");

            // Rewards missing from the config leave the label's earlier text in place.
            if (config.Contains("gold"))
            {
                int gold = config.GetValue<int>("gold");
                GoldLabel.text = gold.ToString();
            }
           
            if (config.Contains("exp"))
            {
                int exp = config.GetValue<int>("exp");
                ExpLabel.text = exp.ToString();
            }

            // A positive value shows the label and icon, and zero or less hides them. If the key
            // is absent, their visibility stays unchanged.
            if (config.Contains("nethgul"))
            {
                int hg = config.GetValue<int>("nethgul");
                if (hg > 0)
                {
                    HGLabel.gameObject.SetActive(true);
                    HGSprite.gameObject.SetActive(true);
                    HGLabel.text = hg.ToString();
                }
                else
                {
                    HGLabel.gameObject.SetActive(false);
                    HGSprite.gameObject.SetActive(false);
                }
            }

            int resetTimes = GlobalData.Player.TowerInfo.ResetTowerTimes;

            // While free resets remain, only the remaining count is shown. For example, 2 free
            // resets and 1 used shows "免费次数:1".
            if (resetTimes<_freeResetTimes)
            {
                FreeTimesLabel.gameObject.SetActive(true);
                PayForResetGo.SetActive(false);
                FreeTimesLabel.text = "免费次数:" + (_freeResetTimes - resetTimes);
            }
            else
            {
                FreeTimesLabel.gameObject.SetActive(false);
                PayForResetGo.SetActive(true);

                GameLog.Log("GlobalData.Player.TowerInfo.ResetTowerTimes:" + GlobalData.Player.TowerInfo.ResetTowerTimes);

                // Key resetTimes + 1 is the number of the next reset. With resetTimes = 2, the
                // price comes from key "3".
                int resetCost = _resetTowerCostMap.GetValue<int>(Convert.ToString(resetTimes+1));
                // A zero or negative price here falls back to the highest cost in the table.
                if (resetCost <= 0)
                {
                    resetCost = _maxResetCost;
                }

                PayForResetLabel.text = resetCost.ToString();
            }


            // Auto-attack is disabled once the top floor is reached. Reset is enabled only when
            // Progress is at least 1.
            AutoAtkButton.isEnabled = !GlobalData.Player.TowerInfo.IsReachedMaxFloor();
            ResetButton.isEnabled =GlobalData.Player.TowerInfo.Progress >= 1;
        }



        void UpdateTowerFloor(int startFloor,int currTowerLvl,System.Collections.IDictionary towerBattleRewardMap)
        {
            // Names past the end of the table come back empty, so the slots above the last floor
            // show blank labels.
            TowerFloor1Label.text = GetTowerFloorName(startFloor,towerBattleRewardMap);
            TowerFloor2Label.text = GetTowerFloorName(startFloor + 1,towerBattleRewardMap);
            TowerFloor3Label.text = GetTowerFloorName(startFloor + 2,towerBattleRewardMap);
            TowerFloor4Label.text = GetTowerFloorName(startFloor + 3,towerBattleRewardMap);
            TowerFloor5Label.text = GetTowerFloorName(startFloor + 4,towerBattleRewardMap);

            // Every slot is set dark before the current floor is lit, so no highlight from an
            // earlier refresh remains.
            TowerFloor1Sprite.spriteName = BgProgressGreen;
            TowerFloor1Sprite.spriteName = BgProgressDark;
            TowerFloor2Sprite.spriteName = BgProgressDark;
            TowerFloor3Sprite.spriteName = BgProgressDark;
            TowerFloor4Sprite.spriteName = BgProgressDark;
            TowerFloor5Sprite.spriteName = BgProgressDark;



            // Because startFloor is the first floor of the current block, relFloor is normally 0
            // to 4. Any other value lights no slot.
            int relFloor=currTowerLvl-startFloor;

            switch (relFloor)
            {
                case 0:
                    {
                        TowerFloor1Sprite.spriteName = BgProgressGreen;
                        break;
                    }
                case 1:
                    {
                        TowerFloor2Sprite.spriteName = BgProgressGreen;
                        break;
                    }
                case 2:
                    {
                        TowerFloor3Sprite.spriteName = BgProgressGreen;
                        break;
                    }
                case 3:
                    {
                        TowerFloor4Sprite.spriteName = BgProgressGreen;
                        break;
                    }
                case 4:
                    {
                        TowerFloor5Sprite.spriteName = BgProgressGreen;
                        break;
                    }
            }

        }

        /// <summary>
        /// Looks up an item config by id under "item/" and returns its name, or an empty string
        /// when there is no config.
        /// </summary>
        string GetEquipNameById(int equipId)
        {
            System.Collections.IDictionary equipConfig = Common.ConfigUtil.GetConfig<System.Collections.IDictionary>("item/" + equipId);
            string name = string.Empty;
            if (equipConfig != null)
            {
                name = equipConfig.GetValue<string>("name");
            }
            return name;
        }
     

        /// <summary>
        /// Returns the floor's name, or an empty string when the map is null, the floor is above
        /// the map's entry count, or the entry has no name. This assumes floors are keyed "1" to
        /// Count with no gaps.
        /// </summary>
        string GetTowerFloorName(int floorVal,System.Collections.IDictionary towerMap)
        {
   

            GameLog.Log("GetTowerFloorName floorVal:" + floorVal);

            string name = string.Empty;

            if (towerMap==null)
            {
                return string.Empty;
            }


            int maxTowerLvl = towerMap.Count;

            if (floorVal <= maxTowerLvl)
            {
                System.Collections.IDictionary config = towerMap.GetValue<System.Collections.IDictionary>(floorVal.ToString());
                if (config.Contains("name"))
                {
                    name = config.GetValue<string>("name");
                }
            }

            return name;


        }

        /// <summary>
        /// Sends a manual tower battle with a waiting overlay shown until the reply arrives. On
        /// success it plays the battle. A win then records tracking, shows any rewards, refreshes
        /// the panel and fires the tower task with the new Progress. The click-tracking event is
        /// sent right away, before the reply.
        /// </summary>
        void OnAtkBtnClick()
        {
            Waiting.Display();
            Common.RemoteClient.Instance.TowerBattle(Common.RemoteClient.TowerBattleType.Manual
                     , (result) =>
                     {
                         Waiting.RemoveAll();
                         if (result.IsSuccess)
                         {
                             System.Collections.IDictionary rtnObj = result.Data as System.Collections.IDictionary;
                             if (rtnObj != null)
                             {
                                 DataObj.BattleResultObj battleResult = DataObj.BattleResultObj.NewResultWithoutLog(rtnObj);

                                 Battle.BattleLoader.Instance.StartBattle(battleResult, isSkipped =>
                                 {
                                     if (battleResult.Result)
                                     {
                                         GameLog.Log("GlobalData.Player.TowerInfo.Progress: " + GlobalData.Player.TowerInfo.Progress);
                                         DataTracking.MissionBegin("ENDLESS_TOWER_FLOOR_" + GlobalData.Player.TowerInfo.Progress);


                                         if (battleResult.RewardItems.Count > 0)
                                         {
                                             
                                             // Each reward entry's key and value become a popup
                                             // reward item.
                                             List<PopupWindows.RewardItemObj> rewardList = battleResult.RewardItems.Select(
                                                 keyValuePair => PopupWindows.RewardItemObj.CreateFromItem(keyValuePair.Key, keyValuePair.Value)).ToList();
                                             MessageBox.PopupRewardDialog(rewardList);
                                         }
                                         UpdateTowerContent();


                                         TaskLib.TaskManagerFactory.CurrentManager.FireTask("AchieveTowerTaskHandler", new TaskLib.MessageData()
                                         {
                                             DataName = "Level",
                                             DataValue = Convert.ToString(GlobalData.Player.TowerInfo.Progress)
                                         });
                                         
                                     }
                                 }, null);
                             }
                         }
                     }
                     );

            DataTracking.SendBtnClickEvent("虚幻之塔_挑战_点击", Common.TrackingModule.秘境 );
        }

        /// <summary>
        /// Sends an automatic battle that skips the battle scene. On a win it shows the result
        /// popup with the grade set to 3. The rewards dialog, the panel refresh and turning on
        /// AutoRefreshUserInfo all wait until that popup's callback runs.
        /// </summary>
        void OnAutoAtkBtnClick()
        {
            Waiting.Display();
            Common.RemoteClient.Instance.TowerBattle(Common.RemoteClient.TowerBattleType.Automatic
                     , (result) =>
                     {
                         Waiting.RemoveAll();
                         if (result.IsSuccess)
                         {
                             System.Collections.IDictionary rtnObj = result.Data as System.Collections.IDictionary;
                             if (rtnObj != null)
                             {

                                 DataObj.BattleResultObj battleResult = DataObj.BattleResultObj.NewResultWithoutLog(rtnObj);
                                 if (battleResult.Result)
                                 {
                                     battleResult.BattleGrade = 3;

                                     MessageBox.PopupBattleResult(battleResult, gameObject, (button) =>
                                     {

                                         if (battleResult.RewardItems.Count > 0)
                                         {

                                             List<PopupWindows.RewardItemObj> rewardList = battleResult.RewardItems.Select(
                                                 keyValuePair => PopupWindows.RewardItemObj.CreateFromItem(keyValuePair.Key, keyValuePair.Value)).ToList();
                                             MessageBox.PopupRewardDialog(rewardList);
                                         }
                                         UpdateTowerContent();
                                         Common.RemoteClient.Instance.AutoRefreshUserInfo = true;

                                     }, false);



                                 }
                             }
                         }
                     }
                     );

            DataTracking.SendBtnClickEvent("虚幻之塔_扫荡_点击", Common.TrackingModule.秘境 );
        }

        /// <summary>
        /// After the free resets are used, a reset needs a confirmed diamond payment. Otherwise it
        /// resets at once. The click event is tracked on every path except a lack of diamonds,
        /// which returns early.
        /// </summary>
        void OnResetBtnClick()
        {
            if (GlobalData.Player.TowerInfo.ResetTowerTimes >= _freeResetTimes )
            {
                // The price is read back from the label that UpdateTowerContent last wrote, so the
                // label text must stay numeric and current.
                int resetCost = Convert.ToInt32(this.PayForResetLabel.text);
                if (resetCost > GlobalData.Player.CoinAll)
                {
                    MessageBox.PopupMessage("您的钻石不足");
                    return;
                }

                MessageBox.PopupConfirmableMessage(string.Format("确认花费{0}钻石进行重置?", PayForResetLabel.text), (btn) =>
                {

                    if (btn == MessageBox.ButtonType.Confirm)
                    {
                        DoReset();
                    }

                });
            }
            else
            {
                DoReset();
            }

            DataTracking.SendBtnClickEvent("虚幻之塔_重置_点击", Common.TrackingModule.秘境 );
        }

        /// <summary>
        /// Asks the server to reset tower progress and refreshes the panel on success. On failure
        /// it only removes the waiting overlay.
        /// </summary>
        private void DoReset()
        {
            Waiting.Display();
            Common.RemoteClient.Instance.ResetTowerProgress(result =>
            {
                Waiting.RemoveAll();
                if (result.IsSuccess)
                {
                    MessageBox.PopupMessage("重置成功");
                    UpdateTowerContent();
                }
            });
        }
        
	}

}
