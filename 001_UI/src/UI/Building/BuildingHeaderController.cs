/*
 * The header of a building screen. It shows the level, the cost of the next upgrade, and the
 * upgrade button, and it sends the upgrade request. Building resolves the building from
 * BuildingType; when that is 0 it finds which building controller holds this header. UpgradeCost
 * reads the "main/<type>LvlUpCost" config table and returns -1 at the maximum level. A click
 * checks max level, the dependence building's level and gold, then calls the server. On success it
 * refreshes the header and calls UpgradeCompleteCallback.
 */
using System.Collections;
using Common;
using DataObj;
using UnityEngine;

namespace UI.Building
{
    /// <summary>
    /// 建筑界面的顶部: 显示建筑等级与升级花费, 升级成功后回调所在界面.
    /// </summary>
    public class BuildingHeaderController : MonoBehaviour
    {
        public delegate void UpgradeComplete(BuildingHeaderController buildingHeader);

        /** 建筑类型; 未设置时按持有本 Header 的建筑界面确定 */
        public BuildingInfoObj.BuildingType BuildingType;
        public UILabel LabelTitle;
        public UILabel LabelUpgradeCost;
        public UIButton BtnUpgrade;

        public UpgradeComplete UpgradeCompleteCallback;

        public BuildingBaseObj Building
        {
            get
            {
                // 0 means unset. The type found is stored, so the controller search runs only
                // once.
                if (BuildingType == 0) BuildingType = FindBuildingType();
                return GlobalData.Player.BuildingInfo.GetBuildingByType(BuildingType);
            }
        }

        /** 升级到下一级需要的金币, 已满级为 -1 */
        private int UpgradeCost
        {
            get
            {
                BuildingBaseObj building = Building;
                // -1 marks max level; UpdateBuildingUi and OnUpgradeBtnClick both test cost < 0.
                if (building.Level >= Constants.MaxConstructionLevel) return -1;
                // The key is the next level as a string. Example: a level 4 building reads entry
                // "5" of its type's LvlUpCost table.
                return ConfigUtil.GetConfig<IDictionary>("main/" + building.Type + "LvlUpCost").GetValue<int>((building.Level + 1).ToString());
            }
        }

        public void UpdateBuildingUi()
        {
            // Returns early while there is no player data yet.
            if (GlobalData.Player == null) return;

            BuildingBaseObj building = Building;
            LabelTitle.text = "Lv" + building.Level + " " + building.Name;
            int cost = UpgradeCost;
            if (cost < 0)
            {
                LabelUpgradeCost.text = "已满级";
            }
            else
            {
                // The warning colour is added only when the cost is more than the gold, so having
                // exactly enough gold shows the normal colour. This matches the check in
                // OnUpgradeBtnClick.
                LabelUpgradeCost.text = (cost > GlobalData.Player.Gold ? Constants.ColorWarning : string.Empty) + cost;
            }
            // At max level the button is hidden and the label shows 已满级.
            NGUITools.SetActive(BtnUpgrade.gameObject, cost >= 0);
        }

        void OnUpgradeBtnClick()
        {
            BuildingBaseObj building = Building;
            int cost = UpgradeCost;
            if (cost < 0)
            {
                MessageBox.PopupMessage("建筑已经到达最高级");
                return;
            }
            // 子建筑不能超过所依赖建筑(大本营)的等级
            BuildingBaseObj dependence = GlobalData.Player.BuildingInfo.GetBuildingByType(BuildingInfoObj.GetDependenceBuilding(BuildingType));
            // Example: a level 3 building whose dependence is at level 3 is refused, and the
            // message asks for the dependence to reach Lv4.
            if (building.Level >= dependence.Level)
            {
                MessageBox.PopupMessage("需要" + dependence.Name + "达到Lv" + (building.Level + 1));
                return;
            }
            if (cost > GlobalData.Player.Gold)
            {
                MessageBox.PopupMessage("金币不足");
                return;
            }

            Waiting.Display();
            // Only one request is started per click, after all local checks have passed.
            RemoteClient.Instance.BuildingUpgrade(building, (result) =>
            {
                // The waiting overlay is removed even if the request fails.
                Waiting.RemoveAll();
                // Stops if the request failed or the header was destroyed while it was pending
                // (Unity's null), so a closed screen is not touched.
                if (!result.IsSuccess || this == null) return;

                UpdateBuildingUi();
                if (UpgradeCompleteCallback != null) UpgradeCompleteCallback(this);
            });
        }

        private BuildingInfoObj.BuildingType FindBuildingType()
        {
            if (Inn.InnController.Instance != null && Inn.InnController.Instance.BuildingHeader == this) return BuildingInfoObj.BuildingType.Inn;
            if (BlacksmithController.Instance != null && BlacksmithController.Instance.BuildingHeader == this) return BuildingInfoObj.BuildingType.Blacksmith;
            if (ResearchHall.ResearchHallController.Instance != null && ResearchHall.ResearchHallController.Instance.BuildingHeader == this) return BuildingInfoObj.BuildingType.ResearchHall;
            if (TrainingHall.TrainingHallController.Instance != null && TrainingHall.TrainingHallController.Instance.BuildingHeader == this) return BuildingInfoObj.BuildingType.TrainingHall;
            if (GoldPitController.Instance != null && GoldPitController.Instance.BuildingHeader == this) return BuildingInfoObj.BuildingType.GoldMine;
            // Used when no listed controller owns this header.
            return BuildingInfoObj.BuildingType.Shop;
        }
    }
}
