/*
 * Drives one entry in a list of extra dungeons. InitData copies the title, description, help text,
 * activity key and entry state from a DungeonObj. Pressing Enter sends a battle request with the
 * activity key, plays the returned battle, and on a win with rewards shows them. The reply's
 * "activityInfo" also updates whether the Enter button stays enabled.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DataObj;
using Common;
using Battle;
using PopupWindows;
using Common.Linq;
namespace UI.Activity
{
    public class OtherDungeonCtrl : MonoBehaviour
    {
        public UILabel TitleLabel;
        public string HelpString;
        public UILabel DescLabel;
        public string ActKey;
        public UIButton EnterButton;
        /// <summary>
        /// Kept so the reply's "clickable" value can be written back to the same DungeonObj the
        /// list passed in.
        /// </summary>
        private DungeonObj _dataObj;
        void Start()
        {

        }
        void Awake()
        {
        }
        public void InitData(DungeonObj obj)
        {
            _dataObj = obj;
            TitleLabel.text = obj.name;
            DescLabel.text = obj.desc;
            HelpString = obj.help;
            ActKey = obj.actKey;
            EnterButton.isEnabled = obj.clickable;
        }
        public void OnEnterClicked()
        {
            Waiting.Display(-1);
            // The waiting overlay blocks input until the server answers, whether the request
            // succeeds or fails.
            Common.RemoteClient.Instance.ScChristmasBattle(ActKey, (result) =>
            {
                Waiting.RemoveAll();
                if (result.IsSuccess)
                {
                    IDictionary dict = result.Data as IDictionary;
                    if (dict != null)
                    {
                        BattleResultObj battleResult = BattleResultObj.NewResultWithoutLog(dict);
                        // The reward dialog opens only after the battle playback ends, and only
                        // for a win with at least one reward item.
                        BattleLoader.Instance.StartBattle(battleResult, (isSkipped) =>
                        {
                            if (battleResult.Result && battleResult.RewardItems.Count > 0)
                            {
                                var rewardItems = (from kv in battleResult.RewardItems
                                                   select RewardItemObj.CreateFromItem(kv.Key, kv.Value)).ToList();
                                MessageBox.PopupRewardDialog(rewardItems);
                            }
                        });

                        // This runs as soon as the reply arrives, during battle playback. The
                        // button's enabled state then follows the server's "clickable" value.
                        if (dict.Contains("activityInfo"))
                        {
                            IDictionary activityInfo = dict.GetValue<IDictionary>("activityInfo");
                            if (activityInfo != null)
                            {
                                int actTimes = activityInfo.GetValue<int>("actTimes");
                                _dataObj.clickable = activityInfo.GetValue<bool>("clickable");
                                EnterButton.isEnabled = _dataObj.clickable;
                            }
                        }
                    }
                }
            });
        }
        private void OnInfoClicked()
        {
            MessageBox.PopupClosableInfo(HelpString);
        }
    }
}
