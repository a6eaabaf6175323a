/*
 * Shows four skill slots for a hero and drives skill study from books. RefreshVal rebuilds the
 * slots, keeps each slot's lock flag, limits how many can be locked, and selects the first slot.
 * StudyBook gathers the locked skills and, when learning a new skill with locks, asks the player
 * to confirm the diamond cost. RequestServer then sends the request, reports the result, rebuilds
 * the slots and tells the book list to refresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;
using Common.Linq;

public class HeroSkillsComp : MonoBehaviour
{
    public bool DispSelectedBg = true;
    public bool HasLockCheckbox;
    public bool CanClickEmpty;
    public GameObject SkillInfoComp;
    public SkillBooksList BooksListPanel;

    /// <summary>
    /// Lock flags indexed by slot (0-3). They survive RefreshVal, so a rebuilt slot keeps its lock.
    /// </summary>
    private bool[] lockedInfo = new bool[4];
    private GameObject firstGo;
    private IList<SkillInfoComp> skillsList = new List<SkillInfoComp>();
    public Vector3 origentPos = new Vector3(-200f, 0f, 0f);
    public int offX = 117;

    void Start()
    {
        SkillInfoComp.SetActive(false);
    }

    void Update()
    {

    }

    private void Clear()
    {
        foreach (SkillInfoComp v in skillsList)
        {
            v.gameObject.SetActive(false);
            NGUITools.DestroyImmediate(v.gameObject);
        }
        skillsList.Clear();
    }

    /// <summary>
    /// Always creates four slots. When the hero has fewer than four skills, the trailing slots get
    /// no SkillInfo. With no argument, the hero comes from MyArrayPage's current key.
    /// </summary>
    public void RefreshVal(DataObj.HeroObj hObj = null)
    {
        Clear();

        if (hObj == null)
        {
            hObj = GlobalData.Player.HeroInfo.HeroDic[MyArrayPage.Instance.CurrHeroKey];
        }
        IList<DataObj.SkillObj> skillList = hObj.Skills;

        for (int i = 0; i < 4; i++)
        {
            GameObject item = Instantiate(SkillInfoComp) as GameObject;
            item.transform.parent = transform;
            item.SetActive(true);
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = new Vector3(origentPos.x + offX * i, origentPos.y, origentPos.z);
            if (i == 0)
            {
                firstGo = item;
            }

            SkillInfoComp comp = item.GetComponent<SkillInfoComp>();
            comp.HasCheckbox = HasLockCheckbox;
            comp.CanClickEmpty = CanClickEmpty;
            comp.Idx = i;
            comp.Locked = lockedInfo[i];

            SelectedComp selComp = item.GetComponent<SelectedComp>();
            selComp.DispSelectedBg = DispSelectedBg;

            skillsList.Add(comp);

            if (i >= skillList.Count)
            {
                continue;
            }
            comp.SkillInfo = skillList[i];
        }

        RefreshCheckbox();

        // The first slot is announced upward as the selected skill (a missing receiver is allowed)
        // and marked selected.
        if (firstGo != null)
        {
            SendMessageOptions smo = SendMessageOptions.DontRequireReceiver;
            SendMessageUpwards("OnSkillGoSelected", firstGo, smo);
            SelectedComp selComp = firstGo.GetComponent<SelectedComp>();
            selComp.IsSelected = true;
        }

        // When a UIGrid is present, its layout replaces the positions set above.
        UIGrid grid = GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    /// <summary>
    /// Records the slot's new lock state under its index, then re-applies the checkbox limit.
    /// </summary>
    private void OnLockCheckboxChange(SkillInfoComp comp)
    {
        int idx = comp.Idx;
        bool isChecked = comp.Locked;
        lockedInfo[idx] = isChecked;
        RefreshCheckbox();
    }

    private void RefreshCheckbox()
    {
        // Counts the true entries. With 3 locked, empty or unlocked slots lose their checkbox so a
        // fourth cannot be locked, while locked slots keep theirs so they can be unlocked.
        int lockedNum = lockedInfo.Count(obj => { bool condition = true; return obj == condition; });
        if (lockedNum >= 3)
        {
            foreach (SkillInfoComp obj in skillsList)
            {
                if (obj.IsEmpty || !obj.Locked)
                {
                    obj.HasCheckbox = false;
                }
            }
        }
        else
        {
            foreach (SkillInfoComp obj in skillsList)
            {
                obj.HasCheckbox = HasLockCheckbox;
            }
        }
    }

    /// <summary>
    /// Only non-empty locked slots count as locked skills. Upgrading an existing skill requests
    /// straight away. A new skill with locks first shows a confirm dialog priced from config by
    /// lock count: two locks read "main/lockSkillCost/2".
    /// </summary>
    public void StudyBook(string bookKey)
    {
        IList<DataObj.SkillObj> lockedSkillList = new List<DataObj.SkillObj>();
        foreach (SkillInfoComp comp in skillsList)
        {
            if (!comp.IsEmpty && comp.Locked)
            {
                lockedSkillList.Add(comp.SkillInfo);
            }
        }

        bool isNewSkill = IsNewSkill(bookKey);
        if (!isNewSkill)
        {
            RequestServer(bookKey, lockedSkillList);
        }
        else
        {
            if (lockedSkillList.Count > 0)
            {
                int cost = ConfigUtil.GetConfig<int>("main/lockSkillCost/" + lockedSkillList.Count);
                string content = string.Format("您锁定了{0}个技能, 需要花费{1}个钻石, 是否继续?", lockedSkillList.Count, cost);

                MessageBox.PopupConfirmableMessage(content,
                    delegate(MessageBox.ButtonType button)
                    {
                        if (button == MessageBox.ButtonType.Confirm)
                        {
                            // The diamond balance is checked when the player confirms, not when
                            // the dialog opens.
                            if (GlobalData.Player.CoinAll < cost)
                            {
                                MessageBox.PopupMessage("您的钻石不足");
                                return;
                            }
                            RequestServer(bookKey, lockedSkillList);
                        }
                    },
                    null, null
                );
                // The tracking event fires when the dialog opens, whatever the player then
                // chooses.
                DataTracking.SendBtnClickEvent("锁定技能_" + lockedSkillList.Count, TrackingModule.英雄);
            }
            else
            {
                RequestServer(bookKey, lockedSkillList);
                DataTracking.SendBtnClickEvent("锁定技能_" + 0, TrackingModule.英雄);
            }
        }
    }

    /// <summary>
    /// The coin balance is captured before the call so the reply can be compared with it. The
    /// study/upgrade label is also computed before the request, from the hero's skills as they are
    /// then.
    /// </summary>
    private void RequestServer(string bookKey, IList<DataObj.SkillObj> lockedSkillList)
    {
        Waiting.Display();
        int lastCoin = GlobalData.Player.CoinAll;

        DataObj.HeroObj hObj = GlobalData.Player.HeroInfo.HeroDic[MyArrayPage.Instance.CurrHeroKey];

        string studyPreName = "学习";
        if (!IsNewSkill(bookKey))
        {
            studyPreName = "升级";
        }

        RemoteClient.Instance.StudySkill(bookKey, hObj, lockedSkillList,
            delegate(RemoteService.RemoteServiceResponseResult result)
            {
                if (result.IsSuccess)
                {
                    RefreshVal();
                    IDictionary resultDict = (IDictionary)result.Data;
                    bool successFlag = resultDict.GetValue<bool>("result");
                    if (successFlag)
                    {
                        MessageBox.PopupMessage(studyPreName + "成功");

                        if (lastCoin > GlobalData.Player.CoinAll)
                        {
                            // Passes the coin change, which is negative here: 500 before and 300
                            // after gives -200.
                            DataTracking.PurchaseItem(DataTracking.TrackingItem.SkillStudy, 1, GlobalData.Player.CoinAll - lastCoin);
                        }
                    }
                    else
                    {
                        MessageBox.PopupMessage(studyPreName + "失败");
                    }
                }

                // Runs whether the call succeeded or failed, so the book list refreshes and the
                // waiting overlay closes either way.
                RefreshList();
                Waiting.RemoveAll();
            }
        );
    }

    private void RefreshList()
    {
        if (BooksListPanel != null)
        {
            BooksListPanel.SendMessage("StudyComplete");
        }
    }

    /// <summary>
    /// A book counts as new when the hero lacks the skill named by the book's referId config entry.
    /// </summary>
    private bool IsNewSkill(string bookKey)
    {
        DataObj.HeroObj hObj = GlobalData.Player.HeroInfo.HeroDic[MyArrayPage.Instance.CurrHeroKey];
        int skillId = ConfigUtil.GetConfig<int>("item/" + bookKey + "/referId");
        return !hObj.HasSkill(skillId);
    }
}
