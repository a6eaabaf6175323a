/*
 * Builds the special dungeon page. Awake writes one line that lists each ticket in _tInfo with its
 * backpack count. Start runs only when the config flag is on and the player's dungeon list is not
 * empty. It then clones the OtherGo template once per dungeon, initialises the clone's
 * OtherDungeonCtrl, and adds it under GridGo before repositioning the grid.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

using Common;
using DataObj;

namespace UI.Activity
{
    public class SpecialDungeonMainController : MonoBehaviour
    {
        public UILabel TicketCounter;
        public GameObject OtherGo;
        public GameObject GridGo;
        public UIGrid Grid;

        private static IDictionary<string, string> _tInfo = new Dictionary<string, string>
        {
            { "31010", "万能门票"},
            { "31007", "英雄门票"},
            { "31008", "装备门票"},
            { "31009", "技能门票"},
            { "31006", "宝石门票"}
        };

        void Awake()
        {
            var sb = new StringBuilder();

            foreach (var kv in _tInfo)
            {
                string tickId = kv.Key;
                string name = kv.Value;

                var num = 0;
                if (GlobalData.Player.BackpackItem.ContainsKey(tickId))
                {
                    num = GlobalData.Player.BackpackItem[tickId].Num;
                }
                // Counts over 99 use ">" instead of "x", so 150 tickets show as >150 and 5 tickets
                // as x5.
                sb.Append("[f2d827]").Append(name).Append("[-]")
                    .Append(num > 99 ? ">" : "x")
                    .Append(num).Append(" ");
            }

            // Trim removes the trailing space that the loop leaves after the last entry.
            TicketCounter.text = sb.ToString().Trim();

        }


		void Start ()
		{
			bool isOpen = ConfigUtil.GetConfig<bool>("main/isSpecialCopyActOpen");
			if (!isOpen) {
				return;
			}

			if (GlobalData.Player.DungeonObjList.Count <= 0) {
				return;
			}
	        foreach (DungeonObj dungeonObj in GlobalData.Player.DungeonObjList) {
		        var dungeonGo = Instantiate(OtherGo) as GameObject;
                dungeonGo.SetActive(true);
		        var ctrl = dungeonGo.GetComponent<OtherDungeonCtrl>();
				ctrl.InitData(dungeonObj);

		        GlobalUtils.AddGameObjectChild(dungeonGo, GridGo, false);
	        }
	        Grid.repositionNow = true;
		}
		
		void Update(){
		}

    }
}
