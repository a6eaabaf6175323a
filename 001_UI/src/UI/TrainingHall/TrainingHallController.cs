/*
 * Runs the training hall screen. It shows the hourly hero experience output for the current and
 * next hall level, a bar of stored hero experience against the level cap, and a grid of hero
 * items. Start hooks the building header's upgrade callback, and each item gets a
 * training-complete callback. Both callbacks redraw the summary and refresh the items. The item
 * grid is built once from player data, with battle heroes first; later updates only refresh the
 * existing items.
 */
using System.Collections.Generic;
using Common.Linq;
using Common;
using DataObj;
using UnityEngine;

namespace UI.TrainingHall
{
    /// <summary>
    /// 训练馆.
    /// </summary>
    public class TrainingHallController : MonoBehaviour
    {

        public UILabel LabelCurrProduction;
        public UILabel LabelNextProduction;
        public UISlider SliderCurrExp;
        public UILabel LabelHeroExpSummary;

        public UIGrid GridItems;                    //网格
        public Building.BuildingHeaderController BuildingHeader;
        public GameObject GoHeroItem;               //item
        public GameObject GoNextProduction;
        /// <summary>
        /// Null until the first UpdateItems; after that the array is reused, so heroes gained later
        /// are not added to it.
        /// </summary>
        private TrainingHeroItemController[] _items = null;

        public TrainingHeroItemController[] Items { get { return _items; } }

        private static TrainingHallController _instance;
        /// <summary>
        /// Set in Awake to the latest instance; nothing here clears it when the object is
        /// destroyed.
        /// </summary>
        public static TrainingHallController Instance {get {return _instance;}}

        /// <summary>
        /// A hall upgrade changes output and cap, so the summary and items are redrawn together.
        /// </summary>
        void OnBuildingUpgradeComplete(Building.BuildingHeaderController buildingheader)
        {
            UpdateHeader2Info();
            UpdateItems();
        }

        void TrainingComplete(TrainingHeroItemController controller)
        {
            UpdateHeader2Info();
            UpdateItems();
        }

        //刷新列表
        private void RefreshItems()
        {
            foreach (TrainingHeroItemController item in _items)
            {
                item.UpdateUi();
            }
        }

        /// <summary>
        /// 更新 ”建筑Header“ 的信息.
        /// </summary>
        private void UpdateBuildingUi()
        {
            // With no player data loaded, the header, summary and items are all left as they are.
            if (GlobalData.Player == null)
                return;

            this.BuildingHeader.UpdateBuildingUi();
            UpdateHeader2Info();
            UpdateItems();
        }

        private void UpdateHeader2Info()
        {
            LabelHeroExpSummary.text = "10/100";
            TrainingHallObj trainingHallState = GlobalData.Player.BuildingInfo.TrainingHall;
            int currHeroExp = GlobalData.Player.HeroExp;                        //英雄经验值
            int currMaxOutput = CalcMaxHeroExpOutput(trainingHallState.Level);  //每天最大可产出值
            
            // At level 60 or above the next-output row is hidden, though its label text is still
            // written below.
            if (trainingHallState.Level >= 60)
            {
                GoNextProduction.SetActive(false);
            }
            // The config gives daily output; dividing by 24 with integer division shows the hourly
            // rate, so 2400 gives 100/hour and 2410 also gives 100.
            LabelCurrProduction.text = (currMaxOutput / 24) + "/小时";
            LabelNextProduction.text = (CalcMaxHeroExpOutput(trainingHallState.Level + 1) / 24) + "/小时";
            int maxHeroExp = GetMaxHeroExp(trainingHallState.Level);
            // The bar shows stored experience over the level cap, and it is 0 when this level's
            // computed output is 0.
            SliderCurrExp.sliderValue = currMaxOutput > 0 ? (float)currHeroExp / (float)maxHeroExp : 0;  //进度.
            LabelHeroExpSummary.text = string.Format("{0}/{1}", currHeroExp, maxHeroExp);               //数值: n/m
        }

        /// <summary>
        /// 得到某级别时的数量.
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        private int GetMaxHeroExp(int level)
        {
            // The cap is read per level from a config path built from the level number.
            return ConfigUtil.GetConfig<int>("main/trainingHallHeroExpLvlMap/" + level);
        }

        private int CalcMaxHeroExpOutput(int level)
        {
            int dailyOutput = ConfigUtil.GetConfig<int>("main/trainingHallDailyOutputMap/" + level);
            double rate = GlobalData.Player.BuildingInfo.ResearchHall.GetTech(ResearchTechType.招魂术).CurrRate;
            float vipRate = VipUtils.GetVipTraningHallExpMapNum();
            // Research and VIP bonuses are added to the base rate of 1. For example, 1000 with 0.1
            // and 0.05 gives 1000 × 1.15 = 1150.
            int realOutput = Mathf.RoundToInt((float)(dailyOutput * (1 + rate + vipRate)));

            return realOutput;
        }


        /// <summary>
        /// 更新列表.
        /// </summary>
        private void UpdateItems()
        {
            if (_items == null)
            {
                List<HeroObj> heroList = new List<HeroObj>();

                HeroInfoObj heroInfo = GlobalData.Player.HeroInfo;
                // Works on a copy so removing battle heroes does not change the player's own hero
                // dictionary.
                Dictionary<string, HeroObj> existingHeroDic = new Dictionary<string, HeroObj>(heroInfo.HeroDic);    //可用英雄的副本
                
                //用出战的来排序
                foreach (string battleKey in GlobalData.Player.HeroInfo.BattleHeroList)
                {
                    // Each battle hero key must exist in the hero dictionary; it is taken out so
                    // it is not listed twice.
                    heroList.Add(existingHeroDic[battleKey]);
                    existingHeroDic.Remove(battleKey);
                }

                //用剩余的来排序
                var remaining = existingHeroDic.Select(p => p.Value).OrderByDescending(h => h.Quality).ThenByDescending(h => h.Level);
                // Remaining heroes follow the battle heroes, ordered by quality and then level,
                // both from high to low.
                heroList.AddRange(remaining);

                _items = new TrainingHeroItemController[heroList.Count];
                for (int i = 0; i < _items.Length; ++i)
                {
                    HeroObj heroObj = heroList[i];
                    GameObject goItem = (GameObject)Instantiate(GoHeroItem);
                    goItem.SetActive(true);
                    // Each copy is made from the inactive template, activated, and attached under
                    // the grid before the grid repositions them.
                    goItem.AddGameObjectChild(GridItems.gameObject);

                    TrainingHeroItemController item = goItem.GetComponent<TrainingHeroItemController>();
                    item.Hero = heroObj;
                    // Items call back here when a training finishes, so the summary and all items
                    // refresh.
                    item.TrainingComplete = TrainingComplete;
                   _items[i] = item;
                }

                // Repositioning once after all items are added lays out the whole grid in one
                // pass.
                GridItems.Reposition();
            }
            else
            {
                RefreshItems();
            }
        }

        void Awake()
        {
            _instance = this;
        }

        void Start()
        {
            // The template is hidden so only its instantiated copies appear in the grid.
            GoHeroItem.SetActive(false);
            // The callback is set before the first draw, so an upgrade finishing right away still
            // updates this screen.
            BuildingHeader.UpgradeCompleteCallback = OnBuildingUpgradeComplete;
            this.UpdateBuildingUi();
        }

        void Update()
        {
        }
    }
}
