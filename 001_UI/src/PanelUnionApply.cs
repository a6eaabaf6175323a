/*
 * Drives the union-joining screen: a paged list of unions, a single search result, or the player's
 * application record, all drawn as clones of one hidden ItemApplyUnion template placed under
 * ItemContainer. The first list display fetches the player's applied unions and keeps them in
 * appliedList, so later pages can mark applied rows without another request. currPage, together
 * with totalUnion from each server page, drives the previous and next buttons. Each display mode
 * first destroys the previous rows, and Status switches the shared dynamic button between opening
 * the search window and returning to the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;

public class PanelUnionApply : MonoBehaviour {
    public WindowCreateUnion windowCreateUnion;
    public WindowSearchUnion windowSearchUnion;
    public DynamicButton DynamicBtn;
    public ItemApplyUnion ItemUnion;
    public GameObject ItemContainer;
    public UILabel LabelTotalInfo;
    public DynamicButton PreBtn;
    public DynamicButton NextBtn;
    public TabGroupButtons ApplyGroupBtns;

    private UIGrid grid;
    /// <summary>
    /// Set when the first applied-list request returns, whether it succeeded or not, so later list
    /// displays skip that request.
    /// </summary>
    private bool fetchAppliedRecord = false;

    private IList<ItemApplyUnion> ItemList = new List<ItemApplyUnion>();
    /// <summary>
    /// Holds the applied unions from the server plus any joined during this session through
    /// OnUnionApplied; IsApplied only checks membership, so duplicates do no harm.
    /// </summary>
    private IList<IDictionary> appliedList = new List<IDictionary>() ;
    private int currPage = 0;
    private int totalUnion = 0;
    private int _status;
    /// <summary>
    /// Page size, also used as the multiplier for the server offset; the page arithmetic needs it
    /// to be above zero.
    /// </summary>
    public int MaxItemPerPage = 5;


    void Awake() {
        InitItem();
        PreBtn.isEnabled = false;
        NextBtn.isEnabled = false;
    }

	// Use this for initialization
	void Start () {
	
	}

    void DisplayUnionListPage()
    {
        DisplayUnionList();
    }

    void DisplayUnionAppliedRecord()
    {
        DisplayApplyRecord();
    }
	

	void InitItem () {
        // Starts in search mode, which also sets the dynamic button's text and background.
        Status = 0;
        // The template stays hidden; only its clones are shown.
        ItemUnion.gameObject.SetActive(false);
        windowCreateUnion.gameObject.SetActive(false);
        windowSearchUnion.gameObject.SetActive(false);
        grid = ItemContainer.GetComponent<UIGrid>();
    }

    private void ClearItem() {
        foreach (var item in ItemList)
        {
            item.gameObject.SetActive(false);
            Destroy(item.gameObject);
        }
        ItemList.Clear();
    }

    public void DisplayUnionList()
    {
        ClearItem();
        LabelTotalInfo.gameObject.SetActive(true);
        if (!fetchAppliedRecord)
        {
            //先获取已经申请的列表
            Waiting.Display();
            RemoteClient.Instance.GetAppliedUnionList((result) =>
            {
                Waiting.RemoveAll();
                fetchAppliedRecord = true;
                if (result.IsSuccess)
                {
                    // A reply that is not a list is ignored, and the page is still shown with no
                    // rows marked.
                    if (result.Data is IList)
                    {
                        var list = (IList)result.Data;
                        for (var i = 0; i < list.Count; i++) {
                            var uInfo = list[i] as IDictionary;
                            appliedList.Add(uInfo);
                        }
                    }
                    ShowUnionList();
                }
                else
                {
                    ShowUnionList();
                }
                // This runs before the page request below returns, so it uses the previous
                // totalUnion; ShowUnionList refreshes the buttons again when its reply arrives.
                RefreshPageBtn();
            });
        }
        else
        {
            ShowUnionList();
        }        
    }

    private void ShowUnionList()
    {
        LabelTotalInfo.gameObject.SetActive(true); //之前的记录模式下会关闭文本
        Waiting.Display();
        // Requests MaxItemPerPage unions starting at currPage * MaxItemPerPage; page index 2 with
        // 5 per page asks for offset 10.
        RemoteClient.Instance.GetUnionList(this.MaxItemPerPage, this.currPage * this.MaxItemPerPage, (result) =>
        {
            Waiting.RemoveAll();
            if (result.IsSuccess)
            {
                if (result.Data is IDictionary)
                {
                    var ulDict = (IDictionary)result.Data;
                    // The total feeds the page count in RefreshPageBtn; the label shows the page
                    // number counting from one.
                    this.totalUnion = ulDict.GetValue<int>("total");
                    LabelTotalInfo.text = string.Format("公会总数:{0}   第{1}页", this.totalUnion, this.currPage + 1);
                    var ulList = ulDict.GetValue<IList>("unionList");
                    
                    for (var i = 0; i < ulList.Count; i++)
                    {
                        var newItemObj = Instantiate(ItemUnion.gameObject) as GameObject;
                        GlobalUtils.AddGameObjectChild(newItemObj, ItemContainer, false);
                        var item = newItemObj.GetComponent<ItemApplyUnion>();
                        ItemList.Add(item);
                        var dict = ulList[i] as IDictionary;
                        item.CurrStatus = ItemApplyUnion.Status.Normal;
                        // IsApplied must be set before UnionInfo, because UnionInfo's setter draws
                        // the row and reads IsApplied.
                        item.IsApplied = IsApplied(dict);
                        item.gameObject.SetActive(true);
                        
                        item.UnionInfo = dict;
                    }
                    // Makes the NGUI grid lay out the newly added rows.
                    grid.repositionNow = true;
                }
                RefreshPageBtn();
            }
        });
    }

    /// <summary>
    /// Receives the message an item sends upward after a successful join request.
    /// </summary>
    private void OnUnionApplied(IDictionary uInfo)
    {
        this.appliedList.Add(uInfo);    //添加到记录列表
    }

    /// <summary>
    /// A linear scan that compares _id against every stored application.
    /// </summary>
    private bool IsApplied(IDictionary currUnion)
    {
        var id = currUnion.GetValue<int>("_id");
        foreach (var item in appliedList)
        {
            if (item.GetValue<int>("_id") == id)
                return true;
        }
        return false;
    }

    public void DisplaySearchResult(IDictionary dict)
    {
        ClearItem();
        PreBtn.isEnabled = false;
        NextBtn.isEnabled = false;
        // Puts the tab group back on its first tab for the search view.
        ApplyGroupBtns.SelectedIdx = 0;
        ApplyGroupBtns.ResetButtons();
        // The total and page text is hidden because a search shows one union outside the paging.
        LabelTotalInfo.gameObject.SetActive(false);
        var newItemObj = Instantiate(ItemUnion.gameObject) as GameObject;
        GlobalUtils.AddGameObjectChild(newItemObj, ItemContainer, false);
        var item = newItemObj.GetComponent<ItemApplyUnion>();
        item.CurrStatus = ItemApplyUnion.Status.Normal;
        item.UnionInfo = dict;
        item.gameObject.SetActive(true);
        ItemList.Add(item);
    }

    /// <summary>
    /// Rows are drawn in Record mode, which hides the apply button. Each call fetches the list anew
    /// and leaves appliedList unchanged.
    /// </summary>
    public void DisplayApplyRecord()
    {
        ClearItem();
        // Paging does not apply to the record view, so both buttons are turned off.
        PreBtn.isEnabled = false;
        NextBtn.isEnabled = false;
        LabelTotalInfo.gameObject.SetActive(false);
        Waiting.Display();
        RemoteClient.Instance.GetAppliedUnionList((result) =>
        {
            Waiting.RemoveAll();
            if (result.IsSuccess)
            {
                if (result.Data is IList)
                {
                    var list = (IList)result.Data;
                    for (var i = 0; i < list.Count; i++)
                    {
                        var newItemObj = Instantiate(ItemUnion.gameObject) as GameObject;
                        GlobalUtils.AddGameObjectChild(newItemObj, ItemContainer, false);
                        newItemObj.SetActive(true);
                        var item = newItemObj.GetComponent<ItemApplyUnion>();                        
                        item.CurrStatus = ItemApplyUnion.Status.Record;             
                        item.UnionInfo = list[i] as IDictionary;                        
                        ItemList.Add(item);
                    }
                    grid.repositionNow = true;
                }
            }
        });
        DataTracking.SendBtnClickEvent("申请记录标签", TrackingModule.公会);
    }

    void OnCreateUnionBtnClick()
    {
        // The player's level is checked against config before the create window opens; a lower
        // level only shows a message.
        var limitLevel = ConfigUtil.GetConfig<int>("main/createUnionLimit/level");
        if (GlobalData.Player.Level < limitLevel)
        {
            MessageBox.PopupMessage(string.Format("创建公会需{0}级, 请努力升级~", limitLevel));
            return;
        }
        windowCreateUnion.gameObject.SetActive(true);
        GlobalUtils.DisplayGameObject(windowCreateUnion.gameObject);
       
    }
    public int Status
    {
        get
        {
            return _status;
        }
        set
        {
            _status = value;
            // Zero means the button opens the search window; any other value turns it into a way
            // back to the list.
            if (_status == 0) {
                DynamicBtn.ButtonText = "搜索公会";
                DynamicBtn.ButtonBg = "Bg_Btn_1";
            }
            else {
                DynamicBtn.ButtonText = "公会列表";
                DynamicBtn.ButtonBg = "Bg_Btn_2";
            }
        }
    }

    void OnDynamicBtnClick() {
        // In search mode the button opens the search window; otherwise it returns to search mode
        // and reloads the current page.
        if (Status == 0)
        {
            windowSearchUnion.gameObject.SetActive(true);
            GlobalUtils.DisplayGameObject(windowSearchUnion.gameObject);
        }
        else {
            Status = 0;
            DisplayUnionList();
        }
    }

    void RefreshPageBtn()
    {
        PreBtn.isEnabled = (currPage > 0);
        // The page count is the total divided by the page size, rounded up. For example, 12 unions
        // at 5 per page give 2 with remainder 2, so 3 pages, and Next stays enabled only on page
        // indexes 0 and 1. A total of 0 gives 0 pages, so both buttons are off on the first page.
        var maxPage = totalUnion / this.MaxItemPerPage;
        if (totalUnion % this.MaxItemPerPage > 0)
            maxPage++;
        NextBtn.isEnabled = currPage + 1 < maxPage;
    }

    void OnPrePageBtnClick()
    {
        if (currPage <= 0) {
            GameLog.Log("已到首页");
            MessageBox.PopupMessage("已经到了最上页");
            return;
        }
        // Leaves search mode and reloads with the lowered page index; the applied list is not
        // fetched again.
        Status = 0;
        currPage--;
        DisplayUnionList();
        DataTracking.SendBtnClickEvent("上翻页", TrackingModule.公会);
    }

    void OnNextPageBtnClick()
    {
        // Uses the same rounded-up page count as RefreshPageBtn to guard against a click that
        // arrives before the button state is refreshed.
        var maxPage = totalUnion / this.MaxItemPerPage;
        if (totalUnion % this.MaxItemPerPage > 0)
            maxPage++;
        if (currPage + 1 >= maxPage)
        {
            GameLog.Log("已到尾页");
            MessageBox.PopupMessage("已经到了最后一页");
            return;
        }
        Status = 0;
        currPage++;
        DisplayUnionList();
        DataTracking.SendBtnClickEvent("下翻页", TrackingModule.公会);
    }
}
