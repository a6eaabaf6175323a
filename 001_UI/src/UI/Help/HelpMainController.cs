/*
 * Runs the help screen. Start reads the entry list from the "main/strategy" config, clones the
 * template row once per entry with its title and index, and lays out the table. ShowHelpDetail
 * shows the "desc" text for an index on the detail page, hides the table and retargets the back
 * button to ReturnToHelpMain, which reverses this. A single back button serves both views because
 * SetBackButtonCallback swaps the name of the function it sends.
 */
using UnityEngine;
using System.Collections;
using Common;
using System.Collections.Generic;

namespace UI.Help
{
    public class HelpMainController : MonoBehaviour
    {
        public UIButtonMessage BackBtnMsg;
        public GameObject ItemGo;
        public GameObject HelpTable;
        public GameObject DetailPage;

        public UILabel DetailLabel;

        Vector3 DescPosV3;
        Vector4 DescClipV4;


        private UIPanel DetailPanel;

        void Start()
        {
            // The template is active while being cloned so the clones start active, then it is
            // hidden again.
            ItemGo.SetActive(true);

            IList list = ConfigUtil.GetConfig<IList>("main/strategy");
            int i, len = list.Count;

            for (i = 0; i < len; i++)
            {
                var item = (IDictionary)list[i];
                GameObject tmpGo = Instantiate(ItemGo) as GameObject;
                HelpListItem cmp = tmpGo.GetComponent<HelpListItem>();
                cmp.TitleLabel.text = item.GetValue<string>("title");
                // Idx is the entry's position in the config list, which ShowHelpDetail uses to
                // build the "desc" path.
                cmp.Idx = i;
                GlobalUtils.AddGameObjectChild(tmpGo, HelpTable, false);
            }

            ItemGo.SetActive(false);
            HelpTable.GetComponent<UITable>().Reposition();
        }

        void Update()
        {

        }

        void Awake()
        {
            // Awake runs before Start, so the back button points at the main page from the outset.
            SetBackButtonCallback(true);
            DetailPage.SetActive(false);
            ItemGo.SetActive(false);
        }

        void SetBackButtonCallback(bool toMainPage)
        {
            // The button sends a message by name, so these strings must match the method names
            // below.
            BackBtnMsg.functionName = toMainPage ? "BackToMain" : "ReturnToHelpMain";
        }

        public void ShowHelpDetail(int idx)
        {
            SetBackButtonCallback(false);
            DetailLabel.text = string.Empty;
            DetailLabel.text = ConfigUtil.GetConfig<string>("main/strategy/" + idx + "/desc");
            DetailPage.SetActive(true);
            HelpTable.SetActive(false);

            //不知道问什么，有小小的概率SrollView又恢复到上次的状态，导致显示不全面

            if (DetailPanel == null)
            {
                // The first time the detail opens, the panel's starting position and clip are
                // cached.
                DetailPanel = DetailPage.GetComponentInChildren<UIPanel>();
                DescPosV3 = DetailPanel.transform.localPosition;
                DescClipV4 = DetailPanel.clipRange;
            }
            
            // Each opening restores the cached position and clip so the detail text starts
            // scrolled to its beginning.
            DetailPanel.transform.localPosition = DescPosV3;
            DetailPanel.clipRange = DescClipV4;
        }

        void ReturnToHelpMain()
        {
            SetBackButtonCallback(true);
            DetailLabel.text = string.Empty;
            DetailPage.SetActive(false);
            HelpTable.SetActive(true);
        }

        void BackToMain()
        {
            Navigation.Instance.DisplayMainPage();
        }

        // 活动公告弹窗
        void OnEventBtnClick()
        {
            GlobalUtils.LoadGameObject("Prefab/Help/EventMainPage", o =>
            {
                // Loads the event page prefab, clones it and hands its controller to MessageBox as
                // a popup.
                MessageBox.ShowPopupWindow((Instantiate(o) as GameObject).GetComponent<EventMainController>());
            }, true);
        }
    }
}
