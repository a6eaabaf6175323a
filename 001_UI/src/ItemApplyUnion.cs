/*
 * Renders one union row from a dictionary of union data and lets the player apply to join that
 * union. Assigning UnionInfo fills the name, level, member count and aim labels. When IsApplied is
 * already true, it also locks the apply button into its waiting state, so IsApplied must be set
 * before UnionInfo. CurrStatus chooses between showing the apply button and the already-applied
 * label. A successful join request locks the button the same way and sends OnUnionApplied upward
 * with this row's data.
 */
using Common;
using UnityEngine;
using System.Collections;

public class ItemApplyUnion : MonoBehaviour {

    public UILabel LabelUnionName;
    public UILabel LabelUnionDesc;
    public UILabel LabelMemberNum;
    public UILabel LabelAlreadyApply;
    public DynamicButton ApplyBtn;
    public enum Status { Normal, Record }


    IDictionary _unionInfo;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    
    public IDictionary UnionInfo
    {
        get
        {
            return _unionInfo;
        }
        set
        {
            _unionInfo = value;
            // Every assignment redraws the row at once, reading exp, name, memberAmount, _id and
            // the optional aim from the new dictionary.
            InitVal();
        }
    }

    void InitVal()
    {
        var exp = UnionInfo.GetValue<int>("exp");
        var lvl = GlobalUtils.GetUnionLevelByExp(exp);
        LabelUnionName.text = string.Format("Lv{0} {1}", lvl, UnionInfo.GetValue<string>("name"));
        // The member cap comes from a config entry keyed by the computed level; level 3, for
        // example, reads main/unionLvlMemberLimit/3.
        var limitNum = ConfigUtil.GetConfig<int>("main/unionLvlMemberLimit/"+lvl);
        LabelMemberNum.text = UnionInfo.GetValue<int>("memberAmount")+"/"+limitNum;
        if (UnionInfo.Contains("aim")) {
            LabelUnionDesc.text = UnionInfo.GetValue<string>("aim");
        } else {
            LabelUnionDesc.text = "无公会宗旨";
        }
        UnionId = UnionInfo.GetValue<int>("_id");
        // This only locks the button; a false value leaves the button as the prefab set it.
        if (IsApplied) {
            ApplyBtn.ButtonText = "等待批准";
            ApplyBtn.ButtonBg = "Bg_Btn_1_0";
            ApplyBtn.isEnabled = false;
        }
    }

    private int UnionId { get; set; }

    public bool IsApplied { get; set; }

    public Status CurrStatus
    {
        set
        {
            switch (value)
            {
                case Status.Normal:
                    ApplyBtn.gameObject.SetActive(true);
                    LabelAlreadyApply.gameObject.SetActive(false);
                    break;
                case Status.Record:
                    ApplyBtn.gameObject.SetActive(false);
                    LabelAlreadyApply.gameObject.SetActive(true);
                    break;
            }
        }
    }

    void OnApplyBtnClick()
    {
        Waiting.Display();
        RemoteClient.Instance.ApplyJoinUnion(this.UnionId, (result) =>
        {
            Waiting.RemoveAll();
            if (result.IsSuccess)
            {
                ApplyBtn.ButtonText = "等待批准";
                ApplyBtn.ButtonBg = "Bg_Btn_1_0";
                ApplyBtn.isEnabled = false;
                // Lets an ancestor holding OnUnionApplied, such as PanelUnionApply, add this union
                // to its applied records so later pages mark it as applied.
                SendMessageUpwards("OnUnionApplied", UnionInfo);
            }
        }
        );
        // Tracked as soon as the request is sent, before any reply arrives.
        DataTracking.SendBtnClickEvent("申请加入", TrackingModule.公会);
    }



}
